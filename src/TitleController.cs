using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// Title screen that keeps the Start and Setting labels disabled while GameManager initializes,
/// showing each progress message in StatusText. When the handler reports done, a server connection
/// enables the labels and removes the status text. A failure instead shows a connection-error
/// dialog whose close restarts loading through ReconnectServer with the same handler, so each
/// failed attempt ends in the same dialog and retry path. Start leads to the Job scene; Setting
/// opens the settings dialog.
/// </summary>
public class TitleController : SceneBaseController {

	public Text StatusText;
	public Text StartButton;
	public Text SettingButton;
	public SettingDialog SettingDialog;
	public TextDialog TextDialogPrefab;
	public RectTransform DialogUIParent;

	GameManager.LoadedEventHandler loadedEventHandler;

	public override void Awake() {
		base.Awake();
		// Only the Text components are disabled here; nothing else on the buttons is touched.
		StartButton.enabled = false;
		SettingButton.enabled = false;
		// Kept in a field so OnLoadFailed can pass the same delegate to ReconnectServer on retry.
		loadedEventHandler = (string message, bool isDone) => {
			Debug.Log("Handler:" + message);
			this.StatusText.text = message;
			if (isDone) {
				if (GameManager.IsConnectedServer) {
					OnLoaded();
				} else {
					OnLoadFailed();
				}
			}
		};
		// Started in Awake so loading begins before Start runs.
		StartCoroutine(GameManager.InitWithHandler(loadedEventHandler));
	}

	void OnLoaded() {
		// Destroys only the Text component; its GameObject stays in place.
		Destroy(this.StatusText);
		StartButton.enabled = true;
		SettingButton.enabled = true;
	}

	void OnLoadFailed() {
		SingletonMonoBehaviour<DialogManager>.Instance.ShowTextDialog(null, LanguageManager.Instance.GetTextValue("Dialog.ConnectionError"), null, v => {
			StartCoroutine(GameManager.ReconnectServer(loadedEventHandler));
		});
	}

	public override void Start() {
        base.Start();

        SingletonMonoBehaviour<SceneManager>.Instance.DismissCarten();

        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("bgm_town");
	}
	void Update() {
		
	}

    public void OnClickedStartButton() {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");
        SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel("Job");
    }

	public void OnClickedSettingButton(){
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");
		SingletonMonoBehaviour<DialogManager>.Instance.ShowSettingDialog();
	}
}
