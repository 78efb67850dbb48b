/*
 * Shows the player's stored resources, per-second income and bonus percentages from the
 * SaveManager singleton on the top bar's Text fields. Awake caches the singleton, so
 * UpdateInformations depends on Awake having run, and each refresh first calls saveManager.Update
 * so the figures are current. The UpdateInformation coroutine repeats the refresh once a second
 * for as long as it runs, and pausing the app saves progress.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class TopMenu: MonoBehaviour{

    public Text FoodText;
    public Text WoodText;
	public Text StoneText;
	public Text GoldText;
	public Text GemText;
	public Text ReputeText;

	public Text FoodIncrementText;
    public Text WoodIncrementText;
	public Text StoneIncrementText;
	public Text GoldIncrementText;

	public Text FoodTechText;
    public Text WoodTechText;
	public Text StoneTechText;
	public Text GoldTechText;

    SaveManager saveManager;
	
	/// <summary>
	/// Red marks a resource that sits exactly at its storage cap; white is used otherwise.
	/// </summary>
	static private Color MaxColor = Color.red;
	static private Color NormalColor = Color.white;

	void Awake(){
		saveManager = SaveManager.Instance;
	}

	IEnumerator UpdateInformation(){
		while (true) {
			UpdateInformations ();
			yield return new WaitForSeconds (1);
		}
	}
	public void UpdateInformations(){
		saveManager.Update ();

        FoodText.text = Util.toString(saveManager.Food);
		// The cap is buildings times the per-building limit, so with 2 warehouses and a limit of
		// 100, Food of 200 turns red and 199 stays white; the test is exact equality.
		FoodText.color = saveManager.Food != saveManager.FoodWareHouse * Const.INCREMENT_LIMIT.FOOD_OF_FOODWAREHOUSE ? NormalColor : MaxColor;

        WoodText.text = Util.toString(saveManager.Wood);
		WoodText.color = saveManager.Wood != saveManager.WoodWareHouse * Const.INCREMENT_LIMIT.WOOD_OF_WOODWAREHOUSE ? NormalColor : MaxColor;

        StoneText.text = Util.toString(saveManager.Stone);
		StoneText.color = saveManager.Stone != saveManager.StoneWareHouse * Const.INCREMENT_LIMIT.STONE_OF_STONEWAREHOUSE ? NormalColor : MaxColor;

		GoldText.text = Util.toString(saveManager.Money);
		GoldText.color = saveManager.Money != saveManager.Banks * Const.INCREMENT_LIMIT.MONEY_OF_BANKS ? NormalColor : MaxColor;

		GemText.text = Util.toString(saveManager.Gem);
		ReputeText.text = Util.toString(saveManager.Repute);


		FoodIncrementText.text = string.Format("{0}/s", Util.toString(saveManager.Farmer));
        WoodIncrementText.text = string.Format("{0}/s", Util.toString(saveManager.Logger));
		StoneIncrementText.text = string.Format("{0}/s", Util.toString(saveManager.Miner));
		// Gold income is workers times the tax rate rather than a plain head count.
		GoldIncrementText.text = string.Format("{0}/s", Util.toString(saveManager.Worker * Const.TAX_RATE));

        FoodTechText.text = string.Format("(+{0}%)", saveManager.FoodTechnology + saveManager.FoodBonus);
        WoodTechText.text = string.Format("(+{0}%)", saveManager.WoodTechnology + saveManager.WoodBonus);
        StoneTechText.text = string.Format("(+{0}%)", saveManager.StoneTechnology + saveManager.StoneBonus);
        GoldTechText.text = string.Format("(+{0}%)", saveManager.MoneyTechnology + saveManager.MoneyBonus);
	}
	void OnDestroy(){
	}
    void Start()
    {
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Only when pausing: recompute, save, then flush PlayerPrefs to storage.
        if (pauseStatus)
        {
            Debug.Log("OnApplicationPause called.");
            saveManager.Update();
            saveManager.Save();
            PlayerPrefs.Save();

        }
    }
}
