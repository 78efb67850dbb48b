/*
 * Drives the population and job menu. Buttons grow the population for Food and move people into
 * and out of the farmer, logger and miner counts in the SaveManager, using per-click amounts the
 * SaveManager provides. It shares the combo box index with the build menu through
 * saveManager.AmountIndex. The same once-per-second coroutine advances the SaveManager, redraws
 * and saves periodically. Growing the population also advances the tutorial stage kept in
 * PlayerPrefs and enables bottom menu buttons at set thresholds.
 */
using UnityEngine;
using UnityEngine.UI;
using Kender.uGUI;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class JobMenu : MonoBehaviour {

    public TopMenu TopMenu;

    public ComboBox amountConboBox;

    private int amount;

    public Text PopulationLimitText;
    public Text PopulationText;
    public Text PopulationFoodText;
    public Text NeetText;
    public Text FarmerText;
    public Text LoggerText;
    public Text MinerText;
    public Button IncrementPopulationButton;
    public Button IncrementFarmerButton;
    public Button IncrementLoggerButton;
    public Button IncrementMinerButton;
    public Button DecrementFarmerButton;
    public Button DecrementLoggerButton;
    public Button DecrementMinerButton;
    public Text IncrementPopulationButtonText;
    public Text IncrementFarmerButtonText;
    public Text IncrementLoggerButtonText;
    public Text IncrementMinerButtonText;
    public Text DecrementFarmerButtonText;
    public Text DecrementLoggerButtonText;
    public Text DecrementMinerButtonText;

    /// <summary>
    /// Its Build, Technology and Barracks buttons are made interactable by the tutorial callbacks
    /// in Start.
    /// </summary>
    public BottomMenu bottomMenu;

    SaveManager saveManager;

    LanguageManager languageManager;

    /// <summary>
    /// Same timing as the other menus: the countdown test is false from 60 down to 0 and true at
    /// -1, so a save happens every 62 passes, about every 62 seconds.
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
    /// state, so the labels never wait for the next pass.
    /// </summary>
    void UpdateInformations()
    {
        // Each house allows 10 people: 7 houses give a limit of 70.
        PopulationLimitText.text = Util.toString(saveManager.House * Const.INCREMENT_LIMIT.POPULATION_OF_HOUSE);
        PopulationText.text = Util.toString(saveManager.Population);
        // The per-person Food cost, the factor the population button multiplies by its amount,
        // shown with a minus sign.
        PopulationFoodText.text = string.Format("-{0}", Util.toString(saveManager.PopulationMaterialFood));
        NeetText.text = Util.toString(saveManager.Neet);
        FarmerText.text = Util.toString(saveManager.Farmer);
        LoggerText.text = Util.toString(saveManager.Logger);
        MinerText.text = Util.toString(saveManager.Miner);

        IncrementPopulationButtonText.text = string.Format("+{0}", Util.toString(saveManager.PopulationAmount));
        IncrementFarmerButtonText.text = string.Format("+{0}", saveManager.FarmerAmount.toStringSimple());
        IncrementLoggerButtonText.text = string.Format("+{0}", saveManager.LoggerAmount.toStringSimple());
        IncrementMinerButtonText.text = string.Format("+{0}", saveManager.MinerAmount.toStringSimple());
        DecrementFarmerButtonText.text = string.Format("-{0}", saveManager.DecrementFarmerAmount.toStringSimple());
        DecrementLoggerButtonText.text = string.Format("-{0}", saveManager.DecrementLoggerAmount.toStringSimple());
        DecrementMinerButtonText.text = string.Format("-{0}", saveManager.DecrementMinerAmount.toStringSimple());

        TopMenu.UpdateInformations();
    }

    void OnDestroy()
    {
        StopCoroutine("UpdateInformation");
    }

    /// <summary>
    /// Persists the chosen index in the SaveManager and redraws at once. An index outside
    /// Const.AMOUNTS throws, and sound is false only for the silent call in Start.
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
        languageManager = LanguageManager.Instance;

        // saveManager must be set before the OnAmountComboBoxItemSelected call below, whose
        // UpdateInformations reads it.
        saveManager = SaveManager.Instance;

        ComboBoxItem[] amountItems = new ComboBoxItem[Const.AMOUNTS.Length];
        for (int i = 0; i < Const.AMOUNTS.Length; i++)
        {
            amountItems[i] = new ComboBoxItem(Const.AMOUNT_STRINGS[i]);
        }

        amountConboBox.AddItems(amountItems);
        amountConboBox.ItemsToDisplay = amountItems.Length;

        amountConboBox.SelectedIndex = saveManager.AmountIndex;
        amount = Const.AMOUNTS[saveManager.AmountIndex];

        amountConboBox.OnItemSelected = (index) => OnAmountComboBoxItemSelected(index);

        OnAmountComboBoxItemSelected(saveManager.AmountIndex, false);

        StartCoroutine("UpdateInformation");

        IncrementPopulationButton.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlaySE("se_click");

            long populationAmount = saveManager.PopulationAmount;

            if (populationAmount > 0)
            {
                // Food is charged first, using PopulationMaterialFood as read before Population
                // grows, so adding 10 people costs 10 × that value. Only a positive amount changes
                // state.
                saveManager.Food -= saveManager.PopulationMaterialFood * populationAmount;
                saveManager.Population += populationAmount;

                UpdateInformations();

                // チュートリアル
                int tutorialCount = PlayerPrefs.GetInt("TUTORIAL", 0);
                long populationCount = saveManager.Population;
                // Each stage is stored only in its dialog's callback, so until that runs, every
                // qualifying click opens the same dialog again.
                if (tutorialCount < 2 && populationCount >= 10)
                {
                    DialogManager.Instance.ShowTextDialog(
                        languageManager.GetTextValue("Dialog.Title.Unlocked"),
                        languageManager.GetTextValue("Dialog.Tutorial2"),
                        null,
                        (v) => {
                            PlayerPrefs.SetInt("TUTORIAL", 2);
                            bottomMenu.BuildButton.interactable = true;
                        }
                    );
                }
                else if (tutorialCount < 4 && populationCount >= 1000)
                {
                    DialogManager.Instance.ShowTextDialog(
                        languageManager.GetTextValue("Dialog.Title.Unlocked"),
                        languageManager.GetTextValue("Dialog.Tutorial4"),
                        null,
                        (v) => {
                            PlayerPrefs.SetInt("TUTORIAL", 4);
                            bottomMenu.TechnologyButton.interactable = true;
                        }
                    );
                }
                else if (tutorialCount == 7 && populationCount >= 5000)
                {
                    // Reached only when the stored stage is exactly 7 and the population is at
                    // least 5000.
                    DialogManager.Instance.ShowTextDialog(
                        languageManager.GetTextValue("Dialog.Title.Unlocked"),
                        languageManager.GetTextValue("Dialog.Tutorial8"),
                        null,
                        (v) => {
                            PlayerPrefs.SetInt("TUTORIAL", 8);
                            bottomMenu.BarracksButton.interactable = true;
                        }
                    );
                }
            }
        });

        IncrementFarmerButton.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlaySE("se_click");

            // Moving people into a job costs nothing in this menu, and only a positive
            // FarmerAmount changes the count. The logger and miner buttons below follow the same
            // pattern.
            long farmerAmount = saveManager.FarmerAmount;

            if (farmerAmount > 0)
            {
                saveManager.Farmer += farmerAmount;

                UpdateInformations();
            }
        });

        IncrementLoggerButton.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlaySE("se_click");

            long loggerAmount = saveManager.LoggerAmount;

            if (loggerAmount > 0)
            {
                saveManager.Logger += loggerAmount;

                UpdateInformations();
            }
        });

        IncrementMinerButton.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlaySE("se_click");

            long minerAmount = saveManager.MinerAmount;

            if (minerAmount > 0)
            {
                saveManager.Miner += minerAmount;

                UpdateInformations();
            }
        });

        DecrementFarmerButton.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlaySE("se_click");

            // Decrements subtract the SaveManager's separate Decrement amounts; with
            // DecrementFarmerAmount at 0 the click only plays the sound.
            long decrementFarmerAmount = saveManager.DecrementFarmerAmount;
            if (decrementFarmerAmount > 0)
            {
                saveManager.Farmer -= decrementFarmerAmount;

                UpdateInformations();
            }
        });

        DecrementLoggerButton.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlaySE("se_click");

            long decrementLoggerAmount = saveManager.DecrementLoggerAmount;
            if (decrementLoggerAmount > 0)
            {
                saveManager.Logger -= decrementLoggerAmount;

                UpdateInformations();
            }
        });

        DecrementMinerButton.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlaySE("se_click");

            long decrementMinerAmount = saveManager.DecrementMinerAmount;
            if (decrementMinerAmount > 0)
            {
                saveManager.Miner -= decrementMinerAmount;

                UpdateInformations();
            }
        });


        // The first tutorial step shows below stage 1 as two dialogs. The second opens from the
        // first's callback, and stage 1 is stored only when the second one's callback runs.
        if (PlayerPrefs.GetInt("TUTORIAL", 0) < 1)
        {
            DialogManager.Instance.ShowTextDialog(
                languageManager.GetTextValue("Dialog.Title.Description"),
                languageManager.GetTextValue("Dialog.Tutorial1_1"),
                null,
                (v) => {
                    DialogManager.Instance.ShowTextDialog(
                        languageManager.GetTextValue("Dialog.Title.Description"),
                        languageManager.GetTextValue("Dialog.Tutorial1_2"),
                        null,
                        (v2) => {
                                PlayerPrefs.SetInt("TUTORIAL", 1);
                        }
                    );
                }
            );
        }
    }
}
