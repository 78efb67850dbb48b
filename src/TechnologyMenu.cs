/*
 * Technology screen with five upgrade tracks (food, wood, stone, money and attack) that share one
 * pattern. Each track keeps a level, a cost and a level-up date on the SaveManager singleton. A
 * date whose binary form is 0 marks the track idle, and any other date marks an upgrade in
 * progress. Tapping an idle track pays its money cost and starts a timer of level + 1 hours, and
 * tapping a running track offers to finish it for one gem. A coroutine started in Start ticks
 * SaveManager each second and redraws every track, and PlayerPrefs "TUTORIAL" drives tutorial
 * steps 5 and 6.
 */
using UnityEngine;
using System.Collections;
using System;
using SmartLocalization;

public class TechnologyMenu : MonoBehaviour
{

	/// <summary>
	/// Text shown on an idle track's button in place of the countdown.
	/// </summary>
	private const string LVUP_STRING = "LvUp";
	
	public TopMenu TopMenu;
	public UnityEngine.UI.Button FoodButton;
	public UnityEngine.UI.Image FoodButtonIcon;
	public UnityEngine.UI.Text FoodButtonText;
	public UnityEngine.UI.Text FoodMaterialText;
	public UnityEngine.UI.Text FoodValueText;
	public UnityEngine.UI.Button WoodButton;
	public UnityEngine.UI.Image WoodButtonIcon;
	public UnityEngine.UI.Text WoodButtonText;
	public UnityEngine.UI.Text WoodMaterialText;
	public UnityEngine.UI.Text WoodValueText;
	public UnityEngine.UI.Button StoneButton;
	public UnityEngine.UI.Image StoneButtonIcon;
	public UnityEngine.UI.Text StoneButtonText;
	public UnityEngine.UI.Text StoneMaterialText;
	public UnityEngine.UI.Text StoneValueText;
	public UnityEngine.UI.Button MoneyButton;
	public UnityEngine.UI.Image MoneyButtonIcon;
	public UnityEngine.UI.Text MoneyButtonText;
	public UnityEngine.UI.Text MoneyMaterialText;
	public UnityEngine.UI.Text MoneyValueText;
	public UnityEngine.UI.Button AttackButton;
	public UnityEngine.UI.Image AttackButtonIcon;
	public UnityEngine.UI.Text AttackButtonText;
	public UnityEngine.UI.Text AttackMaterialText;
	public UnityEngine.UI.Text AttackValueText;
	/// <summary>
	/// Its ShopButton becomes interactable when the step-6 tutorial dialog is closed.
	/// </summary>
	public BottomMenu bottomMenu;
	
	SaveManager saveManager;
	LanguageManager languageManager;

	/// <summary>
	/// The counter is checked before it is decremented, so 60 down to -1 are seen and a save runs
	/// on every 62nd one-second tick.
	/// </summary>
	IEnumerator UpdateInformation()
	{
		int count = 60;
		while (true)
		{
			saveManager.Update();
			UpdateInformations();
			yield return new WaitForSeconds(1.0f);
			
			if (count-- < 0)
			{
				count = 60;
				saveManager.Save();
				Debug.Log("Save action called");
			}
		}
	}
	
