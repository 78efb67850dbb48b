/*
 * Fills a two-button confirm dialog. A null title or message destroys that text object, both
 * button labels are set, and each button plays the click sound and then runs its own optional
 * callback with the dialog.
 */
using UnityEngine;

public class YesNoDialog: BaseDialog {

	[SerializeField]
	public UnityEngine.UI.Text TitleText;
    [SerializeField]
    public UnityEngine.UI.Text MessageText;
	[SerializeField]
	public UnityEngine.UI.Button PositiveButton;
	[SerializeField]
	public UnityEngine.UI.Button NegativeButton;
	[SerializeField]
	public UnityEngine.UI.Text PositiveButtonText;
	[SerializeField]
	public UnityEngine.UI.Text NegativeButtonText;

	public void SetParams(string title, string message, string positiveButtonText, string negativeButtonText, System.Action<YesNoDialog> positiveOnclick = null, System.Action<YesNoDialog> negativeOnclick = null)
    {
		// Unity defers Destroy to the end of the frame, so the text object still exists for the
		// rest of this call.
		if (title == null) {
			Destroy(TitleText.gameObject);
		} else {
			TitleText.text = title;
		}
		if (message == null) {
			Destroy(MessageText.gameObject);
		} else {
			MessageText.text = message;
		}
        PositiveButtonText.text = positiveButtonText;
		NegativeButtonText.text = negativeButtonText;

		// Neither listener closes the dialog itself; closing is left to the callbacks, which
		// receive this instance.
		PositiveButton.onClick.AddListener(() => {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("se_click");
			if (positiveOnclick != null) {
				positiveOnclick (this);
			}
		});
		NegativeButton.onClick.AddListener(() => {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("se_click");
			if (negativeOnclick != null) {
				negativeOnclick(this);
			}
		});
    }
}
