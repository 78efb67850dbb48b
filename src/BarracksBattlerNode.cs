/*
 * Shows one battler in the barracks list, either as a locked card with its name and its unlock
 * costs in Repute and Gem, or as an unlocked card with level, boosted attack, count, next-level
 * text, purchase cost and purchase amount. SetParams must run first. It caches the singletons and
 * the DTO, sets both sprites and fills the texts. It also routes both buttons to the caller's
 * callback and subscribes to language changes, so the texts are rebuilt in the new language.
 * OnDestroy removes that subscription again.
 */
using Kender.uGUI;
using System;
using UnityEngine;
using UnityEngine.UI;

public class BarracksBattlerNode : MonoBehaviour
{
    public RectTransform LockedViews;
    public Text LockedBattlerNameText;
    public Image LockedBattlerImage;
    public Text LockedUnLockMaterialText;
    public Text LockedUnLockMaterialGemText;
    public Button LockedUnLockButton;
    public Text BattlerNameText;
    public Image BattlerImage;
    public Text BattlerLvText;
    public Text BattlerAttackText;
    public Text BattlerValueText;
    public Text BattlerNextLvText;
    public Text BattlerMaterialText;
    public Button BattlerIncrementButton;
    public Text BattlerIncrementButtonText;
    
    /// <summary>
    /// Kept as passed in and reread on every UpdateInformations call, so a refresh shows whatever
    /// the caller has since written into it.
    /// </summary>
    private BattlerDto battlerDto;
    private SaveManager saveManager;
    private SmartLocalization.LanguageManager languageManager;

    private void Start()
    {
    }
	
	private void Update()
    {
	
	}
    public void SetParams(BattlerDto dto, Action<BattlerDto> onClickBattler)
    {
        saveManager = SaveManager.Instance;
        languageManager = SmartLocalization.LanguageManager.Instance;

        battlerDto = dto;

        LockedBattlerImage.sprite = SpriteManager.Instance.GetPerson(battlerDto.Id);
        BattlerImage.sprite = SpriteManager.Instance.GetPerson(battlerDto.Id);

        UpdateInformations();

        // Both buttons hand back the same DTO, and the receiver decides from its Locked flag
        // whether the click means unlock or buy.
        BattlerIncrementButton.onClick.AddListener(() =>
        {
            onClickBattler(battlerDto);
        });
        LockedUnLockButton.onClick.AddListener(() =>
        {
            onClickBattler(battlerDto);
        });
        //イベント関数をデリゲートに追加する
        languageManager.OnChangeLanguage += OnChangeLanguage;
    }
    /// <summary>
    /// The subscription is only removed while the language manager still exists, so destruction
    /// after it is gone does not ask for Instance.
    /// </summary>
    void OnDestroy()
    {
        //イベント関数をデリゲートから外す
        if(SmartLocalization.LanguageManager.HasInstance)
        {
            SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }
    }
    public void UpdateInformations()
    {
        if(battlerDto.Locked)
        {
            // The locked overlay is switched on here and off in the other branch, so one node can
            // move from locked to unlocked on a later refresh.
            LockedViews.gameObject.SetActive(true);
            LockedBattlerNameText.text = battlerDto.Name;
            LockedUnLockMaterialText.text = battlerDto.Repute.ToString();
            LockedUnLockMaterialGemText.text = battlerDto.Gem.ToString();
        }
        else
        {
            // Multiplies before dividing so the percentage keeps precision, with integer
            // truncation at the end; e.g. Attack 200, AttackBonus 10, AttackTechnology 5 gives 200
            // * 115 / 100 = 230.
            long attack = battlerDto.Attack * (saveManager.AttackBonus + saveManager.AttackTechnology + 100) / 100;
            LockedViews.gameObject.SetActive(false);

            BattlerNameText.text = battlerDto.Name;
            BattlerLvText.text = string.Format("Lv{0}", Util.toString(battlerDto.Lv));
            BattlerAttackText.text = string.Format(languageManager.GetTextValue("Text.Barracks.Attack") + "{0}", Util.toString(attack));
            BattlerValueText.text = string.Format("{0}",Util.toString(battlerDto.Count));
            // The localized string itself is the format, so it must contain the {0} placeholder
            // for NextExp.
            BattlerNextLvText.text = string.Format(languageManager.GetTextValue("Text.Barracks.NextExp"), battlerDto.NextExp);
            BattlerMaterialText.text = string.Format("-{0}", Util.toString(battlerDto.Money));
            BattlerIncrementButtonText.text = string.Format("+{0}", Util.toStringSimple(battlerDto.Amount));
        }        
    }
    void OnChangeLanguage(SmartLocalization.LanguageManager languageManager)
    {
        UpdateInformations();
    }
}
