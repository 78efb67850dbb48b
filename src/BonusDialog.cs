/*
 * Sets up the bonus choice and its consequences. SetParams wires six buttons, and five of them
 * share OnBonusSelected, each passing a lambda that adds 10 to a different SaveManager bonus. The
 * close button only plays the click and calls back, so it adds no bonus and keeps the round.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// After the last boss: one of five bonuses (+10) for the next round. Choosing one raises Round,
/// resets the town with CreateFirstData(false), saves and goes back to the Job scene.
/// </summary>
public class BonusDialog : BaseDialog {

	public Text TitleText;
	public Text MessageText;
	public Button FoodButton;
	public Button WoodButton;
	public Button StoneButton;
	public Button MoneyButton;
	public Button AttackButton;
	public Button CloseButton;

	/// <summary>
	/// Listeners are added, not replaced, so each call adds another set; a null onclick is allowed
	/// and is checked before use.
	/// </summary>
	public void SetParams(System.Action<BonusDialog> onclick = null) {
		TitleText.text = LanguageManager.Instance.GetTextValue("Dialog.Title.Bonus");
		MessageText.text = LanguageManager.Instance.GetTextValue("Dialog.Bonus");

		SaveManager saveManager = SaveManager.Instance;
		FoodButton.onClick.AddListener(() => OnBonusSelected(() => saveManager.FoodBonus += 10, onclick));
		WoodButton.onClick.AddListener(() => OnBonusSelected(() => saveManager.WoodBonus += 10, onclick));
		StoneButton.onClick.AddListener(() => OnBonusSelected(() => saveManager.StoneBonus += 10, onclick));
		MoneyButton.onClick.AddListener(() => OnBonusSelected(() => saveManager.MoneyBonus += 10, onclick));
		AttackButton.onClick.AddListener(() => OnBonusSelected(() => saveManager.AttackBonus += 10, onclick));

		CloseButton.onClick.AddListener(() => {
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");
			if (onclick != null) {
				onclick(this);
			}
		});
	}

	/// <summary>
	/// The order matters: the bonus and Round change before CreateFirstData(false) and Save, so the
	/// saved town starts with them; onclick then runs before the scene change to Job.
	/// </summary>
	void OnBonusSelected(System.Action addBonus, System.Action<BonusDialog> onclick) {
		SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");
		SaveManager saveManager = SaveManager.Instance;
		addBonus();
		saveManager.Round += 1;
		saveManager.CreateFirstData(false);
		saveManager.Save();
		if (onclick != null) {
			onclick(this);
		}
		SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel("Job");
	}
}
