/*
 * SetParams wires the action buttons, and each one plays the click sound and calls the caller's
 * callback before its own action. Start loads the current language and volumes into the toggles
 * and sliders, then listens for changes. Language changes made elsewhere are mirrored back onto
 * the toggles through the language manager's event. OnDestroy unsubscribes from that event and
 * saves the volumes.
 */
using UnityEngine;
using SmartLocalization;

public class SettingDialog: BaseDialog {

	[SerializeField]
	public UnityEngine.UI.Button CloseButton;
	[SerializeField]
	public UnityEngine.UI.Button ClearButton;
	[SerializeField]
	public UnityEngine.UI.Button ReviewButton;
	[SerializeField]
	public UnityEngine.UI.Button ShareButton;
	[SerializeField]
	public UnityEngine.UI.Button HelpButton;
	[SerializeField]
	public UnityEngine.UI.Toggle JapaneseToggle;
	[SerializeField]
	public UnityEngine.UI.Toggle EnglishToggle;
	[SerializeField]
	public UnityEngine.UI.Slider SEVolumeSlider;
	[SerializeField]
	public UnityEngine.UI.Slider BGMVolumeSlider;

	AudioManager audioManager;

	LanguageManager languageManager;

	public void SetParams(System.Action<SettingDialog> onclick = null)
	{
		CloseButton.onClick.AddListener(() => {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("se_click");
			if (onclick != null) {
				onclick (this);
			}
		});

		// The clear button appears only once the saved cleared enemy id reaches the last boss id;
		// otherwise it stays hidden and gets no listener.
		bool clear = SaveManager.Instance.ClearEnemyId >= Const.LAST_BOSS_ID;
		ClearButton.gameObject.SetActive (clear);
		if (clear) {
			ClearButton.onClick.AddListener(() => {
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("se_click");
				if (onclick != null) {
					onclick (this);
				}
				SingletonMonoBehaviour<DialogManager>.Instance.ShowBonusDialog (null);
			});
		}

		ReviewButton.onClick.AddListener(() => {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("se_click");
			if (onclick != null) {
				onclick (this);
			}
			Util.ShowAppStore();
		});

		ShareButton.onClick.AddListener(() => {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("se_click");
			if (onclick != null) {
				onclick (this);
			}
			// Shares a fixed message and link through SocialConnector, with no image.
			SocialConnector.Share("勇者なのに数の暴力!? 何万何億の勇者でラスボスをふるぼっこ！ #数の暴力", "http://apps.example/apps/yushananoni.html", null);
		});

		HelpButton.onClick.AddListener(() => {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("se_click");
			if (onclick != null) {
				onclick (this);
			}
			Application.OpenURL ("https://sites.google.com/site/sampleapps/home/yushananoni/help");
		});
	}

	// Use this for initialization
	void Start () {
		languageManager = LanguageManager.Instance;

		// Values are set before any listener is attached, so this initial sync plays no sound and
		// writes no preference; an unrecognized culture leaves the toggles as they are.
		switch (languageManager.CurrentlyLoadedCulture.nativeName) {
		case "日本語":
			JapaneseToggle.isOn = true;
			EnglishToggle.isOn = false;
			break;
		case "English":
			JapaneseToggle.isOn = false;
			EnglishToggle.isOn = true;
			break;
		}

		audioManager = SingletonMonoBehaviour<AudioManager>.Instance;
		SEVolumeSlider.value = audioManager.SEVolume;
		BGMVolumeSlider.value = audioManager.BGMVolume;

		JapaneseToggle.onValueChanged.AddListener ((bool isOn) => {
			// Only the toggle being turned on acts, so its partner switching off applies no second
			// language; the code is saved to PlayerPrefs before the switch.
			if (isOn) {
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("se_click");
				PlayerPrefs.SetString ("LANGUAGE_CODE", "ja");
				languageManager.ChangeLanguage ("ja");
			}
		});

		EnglishToggle.onValueChanged.AddListener ((bool isOn) => {
			if (isOn) {
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("se_click");
				PlayerPrefs.SetString ("LANGUAGE_CODE", "en");
				languageManager.ChangeLanguage ("en");
			}
		});

		SEVolumeSlider.onValueChanged.AddListener ((float value) => {
			// Volume takes effect at once but is persisted only by SaveVolume in OnDestroy.
			audioManager.SEVolume = value;
		});

		BGMVolumeSlider.onValueChanged.AddListener ((float value) => {
			audioManager.BGMVolume = value;
		});
			
		languageManager.OnChangeLanguage += OnChangedLanguage;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnChangedLanguage(LanguageManager sender) {
		// Because the listeners ignore a toggle turning off, this resync does not call
		// ChangeLanguage again.
		switch (languageManager.CurrentlyLoadedCulture.nativeName) {
		case "日本語":
			JapaneseToggle.isOn = true;
			EnglishToggle.isOn = false;
			break;
		case "English":
			JapaneseToggle.isOn = false;
			EnglishToggle.isOn = true;
			break;
		}
	}

	void OnDestroy() {
		audioManager.SaveVolume ();

		languageManager.OnChangeLanguage -= OnChangedLanguage;
	}
}