	/// <summary>
	/// Redraws the top bar and all five tracks. An idle track shows LvUp with its icon hidden, and
	/// a running track shows an hh:mm:ss countdown with its icon shown. The cost and level labels
	/// are written the same way in both branches.
	/// </summary>
	private void UpdateInformations()
	{
		TopMenu.UpdateInformations();
		
		// Technology Food
		if (saveManager.FoodTechnologyLvUpDate.ToBinary() == 0)
		{
			// ToBinary returns 0 only for the default DateTime (zero ticks, unspecified kind),
			// which serves as the idle marker here.
			FoodButtonIcon.enabled = false;
			FoodButtonText.text = LVUP_STRING;
			// "#,0" inserts group separators and prints 0 for zero, so a cost of 12345 shows as
			// -12,345.
			FoodMaterialText.text = string.Format("-{0:#,0}", saveManager.FoodTechnologyCost);
			FoodValueText.text = "Lv" + saveManager.FoodTechnology;
		}
		else
		{
			// The cast truncates toward zero. For example, 3725 seconds left splits into 1 h, 2
			// min and 5 s and shows as 01:02:05. Hours are not capped, so 100 h prints as 100.
			long totalSeconds = (long)(saveManager.FoodTechnologyLvUpDate - DateTime.Now).TotalSeconds;
			long hours = totalSeconds / 3600;
			long minutes = totalSeconds % 3600 / 60;
			long seconds = totalSeconds % 60;
			FoodButtonIcon.enabled = true;
			FoodButtonText.text = string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
			FoodMaterialText.text = string.Format("-{0:#,0}", saveManager.FoodTechnologyCost);
			FoodValueText.text = "Lv" + saveManager.FoodTechnology;
		}
		
		// Technology Wood
		if (saveManager.WoodTechnologyLvUpDate.ToBinary() == 0)
		{
			// The wood track follows the same idle layout as food.
			WoodButtonIcon.enabled = false;
			WoodButtonText.text = LVUP_STRING;
			WoodMaterialText.text = string.Format("-{0:#,0}", saveManager.WoodTechnologyCost);
			WoodValueText.text = "Lv" + saveManager.WoodTechnology;
		}
		else
		{
			// Same countdown arithmetic as food, measured against the wood date.
			long totalSeconds = (long)(saveManager.WoodTechnologyLvUpDate - DateTime.Now).TotalSeconds;
			long hours = totalSeconds / 3600;
			long minutes = totalSeconds % 3600 / 60;
			long seconds = totalSeconds % 60;
			WoodButtonIcon.enabled = true;
			WoodButtonText.text = string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
			WoodMaterialText.text = string.Format("-{0:#,0}", saveManager.WoodTechnologyCost);
			WoodValueText.text = "Lv" + saveManager.WoodTechnology;
		}
		
		// Technology Stone
		if (saveManager.StoneTechnologyLvUpDate.ToBinary() == 0)
		{
			StoneButtonIcon.enabled = false;
			StoneButtonText.text = LVUP_STRING;
			StoneMaterialText.text = string.Format("-{0:#,0}", saveManager.StoneTechnologyCost);
			StoneValueText.text = "Lv" + saveManager.StoneTechnology;
		}
		else
		{
			// Same countdown arithmetic, measured against the stone date.
			long totalSeconds = (long)(saveManager.StoneTechnologyLvUpDate - DateTime.Now).TotalSeconds;
			long hours = totalSeconds / 3600;
			long minutes = totalSeconds % 3600 / 60;
			long seconds = totalSeconds % 60;
			StoneButtonIcon.enabled = true;
			StoneButtonText.text = string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
			StoneMaterialText.text = string.Format("-{0:#,0}", saveManager.StoneTechnologyCost);
			StoneValueText.text = "Lv" + saveManager.StoneTechnology;
		}
		
		// Technology Money
		if (saveManager.MoneyTechnologyLvUpDate.ToBinary() == 0)
		{
			MoneyButtonIcon.enabled = false;
			MoneyButtonText.text = LVUP_STRING;
			MoneyMaterialText.text = string.Format("-{0:#,0}", saveManager.MoneyTechnologyCost);
			MoneyValueText.text = "Lv" + saveManager.MoneyTechnology;
		}
		else
		{
			// Same countdown arithmetic, measured against the money date.
			long totalSeconds = (long)(saveManager.MoneyTechnologyLvUpDate - DateTime.Now).TotalSeconds;
			long hours = totalSeconds / 3600;
			long minutes = totalSeconds % 3600 / 60;
			long seconds = totalSeconds % 60;
			MoneyButtonIcon.enabled = true;
			MoneyButtonText.text = string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
			MoneyMaterialText.text = string.Format("-{0:#,0}", saveManager.MoneyTechnologyCost);
			MoneyValueText.text = "Lv" + saveManager.MoneyTechnology;
		}

		// Technology Attack
		if (saveManager.AttackTechnologyLvUpDate.ToBinary() == 0)
		{
			AttackButtonIcon.enabled = false;
			AttackButtonText.text = LVUP_STRING;
			AttackMaterialText.text = string.Format("-{0:#,0}", saveManager.AttackTechnologyCost);
			AttackValueText.text = "Lv" + saveManager.AttackTechnology;
		}
		else
		{
			// Same countdown arithmetic, measured against the attack date.
			long totalSeconds = (long)(saveManager.AttackTechnologyLvUpDate - DateTime.Now).TotalSeconds;
			long hours = totalSeconds / 3600;
			long minutes = totalSeconds % 3600 / 60;
			long seconds = totalSeconds % 60;
			AttackButtonIcon.enabled = true;
			AttackButtonText.text = string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
			AttackMaterialText.text = string.Format("-{0:#,0}", saveManager.AttackTechnologyCost);
			AttackValueText.text = "Lv" + saveManager.AttackTechnology;
		}
	}

