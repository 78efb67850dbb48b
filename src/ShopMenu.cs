/*
 * Shop screen that turns money into food, wood and stone, trades gems for money, opens the gem
 * store, and grants one gem for a fully watched rewarded ad. Start wires the buttons and the
 * amount combo box, then launches a coroutine that ticks SaveManager each second and redraws the
 * labels. All balances live on the SaveManager singleton, and each handler calls
 * UpdateInformations right after changing them so the labels update at once instead of on the next
 * tick.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Kender.uGUI;
using SmartLocalization;
using UnityEngine.Advertisements;

public class ShopMenu : MonoBehaviour
{

	public ComboBox amountConboBox;
	public TopMenu TopMenu;
	public UnityEngine.UI.Button FoodBuyButton;
	public UnityEngine.UI.Button WoodBuyButton;
	public UnityEngine.UI.Button StoneBuyButton;
	public UnityEngine.UI.Button MoneyBuyButton;
	public UnityEngine.UI.Button GemBuyButton;
	public UnityEngine.UI.Button PlayButton;
	public GameObject PlayAdsMenu;
	public UnityEngine.UI.Text FoodBuyButtonText;
	public UnityEngine.UI.Text WoodBuyButtonText;
	public UnityEngine.UI.Text StoneBuyButtonText;
	public UnityEngine.UI.Text MoneyBuyButtonText;
	public UnityEngine.UI.Text MoneyValueText;

	bool appCPurchaseShown = false;

	/// <summary>
	/// Kept in step with saveManager.AmountIndex through Const.AMOUNTS by
	/// OnAmountComboBoxItemSelected.
	/// </summary>
	int amount;
	SaveManager saveManager;
	LanguageManager languageManager;

	/// <summary>
	/// The counter is checked before it is decremented, so the values 60 down to -1 are seen and a
	/// save runs on every 62nd one-second tick.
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
	
	private void UpdateInformations()
	{
		TopMenu.UpdateInformations();
		FoodBuyButtonText.text = string.Format("+{0}", Util.toStringSimple(saveManager.FoodBuyAmount));
		WoodBuyButtonText.text = string.Format("+{0}", Util.toStringSimple(saveManager.WoodBuyAmount));
		StoneBuyButtonText.text = string.Format("+{0}", Util.toStringSimple(saveManager.StoneBuyAmount));
		MoneyBuyButtonText.text = string.Format("+{0}", Util.toStringSimple(saveManager.MoneyBuyAmount));
		// A fixed trade label is shown only while the bank cap (Banks × MONEY_OF_BANKS) exceeds
		// MONEY_AMOUNT; otherwise it shows MAX, matching the clamp in the money buy handler.
		if (saveManager.Banks * Const.INCREMENT_LIMIT.MONEY_OF_BANKS > Const.Buy.MONEY_AMOUNT)
		{
			MoneyValueText.text = "+10m";
		}
		else
		{
			MoneyValueText.text = "MAX";
		}
	}

	void OnDestroy()
	{
		// Stopping by name works because Start launched the coroutine with the string overload.
		StopCoroutine("UpdateInformation");
	}

	/// <summary>
	/// The index is stored in the save so the choice survives a restart. Start passes sound as
	/// false so the initial sync plays no effect.
	/// </summary>
	public void OnAmountComboBoxItemSelected(int index, bool sound = true)
	{
		if (sound)
		{
			AudioManager.Instance.PlaySE("se_select");
		}
		saveManager.AmountIndex = index;
		amount = Const.AMOUNTS[index];
		UpdateInformations();
	}
	
	// Use this for initialization
	void Start()
	{
		saveManager = SaveManager.Instance;
		languageManager = LanguageManager.Instance;

		PlayAdsMenu.SetActive(GameManager.IsEnabledAds);

		// One item per Const.AMOUNTS entry, labelled from Const.AMOUNT_STRINGS at the same index,
		// so AMOUNT_STRINGS must be at least as long.
		ComboBoxItem[] items = new ComboBoxItem[Const.AMOUNTS.Length];
		for (int j = 0; j < Const.AMOUNTS.Length; ++j)
		{
			items[j] = new ComboBoxItem(Const.AMOUNT_STRINGS[j]);
		}
		amountConboBox.AddItems(items);
		amountConboBox.ItemsToDisplay = items.Length;
		amountConboBox.SelectedIndex = saveManager.AmountIndex;
		amount = Const.AMOUNTS[saveManager.AmountIndex];
		amountConboBox.OnItemSelected = (index) => OnAmountComboBoxItemSelected(index);
		OnAmountComboBoxItemSelected(saveManager.AmountIndex, false);

		StartCoroutine("UpdateInformation");

		FoodBuyButton.onClick.AddListener(() => {
			AudioManager.Instance.PlaySE("se_click");
			var bAmount = saveManager.FoodBuyAmount;
			// A buy amount of zero or less only plays the click. For example, a bAmount of 3 adds
			// 3 × FOOD_AMOUNT food and takes 3 × FOOD_MONEY money. Wood and stone follow the same
			// pattern.
			if (bAmount > 0)
			{
				saveManager.Food += bAmount * Const.Buy.FOOD_AMOUNT;
				saveManager.Money -= bAmount * Const.Buy.FOOD_MONEY;
				UpdateInformations();
			}
		});
		
		WoodBuyButton.onClick.AddListener(() => {
			AudioManager.Instance.PlaySE("se_click");
			var bAmount = saveManager.WoodBuyAmount;
			if (bAmount > 0)
			{
				saveManager.Wood += bAmount * Const.Buy.WOOD_AMOUNT;
				saveManager.Money -= bAmount * Const.Buy.WOOD_MONEY;
				UpdateInformations();
			}
		});
		
		StoneBuyButton.onClick.AddListener(() => {
			AudioManager.Instance.PlaySE("se_click");
			var bAmount = saveManager.StoneBuyAmount;
			if (bAmount > 0)
			{
				saveManager.Stone += bAmount * Const.Buy.STONE_AMOUNT;
				saveManager.Money -= bAmount * Const.Buy.STONE_MONEY;
				UpdateInformations();
			}
		});
		
		MoneyBuyButton.onClick.AddListener(() => {
			AudioManager.Instance.PlaySE("se_click");
			var bAmount = saveManager.MoneyBuyAmount;
			if (bAmount > 0)
			{
				DialogManager.Instance.ShowYesNoDialog(null,
				                                       languageManager.GetTextValue("Dialog.ConfirmSellGem"),
				                                       null,
				                                       null,
				                                       v =>
				{
					if (saveManager.Gem < bAmount) return; // another dialog may have spent the gems first
					saveManager.Gem -= bAmount * Const.Buy.MONEY_GEM;
					// When the cap is no larger than one trade's amount, money is set to the cap
					// instead of being added.
					if (saveManager.Banks * Const.INCREMENT_LIMIT.MONEY_OF_BANKS <= Const.Buy.MONEY_AMOUNT)
					{
						saveManager.Money = saveManager.Banks * Const.INCREMENT_LIMIT.MONEY_OF_BANKS;
					}
					else
					{
						saveManager.Money += bAmount * Const.Buy.MONEY_AMOUNT;
					}
					UpdateInformations();
				});
			}
		});
		
		GemBuyButton.onClick.AddListener(() => {
			AudioManager.Instance.PlaySE("se_click");
			// App C のストア画面を出す
			GameManager.Instance.AppCCloud.Purchase.OpenPurchaseView();
		});
		
		PlayButton.onClick.AddListener(() => {
			AudioManager.Instance.PlaySE("se_click");

			// If the SDK is not initialized, the handler shows a message, starts initialization
			// and ends the tap, so the player must tap again.
			if (!Advertisement.isInitialized)
			{
				DialogManager.Instance.ShowTextDialog(null,
				                                      "広告の初期化が出来ていません。暫く経ってからお試し下さい。",
				                                      null,
				                                      null);
				Advertisement.Initialize("YOUR_ADS_GAME_ID", false);
				return;
			}
			else if (!Advertisement.IsReady())
			{
				DialogManager.Instance.ShowTextDialog(null,
				                                      "広告の準備が出来ていません。暫く経ってからお試し下さい。",
				                                      null,
				                                      null);
				return;
			}
			var options = new ShowOptions();
			// Only a Finished result grants a reward. Skipped and Failed only show a message.
			options.resultCallback = (ShowResult obj) => {
				switch(obj) {
				case ShowResult.Finished:
					OnShownAds();
					break;
				case ShowResult.Skipped:
					DialogManager.Instance.ShowTextDialog(null,
					                                      "動画広告の閲覧を途中終了しました。",
					                                      null,
					                                      null);
					break;
				case ShowResult.Failed:
					DialogManager.Instance.ShowTextDialog(null,
					                                      "動画広告の配信に失敗しました。",
					                                      null,
					                                      null);
					break;
				}
			};
			Advertisement.Show("rewardedVideoZone", options);
		});

		// This tutorial dialog reappears on every Start until its close callback stores 7.
		if (PlayerPrefs.GetInt("TUTORIAL", 0) < 7)
		{
			DialogManager.Instance.ShowTextDialog(
				languageManager.GetTextValue("Dialog.Title.Description"),
				languageManager.GetTextValue("Dialog.Tutorial7"),
				null,
				v =>
				{
					PlayerPrefs.SetInt("TUTORIAL", 7);
				});
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Only resuming (pauseStatus false) resyncs gems. Pausing does nothing.
		if (!pauseStatus)
		{
			saveManager.SyncGem();
		}
	}
	
	void OnShownAds()
	{
		// The reward is saved at once rather than waiting for the coroutine's periodic save.
		saveManager.Gem += 1;
		saveManager.Save();
		UpdateInformations();
	}
}
