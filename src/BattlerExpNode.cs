/*
 * Animates one battler's exp gain. SetParams rewinds the CreateClone result by the gained exp to
 * show the state before the battle. The coroutine then adds the exp back in steps, replaying each
 * level-up with a particle effect, a sound and a recalculated attack. When the exp is used up it
 * marks itself skipped and calls onFinished, which the owning menu uses to tell when all rows are
 * done.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BattlerExpNode : MonoBehaviour {

    public Text BattlerNameText;
    public Text BattlerStatusText;
    public Image BattlerImage;
    public Text BattlerValueText;
    public Text BattlerNextLvText;
    public Slider ExpBar;
    public ParticleSystem LvUpParticle;

    private BattlerDto battlerDto;
    private SaveManager saveManager;
    private long exp;
    private bool skipFlag;
    private Action onFinished;
    private SmartLocalization.LanguageManager languageManager;
    private long attack;

    // Use this for initialization
    public void SetParams(BattlerDto dto,long incrementExp, bool skipFlag, Action onFinished)
    {
        this.skipFlag = skipFlag;
        this.exp = incrementExp;
        this.onFinished = onFinished;

        saveManager = SaveManager.Instance;

        languageManager = SmartLocalization.LanguageManager.Instance;

        // Works on the CreateClone result rather than the passed DTO, rewinding it by the gained
        // exp before the first display.
        battlerDto = dto.CreateClone();

        battlerDto.decrementExp(exp);

        BattlerValueText.text = string.Format("{0}", Util.toString(battlerDto.Count));
        BattlerImage.sprite = SpriteManager.Instance.GetPerson(battlerDto.Id);
        BattlerNameText.text = battlerDto.Name;
        attack = battlerDto.Attack * (saveManager.AttackBonus + saveManager.AttackTechnology + 100) / 100;
        BattlerStatusText.text = string.Format("Lv{0}(+{1}) {2}{3}",
                Util.toString(battlerDto.Lv), Util.toString(0), languageManager.GetTextValue("Text.Barracks.Attack"), Util.toString(attack));
        BattlerNextLvText.text = string.Format(languageManager.GetTextValue("Text.Barracks.NextExp"), battlerDto.NextExp);
        // The bar maps Exp over 100, e.g. Exp 45 gives 0.45.
        ExpBar.value = 1.0f * battlerDto.Exp / 100.0f;

        StartCoroutine(UpdateInformation());
    }
    public bool Skip
    {
        get
        {
            return this.skipFlag;
        }
        set
        {
            this.skipFlag = value;
        }
    }
    public IEnumerator UpdateInformation()
    {
        AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.Instance;
        // Step size shrinks as less exp remains: above 1000 it is 15, above 200 it is 7, above 100
        // it is 3, otherwise 1; a skip takes everything left in one step.
        long step = 1;
        float wait = 0.02f;
        long level = battlerDto.Lv;
        long oldLevel = level;
        Debug.Log("EXP:"+exp);
        // With zero gained exp the loop never runs and the row finishes immediately.
        while (exp > 0)
        {
            if (skipFlag)
            {
                step = exp;
            }else if (exp > 1000)
            {
                step = 15;
            } else if (exp > 200) {
                step = 7;
            }else if (exp > 100)
            {
                step = 3;
            }
            else
            {
                step = 1;
            }
            exp -= step;
            battlerDto.Exp += step;
            // A level-up is detected by Lv changing after Exp grows, and attack is only
            // recalculated then.
            if(oldLevel!= battlerDto.Lv)
            {
                LvUpParticle.Play();
                audioManager.PlaySE("se_select");
                oldLevel = battlerDto.Lv;
                attack = battlerDto.Attack * (saveManager.AttackBonus + saveManager.AttackTechnology + 100) / 100;
            }
            // The (+n) part counts levels gained since the animation started, measured from the
            // fixed starting level.
            BattlerStatusText.text = string.Format("Lv{0}(+{1}) {2}{3}",
    Util.toString(battlerDto.Lv), Util.toString(battlerDto.Lv - level), languageManager.GetTextValue("Text.Barracks.Attack"), Util.toString(attack));
            BattlerNextLvText.text = string.Format(languageManager.GetTextValue("Text.Barracks.NextExp"), battlerDto.NextExp);
            ExpBar.value = 1.0f * battlerDto.Exp / 100.0f;
        
            yield return new WaitForSeconds(wait);

        }
        // Setting the flag marks this row finished, which is what the owning menu's check looks
        // for.
        skipFlag = true;
        onFinished();
        
    }
}
