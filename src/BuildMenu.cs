/*
 * Runs the building menu. A combo box stores a shared amount index in the SaveManager. Five
 * buttons add buildings there while subtracting their Wood cost, and Stone as well for barracks. A
 * coroutine advances the SaveManager each second, redraws the labels and saves periodically. Start
 * caches the singletons, fills and selects the combo box, refreshes once, starts the coroutine,
 * then attaches the click handlers and may show a tutorial dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Kender.uGUI;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class BuildMenu : MonoBehaviour {

    public ComboBox amountConboBox;

    /// <summary>
    /// Step value from Const.AMOUNTS for the selected index, set together with
    /// saveManager.AmountIndex.
    /// </summary>
    private int amount;

    public TopMenu TopMenu;

    public Text HouseText;
    public Text FoodWareHouseText;
    public Text WoodWareHouseText;
    public Text StoneWareHouseText;
    public Text BarracksText;

    public Button IncrementHouseButton;
    public Button IncrementFoodWareHouseButton;
    public Button IncrementWoodWareHouseButton;
    public Button IncrementStoneWareHouseButton;
    public Button IncrementBarracksButton;

    public Text IncrementHouseButtonText;
    public Text IncrementFoodWareHouseButtonText;
    public Text IncrementWoodWareHouseButtonText;
    public Text IncrementStoneWareHouseButtonText;
    public Text IncrementBarracksButtonText;

    SaveManager saveManager;

    LanguageManager languageManager;

    /// <summary>
    /// Each pass advances the SaveManager, redraws, waits one second, then counts down. The test
    /// reads count before decrementing it, so it is false from 60 down to 0 and true at -1. The
    /// first save therefore comes on the 62nd pass, and resetting to 60 repeats that period.
    /// </summary>
    IEnumerator UpdateInformation()
    {
        int count = 60;

        while (true)
        {
            saveManager.Update();

            UpdateInformations();

            yield return new WaitForSeconds(1);

            if (count-- < 0)
            {
                count = 60;

                saveManager.Save();
                Debug.Log("Save action called");
            }
        }
    }

    /// <summary>
    /// Called by the coroutine each second and right after every click or selection that changes
    /// state, so labels need not wait for the next pass; button labels get a leading plus sign.
    /// </summary>
    void UpdateInformations()
    {
        HouseText.text = saveManager.House.toString();
        FoodWareHouseText.text = saveManager.FoodWareHouse.toString();
        WoodWareHouseText.text = saveManager.WoodWareHouse.toString();
        StoneWareHouseText.text = saveManager.StoneWareHouse.toString();
        BarracksText.text = saveManager.Banks.toString();

        TopMenu.UpdateInformations();

        IncrementHouseButtonText.text = string.Format("+{0}", saveManager.HouseAmount.toStringSimple());
        IncrementFoodWareHouseButtonText.text = string.Format("+{0}", saveManager.FoodWareHouseAmount.toStringSimple());
        IncrementWoodWareHouseButtonText.text = string.Format("+{0}", saveManager.WoodWareHouseAmount.toStringSimple());
        IncrementStoneWareHouseButtonText.text = string.Format("+{0}", saveManager.StoneWareHouseAmount.toStringSimple());
        IncrementBarracksButtonText.text = string.Format("+{0}", saveManager.BanksAmount.toStringSimple());
    }

    void OnDestroy()
    {
        // StopCoroutine by name only stops coroutines that were started by name, as Start does
        // here.
        StopCoroutine("UpdateInformation");
    }


    /// <summary>
    /// Stores the index in the SaveManager, where JobMenu reads the same AmountIndex, and redraws
    /// at once. An index outside Const.AMOUNTS throws; sound is false only for the silent call in
    /// Start.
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
    void Start () {
        // Must be set before the OnAmountComboBoxItemSelected call below, which reads it through
        // UpdateInformations.
        saveManager = SaveManager.Instance;

        languageManager = LanguageManager.Instance;

        // 倉庫数セレクタ
        ComboBoxItem[] amountItems = new ComboBoxItem[Const.AMOUNTS.Length];
        for (int i = 0; i < Const.AMOUNTS.Length; i++)
        {
            amountItems[i] = new ComboBoxItem(Const.AMOUNT_STRINGS[i]);
        }

        amountConboBox.AddItems(amountItems);
        amountConboBox.ItemsToDisplay = amountItems.Length;

        amountConboBox.SelectedIndex = saveManager.AmountIndex;
        amount = Const.AMOUNTS[saveManager.AmountIndex];

        // User picks go through the handler with sound; the direct call after this passes false so
        // setup plays no select sound.
        amountConboBox.OnItemSelected = (index) => OnAmountComboBoxItemSelected(index);

        OnAmountComboBoxItemSelected(saveManager.AmountIndex, false);


        StartCoroutine("UpdateInformation");

        IncrementHouseButton.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlaySE("se_click");

            // Read at click time, and only a positive amount changes state. With 5, House grows by
            // 5 and Wood falls by 5 × Const.Cost.HOUSE_WOOD; with 0 the click only plays the
            // sound. The other buttons follow this pattern.
            long houseAmount = saveManager.HouseAmount;

            if (houseAmount > 0)
            {
                saveManager.House += houseAmount;
                saveManager.Wood -= Const.Cost.HOUSE_WOOD * houseAmount;

                UpdateInformations();
            }
        });

        IncrementFoodWareHouseButton.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlaySE("se_click");

            long foodWareHouseAmount = saveManager.FoodWareHouseAmount;

            if (foodWareHouseAmount > 0)
            {
                saveManager.FoodWareHouse += foodWareHouseAmount;
                saveManager.Wood -= Const.Cost.FOODWAREHOUSE_WOOD * foodWareHouseAmount;

                UpdateInformations();
            }
        });

        IncrementWoodWareHouseButton.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlaySE("se_click");

            long woodWareHouseAmount = saveManager.WoodWareHouseAmount;

            if (woodWareHouseAmount > 0)
            {
                saveManager.WoodWareHouse += woodWareHouseAmount;
                saveManager.Wood -= Const.Cost.WOODWAREHOUSE_WOOD * woodWareHouseAmount;

                UpdateInformations();
            }
        });

        IncrementStoneWareHouseButton.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlaySE("se_click");

            long stoneWareHouseAmount = saveManager.StoneWareHouseAmount;

            if (stoneWareHouseAmount > 0)
            {
                saveManager.StoneWareHouse += stoneWareHouseAmount;
                saveManager.Wood -= Const.Cost.STONEWAREHOUSE_WOOD * stoneWareHouseAmount;

                UpdateInformations();
            }
        });

        IncrementBarracksButton.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlaySE("se_click");

            long banksAmount = saveManager.BanksAmount;

            if (banksAmount > 0)
            {
                saveManager.Banks += banksAmount;
                saveManager.Wood -= Const.Cost.BANKS_WOOD * banksAmount;
                // Barracks are the only building in this menu that also costs Stone.
                saveManager.Stone -= Const.Cost.BANKS_STONE * banksAmount;

                UpdateInformations();
            }
        });

        // The PlayerPrefs key TUTORIAL holds the tutorial stage. This dialog shows below stage 3,
        // and the stage is raised only in its callback, so until that callback runs the dialog
        // returns each time the menu starts.
        if (PlayerPrefs.GetInt("TUTORIAL", 0) < 3)
        {
            DialogManager.Instance.ShowTextDialog(
                languageManager.GetTextValue("Dialog.Title.Description"),
                languageManager.GetTextValue("Dialog.Tutorial3"),
                null,
                (v) => {
                        PlayerPrefs.SetInt("TUTORIAL", 3);
                }
            );
        }
    }
}
