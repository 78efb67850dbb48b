/*
 * Runs the barracks screen. On start it builds one row per saved battler, keeping every row after
 * the first locked one hidden, fills the purchase-amount combo box, may show a tutorial dialog and
 * starts a refresh loop. Row clicks come back to OnClickBattler. For a locked battler it unlocks
 * with Repute when there is enough, otherwise with Gem after confirmation, then reveals the next
 * row. For an unlocked battler it buys dto.Amount units for Money. All values live in the
 * SaveManager singleton and the shared DTOs, and every change is followed by a full text refresh.
 */
using Kender.uGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BarracksMenu : MonoBehaviour {

    public ComboBox amountConboBox;
    public TopMenu TopMenu;
    public Text NeetText;
    public BarracksBattlerNode BarracksBattlerNodePrefab;
    public RectTransform Content;
    public BottomMenu bottomMenu;

    private List<BarracksBattlerNode> barracksBattlerNodes;
    private int amount;
    private SaveManager saveManager;
    private SmartLocalization.LanguageManager languageManager;

    /// <summary>
    /// 1秒毎に情報更新
    /// </summary>
    IEnumerator UpdateInformation()
    {
        // The counter is checked after each one-second wait with a post-decrement, so checks see
        // 60 down to 0 (61 passes) and then -1, which saves; a save therefore happens about every
        // 62 seconds.
        int count = 60;

        while (true)
        {
            // SaveManager.Update runs before the refresh so the texts show the values after this
            // tick.
            saveManager.Update();
            UpdateInformations();
            yield return new WaitForSeconds(1);
            if(count-- < 0)
            {
                count = 60;
                saveManager.Save();
                Debug.Log("Save action called");
            }
        }
    }
    private void UpdateInformations()
    {
        // "#,0" adds group separators, e.g. 1234567 becomes "1,234,567" under an English culture.
        NeetText.text = string.Format("{0:#,0}", saveManager.Neet);

        foreach (BarracksBattlerNode barracksBattlerNode in barracksBattlerNodes)
        {
            barracksBattlerNode.UpdateInformations();
        }
        TopMenu.UpdateInformations();
    }
    void OnDestroy()
    {
        // A coroutine can only be stopped by string name when it was also started by name, which
        // matches the StartCoroutine call in Start.
        StopCoroutine("UpdateInformation");
    }
    public void OnClickBattler(BattlerDto dto)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");

        if (dto.Locked) //ロック中なら開放
        {
            // Repute is tried first; Gem is only offered when Repute falls short.
            if(saveManager.Repute >= dto.Repute)//名声で解放できるなら
            {
                saveManager.Repute -= dto.Repute;

                dto.Locked = false;

                List<BattlerDto> battlers = SaveManager.Instance.GetBattlers();
                // Rows were created in GetBattlers order, so index + 1 is the next row; unlocking
                // reveals it, and the bound check skips this for the last battler.
                int index = battlers.IndexOf(dto);
                if (index + 1 < barracksBattlerNodes.Count)
                {
                    barracksBattlerNodes[index + 1].gameObject.SetActive(true);
                }
                UpdateInformations();
            }
            else if(saveManager.Gem >= dto.Gem)
            {
                // The Gem price is checked again inside the confirmation callback, because state
                // can change while the dialog is open.
                SingletonMonoBehaviour<DialogManager>.Instance.ShowYesNoDialog(null, languageManager.GetTextValue("Dialog.ConfirmUseGemForHeroUnlocked"), null, null, (v) =>
                {
                    if (!dto.Locked || saveManager.Gem < dto.Gem) return; // another dialog may have unlocked or spent first
                    saveManager.Gem -= dto.Gem;

                    dto.Locked = false;

                    List<BattlerDto> battlers = SaveManager.Instance.GetBattlers();
                    int index = battlers.IndexOf(dto);
                    if (index + 1 < barracksBattlerNodes.Count)
                    {
                        barracksBattlerNodes[index + 1].gameObject.SetActive(true);
                    }
                    UpdateInformations();
                });
            }
        }
        else//開放済みなら購入
        {
            // newAmount comes from dto.Amount; the combo box amount field is not used here.
            long newAmount = dto.Amount;

            //補充します・・・
            if (newAmount > 0)
            {
                // Cost is unit price times amount, e.g. Money 50 and Amount 10 deducts 500 and
                // adds 10 to Count.
                saveManager.Money -= dto.Money * newAmount;
                dto.Count += newAmount;
                UpdateInformations();
                // A stored tutorial progress below 10 shows step 10 once; closing it records 10
                // and enables the enemy selection button.
                if (PlayerPrefs.GetInt("TUTORIAL", 0) < 10)
                {
                    SingletonMonoBehaviour<DialogManager>.Instance.ShowTextDialog(
                        languageManager.GetTextValue("Dialog.Unlocked"),
                        languageManager.GetTextValue("Dialog.Tutorial10"), null, (v) =>
                        {
                            PlayerPrefs.SetInt("TUTORIAL", 10);
                            bottomMenu.EnemySelectButton.interactable = true;
                        });
                }
            }
        }
    }
    /// <summary>
    /// sound is false only for the silent initial call from Start; index must be valid for
    /// Const.AMOUNTS.
    /// </summary>
    public void OnAmountComboBoxItemSelected(int index, bool sound=true)
    {
        if(sound)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_select");
        }
        // Storing the index in the save lets Start restore the same selection next time.
        saveManager.AmountIndex = index;
        amount = Const.AMOUNTS[index];
        UpdateInformations();
    }
    private void Start () {
        saveManager = SaveManager.Instance;
        languageManager = SmartLocalization.LanguageManager.Instance;

        barracksBattlerNodes = new List<BarracksBattlerNode>();
        List<BattlerDto> battlerDtos = new List<BattlerDto>(SaveManager.Instance.GetBattlers());
        // Set only after a locked battler's row is handled, so the first locked row stays visible
        // and all later rows are hidden; e.g. unlocked, unlocked, locked, locked leaves rows 0 to
        // 2 shown and row 3 hidden.
        bool isPreLocked = false;
        foreach (BattlerDto dto in battlerDtos)
        {
            BarracksBattlerNode barracksBattlerNode = Instantiate<BarracksBattlerNode>(BarracksBattlerNodePrefab);
            barracksBattlerNode.SetParams(dto, OnClickBattler);
            // Passing false keeps the prefab's local layout under Content instead of preserving
            // its world position.
            barracksBattlerNode.transform.SetParent(Content, false);

            barracksBattlerNodes.Add(barracksBattlerNode);
            if (isPreLocked)
            {
                barracksBattlerNode.gameObject.SetActive(false);
            }
           
            if(dto.Locked)
            {
                isPreLocked = true;
            }
        }

        ComboBoxItem[] comboBoxItems = new ComboBoxItem[Const.AMOUNTS.Length];

        for(int i = 0; i < Const.AMOUNTS.Length; i++)
        {
            comboBoxItems[i] = new ComboBoxItem(Const.AMOUNT_STRINGS[i]);
        }
        amountConboBox.AddItems(comboBoxItems);
        amountConboBox.ItemsToDisplay = comboBoxItems.Length;
        // The saved index drives the visible selection, the amount and, through the silent call
        // below, the texts, so all three agree on open.
        amountConboBox.SelectedIndex = saveManager.AmountIndex;
        amount = Const.AMOUNTS[saveManager.AmountIndex];
        amountConboBox.OnItemSelected = (index) =>
        {
            OnAmountComboBoxItemSelected(index);
        };
        OnAmountComboBoxItemSelected(saveManager.AmountIndex, false);
               
        // Tutorial step 9 is shown only while stored progress is below 9, and closing it records
        // 9.
        if (PlayerPrefs.GetInt("TUTORIAL", 0) < 9)
        {
            SingletonMonoBehaviour<DialogManager>.Instance.ShowTextDialog(
                languageManager.GetTextValue("Dialog.Description"),
                languageManager.GetTextValue("Dialog.Tutorial9"), null, (v) =>
                {
                    PlayerPrefs.SetInt("TUTORIAL", 9);
                });
        }
        // Started by name so the StopCoroutine call in OnDestroy can find it.
        StartCoroutine("UpdateInformation");
	}
    
}
