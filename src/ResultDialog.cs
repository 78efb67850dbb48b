using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end of a battle: the fame and money won. Its button calls the handler it was given;
/// the scene change that follows removes it.
/// </summary>
public class ResultDialog : BaseDialog {

	public Text ReputeText;
	public Text MoneyText;
	public Button CloseButton;

	public void SetParams(long repute, long money, System.Action onClosed) {
		ReputeText.text = string.Format("+{0}", Util.toString(repute));
		MoneyText.text = string.Format("+{0}", Util.toString(money));
		CloseButton.onClick.AddListener(() => {
			onClosed();
		});
	}
}