	void OnDestroy()
	{
		// Stopping by name works because Start used the string overload of StartCoroutine.
		StopCoroutine("UpdateInformation");
	}
	
	// Use this for initialization
	void Start()
	{
		// The managers are fetched before StartCoroutine because the coroutine's first step runs
		// immediately and reads saveManager.
		saveManager = SaveManager.Instance;
		languageManager = LanguageManager.Instance;

		StartCoroutine("UpdateInformation");

		FoodButton.onClick.AddListener(() => {
			AudioManager.Instance.PlaySE("se_click");
			// An idle track needs Money at least equal to the cost. Otherwise the tap only plays
			// the click.
			if (saveManager.FoodTechnologyLvUpDate.ToBinary() == 0)
			{
				if (saveManager.Money >= saveManager.FoodTechnologyCost)
				{
					saveManager.Money -= saveManager.FoodTechnologyCost;
					// The timer length grows with the level: level 0 waits 1 hour and level 4
					// waits 5 hours.
					saveManager.FoodTechnologyLvUpDate = DateTime.Now.AddHours(saveManager.FoodTechnology + 1);
					UpdateInformations();
					// Called only after an upgrade starts, so tutorial step 6 follows the first
					// paid upgrade.
					checkTutorial();
				}
			}
			else
			{
				// On a running track, the gem offer appears only while time remains and at least
				// one gem is held. A date already in the past gets no dialog.
				if (saveManager.Gem > 0 && saveManager.FoodTechnologyLvUpDate > DateTime.Now)
				{
					DialogManager.Instance.ShowYesNoDialog(null,
					                                       languageManager.GetTextValue("Dialog.ConfirmTechLvUp"),
					                                       null,
					                                       null,
					                                       v =>
					{
						// Checked again on yes: the timer may have run out, or another dialog spent
						// the gem, while this one was open.
						if (saveManager.Gem <= 0 || saveManager.FoodTechnologyLvUpDate <= DateTime.Now) return;
						saveManager.Gem -= 1;
						// Setting the date to now leaves zero seconds on the countdown. The date
						// stays non-zero, so this handler does not return the track to the idle
						// marker.
						saveManager.FoodTechnologyLvUpDate = DateTime.Now;
						UpdateInformations();
					});
				}
			}
		});

		// Same flow as food, using the wood level, cost and date.
		WoodButton.onClick.AddListener(() => {
			AudioManager.Instance.PlaySE("se_click");
			if (saveManager.WoodTechnologyLvUpDate.ToBinary() == 0)
			{
				if (saveManager.Money >= saveManager.WoodTechnologyCost)
				{
					saveManager.Money -= saveManager.WoodTechnologyCost;
					saveManager.WoodTechnologyLvUpDate = DateTime.Now.AddHours(saveManager.WoodTechnology + 1);
					UpdateInformations();
					checkTutorial();
				}
			}
			else
			{
				if (saveManager.Gem > 0 && saveManager.WoodTechnologyLvUpDate > DateTime.Now)
				{
					DialogManager.Instance.ShowYesNoDialog(null,
					                                       languageManager.GetTextValue("Dialog.ConfirmTechLvUp"),
					                                       null,
					                                       null,
					                                       v =>
					{
						if (saveManager.Gem <= 0 || saveManager.WoodTechnologyLvUpDate <= DateTime.Now) return;
						saveManager.Gem -= 1;
						saveManager.WoodTechnologyLvUpDate = DateTime.Now;
						UpdateInformations();
					});
				}
			}
		});

		// Same flow as food, using the stone fields.
		StoneButton.onClick.AddListener(() => {
			AudioManager.Instance.PlaySE("se_click");
			if (saveManager.StoneTechnologyLvUpDate.ToBinary() == 0)
			{
				if (saveManager.Money >= saveManager.StoneTechnologyCost)
				{
					saveManager.Money -= saveManager.StoneTechnologyCost;
					saveManager.StoneTechnologyLvUpDate = DateTime.Now.AddHours(saveManager.StoneTechnology + 1);
					UpdateInformations();
					checkTutorial();
				}
			}
			else
			{
				if (saveManager.Gem > 0 && saveManager.StoneTechnologyLvUpDate > DateTime.Now)
				{
					DialogManager.Instance.ShowYesNoDialog(null,
					                                       languageManager.GetTextValue("Dialog.ConfirmTechLvUp"),
					                                       null,
					                                       null,
					                                       v =>
					{
						if (saveManager.Gem <= 0 || saveManager.StoneTechnologyLvUpDate <= DateTime.Now) return;
						saveManager.Gem -= 1;
						saveManager.StoneTechnologyLvUpDate = DateTime.Now;
						UpdateInformations();
					});
				}
			}
		});

		// Same flow as food, using the money-technology fields.
		MoneyButton.onClick.AddListener(() => {
			AudioManager.Instance.PlaySE("se_click");
			if (saveManager.MoneyTechnologyLvUpDate.ToBinary() == 0)
			{
				if (saveManager.Money >= saveManager.MoneyTechnologyCost)
				{
					saveManager.Money -= saveManager.MoneyTechnologyCost;
					saveManager.MoneyTechnologyLvUpDate = DateTime.Now.AddHours(saveManager.MoneyTechnology + 1);
					UpdateInformations();
					checkTutorial();
				}
			}
			else
			{
				if (saveManager.Gem > 0 && saveManager.MoneyTechnologyLvUpDate > DateTime.Now)
				{
					DialogManager.Instance.ShowYesNoDialog(null,
					                                       languageManager.GetTextValue("Dialog.ConfirmTechLvUp"),
					                                       null,
					                                       null,
					                                       v =>
					{
						if (saveManager.Gem <= 0 || saveManager.MoneyTechnologyLvUpDate <= DateTime.Now) return;
						saveManager.Gem -= 1;
						saveManager.MoneyTechnologyLvUpDate = DateTime.Now;
						UpdateInformations();
					});
				}
			}
		});

		// Same flow as food, using the attack fields.
		AttackButton.onClick.AddListener(() => {
			AudioManager.Instance.PlaySE("se_click");
			if (saveManager.AttackTechnologyLvUpDate.ToBinary() == 0)
			{
				if (saveManager.Money >= saveManager.AttackTechnologyCost)
				{
					saveManager.Money -= saveManager.AttackTechnologyCost;
					saveManager.AttackTechnologyLvUpDate = DateTime.Now.AddHours(saveManager.AttackTechnology + 1);
					UpdateInformations();
					checkTutorial();
				}
			}
			else
			{
				if (saveManager.Gem > 0 && saveManager.AttackTechnologyLvUpDate > DateTime.Now)
				{
					DialogManager.Instance.ShowYesNoDialog(null,
					                                       languageManager.GetTextValue("Dialog.ConfirmTechLvUp"),
					                                       null,
					                                       null,
					                                       v =>
					{
						if (saveManager.Gem <= 0 || saveManager.AttackTechnologyLvUpDate <= DateTime.Now) return;
						saveManager.Gem -= 1;
						saveManager.AttackTechnologyLvUpDate = DateTime.Now;
						UpdateInformations();
					});
				}
			}
		});

		// The step-5 dialog shows on every Start until its close callback stores 5. It runs only
		// while the stored step is below 5, so it never lowers a later step.
		if (PlayerPrefs.GetInt("TUTORIAL", 0) < 5)
		{
			DialogManager.Instance.ShowTextDialog(languageManager.GetTextValue("Dialog.Title.Description"),
			                                      languageManager.GetTextValue("Dialog.Tutorial5"),
			                                      null,
			                                      v =>
			{
				PlayerPrefs.SetInt("TUTORIAL", 5);
			});
		}
	}

	void checkTutorial()
	{
		// This check does not depend on step 5, so it also appears when the step-5 dialog was
		// never closed. Closing it stores 6 and unlocks the shop button.
		if (PlayerPrefs.GetInt("TUTORIAL", 0) < 6)
		{
			DialogManager.Instance.ShowTextDialog(languageManager.GetTextValue("Dialog.Title.Unlocked"),
			                                      languageManager.GetTextValue("Dialog.Tutorial6"),
			                                      null,
			                                      v =>
			{
				PlayerPrefs.SetInt("TUTORIAL", 6);
				bottomMenu.ShopButton.interactable = true;
			});
		}
	}
}
