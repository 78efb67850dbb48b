/*
 * Fills a one-button message dialog. A null title or message destroys that text object instead of
 * setting it, and the close button plays the click sound before the optional callback.
 */
using UnityEngine;

public class TextDialog: BaseDialog {

	[SerializeField]
	public UnityEngine.UI.Text TitleText;
    [SerializeField]
    public UnityEngine.UI.Text MessageText;
	[SerializeField]
	public UnityEngine.UI.Button CloseButton;
	[SerializeField]
	public UnityEngine.UI.Text CloseText;

	public void SetParams(string title, string message, string closeButtonText, System.Action<BaseDialog> onclick = null)
    {
		// Destroying rather than hiding removes the element for good, so it cannot be shown again
		// on this instance.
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
        CloseText.text = closeButtonText;

		CloseButton.onClick.AddListener(() => {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE ("se_click");
			if (onclick != null) {
				onclick (this);
			}
		});
    }
}
