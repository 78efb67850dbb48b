/*
 * Shows the experience gained after a battle. It reads a battler-Id-to-exp dictionary from
 * GameManager.Intent, or uses an empty one, and spawns an animated row for each unlocked battler
 * that has an entry, 0.2 seconds apart. Two flags drive the buttons: allVisibleFlag (stop delaying
 * new rows) and skipFlag (finish every animation at once). Repeated Back presses first reveal,
 * then skip, then leave for EnemySelect. checkFinish relabels the button once every row reports
 * done. Retry forces both flags and starts another battle, asking for confirmation when the money
 * cap would be passed and refusing when no battlers are owned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BattlerExpMenu : MonoBehaviour {

    public const string EXTRA_EXP_DICTIONARY = "EXTRA_EXP_DICTIONARY";

    public SceneBaseController SceneController;
    public BattlerExpNode BattlerExpNodePrefab;
    public RectTransform Content;
    public Text BackButtonText;
    private List<BattlerExpNode> battlerExpNodes;
    private SaveManager saveManager;
    private Dictionary<int, long> battlerExpDic;
    private bool skipFlag;
    private bool allVisibleFlag;
    private int endCount;

    // Use this for initialization
    void Start () {
        skipFlag = false;
        allVisibleFlag = false;
        endCount = 0;
        saveManager = SaveManager.Instance;
        var gm = GameManager.Instance;
        if (gm.Intent != null && gm.Intent.ContainsKey(EXTRA_EXP_DICTIONARY))
        {
            // The cast expects exactly Dictionary<int, long> keyed by battler Id; any other stored
            // type throws InvalidCastException.
            battlerExpDic = (Dictionary<int, long>)gm.Intent[EXTRA_EXP_DICTIONARY];
        }else
        {
            battlerExpDic = new Dictionary<int, long>();
        }

        battlerExpNodes = new List<BattlerExpNode>();
        StartCoroutine(createNodes());
    }
    public IEnumerator createNodes()
    {

        // Each row calls this when its count-up ends, so the label check reruns as rows finish.
        Action onFinished = () =>
        {
            checkFinish();
        };
        List<BattlerDto> battlerDtos = new List<BattlerDto>(SaveManager.Instance.GetBattlers());
        foreach (BattlerDto dto in battlerDtos)
        {
            if (!dto.Locked && battlerExpDic.ContainsKey(dto.Id))
            {
                // The delay is checked per row, so a Back or Retry press mid-loop makes the
                // remaining rows appear without waiting.
                if (!allVisibleFlag)
                {
                    yield return new WaitForSeconds(0.2f);
                }
                BattlerExpNode node = Instantiate<BattlerExpNode>(BattlerExpNodePrefab);
                // Passing skipFlag lets rows created after a skip start already skipped.
                node.SetParams(dto, battlerExpDic[dto.Id], skipFlag, onFinished);
                node.transform.SetParent(Content, false);

                battlerExpNodes.Add(node);
            }
        }
        allVisibleFlag = true;
        checkFinish();
    }
    /// <summary>
    /// Rows set Skip to true when their animation ends, so Find returns the first one still
    /// running; with no rows at all the label changes at once.
    /// </summary>
    private void checkFinish()
    {
        if(!allVisibleFlag)
        {
            return;
        }
        BattlerExpNode node = battlerExpNodes.Find((v) =>
        {
            return (!v.Skip);
        });
        if (node != null) return;
        BackButtonText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Button.Back");
    }
    public void OnClickedBackButton()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");
        // First press while rows are still appearing only removes the delay.
        if (!allVisibleFlag)
        {
            allVisibleFlag = true;
            return;
        }
        if (!skipFlag)
        {
            skipFlag = true;
            BattlerExpNode node = battlerExpNodes.Find((v) =>
            {
                return (!v.Skip);
            });
            // If every row has already finished, the early return is skipped and the same press
            // falls through to leave the screen.
            if (node != null)
            {
                foreach (BattlerExpNode n in battlerExpNodes)
                {
                    n.Skip = skipFlag;
                }
                checkFinish();
                return;
            }
        }
        if (skipFlag)
        {
            SingletonMonoBehaviour<AdstirManager>.Instance.hide();
            SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel("EnemySelect");
        }
    }
    public void OnClickedRetryButton()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");
        // Retry forces the reveal and skip states before leaving.
        allVisibleFlag = true;
        if (!skipFlag)
        {
            skipFlag = true;
            BattlerExpNode node = battlerExpNodes.Find((v) =>
            {
                return (!v.Skip);
            });
            if (node != null)
            {
                foreach (BattlerExpNode n in battlerExpNodes)
                {
                    n.Skip = skipFlag;
                }
                checkFinish();
            }
        }

        // Sums Count over all saved battlers; zero means there is nobody to fight with.
        long battlerCount = saveManager.GetBattlers().Sum((v) => { return v.Count; });
        if (battlerCount != 0)
        {
            var gm = GameManager.Instance;
            EnemyDto enemyDto;
            // Falls back to enemy Id 1 when no enemy was passed in the intent.
            if (gm.Intent != null && gm.Intent.ContainsKey("EXTRA_ENEMY_ID"))
            {
                int enemyId = (int)gm.Intent["EXTRA_ENEMY_ID"];
                enemyDto = EnemyManager.Instance.getEnemyDto(enemyId);
            }
            else
            {
                enemyDto = EnemyManager.Instance.getEnemyDto(1);
            }

            // Cap is MONEY_OF_BANKS times Banks; e.g. 1000 * 3 = 3000, and Money 2800 plus a 500
            // reward gives 3300, which exceeds it and asks for confirmation first.
            if (Const.INCREMENT_LIMIT.MONEY_OF_BANKS * saveManager.Banks < saveManager.Money + enemyDto.Money)
            {
                SingletonMonoBehaviour<DialogManager>.Instance.ShowYesNoDialog(null,
                    SmartLocalization.LanguageManager.Instance.GetTextValue("Dialog.ConfirmMoneyOver"), null, null, (v) =>
                    {
                        SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel("Battle");
                    });
            }
            else
            {
                SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel("Battle");
            }
        }
        else
        {
            SingletonMonoBehaviour<DialogManager>.Instance.ShowTextDialog(null,
                SmartLocalization.LanguageManager.Instance.GetTextValue("Dialog.AlertZeroHero"), null, null);
        }
    }
}
