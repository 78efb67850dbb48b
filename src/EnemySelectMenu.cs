/*
 * Lists the enemies the player can pick, one EnemySelectNode per enemy up to the first not yet
 * cleared, and handles their clicks. A locked enemy is unlocked by spending Repute; an unlocked
 * one starts a battle if any battlers exist. A once-per-second coroutine advances the SaveManager,
 * redraws every node and the top menu, and saves periodically.
 */
using UnityEngine;
using UnityEngine.UI;
using Kender.uGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;

public class EnemySelectMenu : MonoBehaviour
{
    public TopMenu TopMenu;

    public EnemySelectNode EnemySelectNodePrefab;
    public RectTransform Content;

    public JobController jobController;

    List<EnemySelectNode> enemySelectNodes;

    SaveManager saveManager;

    LanguageManager languageManager;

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

    void UpdateInformations()
    {
        foreach (var node in enemySelectNodes)
            node.UpdateInformations();

        TopMenu.UpdateInformations();
    }

    void OnDestroy()
    {
        StopCoroutine("UpdateInformation");
    }

    public void OnClickEnemy(EnemyDto dto)
    {
        AudioManager.Instance.PlaySE("se_click");

        // Unlocking needs Repute to cover the cost: Repute 500 with Material 300 leaves 200, while
        // Repute 200 makes the click do nothing beyond the sound.
        if (dto.Locked)
        {
            if (saveManager.Repute >= dto.Material)
            {
                saveManager.Repute -= dto.Material;
                dto.Locked = false;
                UpdateInformations();
            }
        }
        else
        {
            // Adds up Count over all battlers. When any exist, the enemy id goes into
            // GameManager.Intent under EXTRA_ENEMY_ID before the menu switches to Battle;
            // otherwise an alert opens.
            long sum = SaveManager.Instance.GetBattlers().Sum(v => v.Count);
            if (sum != 0)
            {
                GameManager.Instance.Intent["EXTRA_ENEMY_ID"] = dto.Id;
                jobController.OnMenuSelected("Battle");
            }
            else
            {
                DialogManager.Instance.ShowTextDialog(
                    null, 
                    SmartLocalization.LanguageManager.Instance.GetTextValue("Dialog.AlertZeroHero"),
                    null,
                    null
                );
            }
        }
    }

    // Use this for initialization
    void Start ()
    {
        saveManager = SaveManager.Instance;

        languageManager = LanguageManager.Instance;

        enemySelectNodes = new List<EnemySelectNode>();

        var enemyDtos = new List<EnemyDto>(EnemyManager.Instance.getEnemys());
        foreach (var enemyDto in enemyDtos)
        {
            EnemySelectNode enemySelectNode = Instantiate(EnemySelectNodePrefab);
            enemySelectNode.SetParams(enemyDto, OnClickEnemy);
            enemySelectNode.transform.SetParent(Content, false);

            enemySelectNodes.Add(enemySelectNode);

            // The break comes after the node is added, so the list ends with the first enemy whose
            // Id exceeds ClearEnemyId. With ids 1 to 5 in that order and ClearEnemyId 3, nodes are
            // made for 1 to 4. The last boss also ends the list while Round is below 2.
            if (enemyDto.Id > saveManager.ClearEnemyId || (enemyDto.Id == Const.LAST_BOSS_ID && saveManager.Round < 2)) break;
        }

        if (PlayerPrefs.GetInt("TUTORIAL", 0) < 11) {
            DialogManager.Instance.ShowTextDialog(
                languageManager.GetTextValue("Dialog.Description"),
                languageManager.GetTextValue("Dialog.Tutorial11"),
                null,
                (v) => {
                        PlayerPrefs.SetInt("TUTORIAL", 11);
                }
            );
        }

        // Started last because the first pass runs immediately and walks enemySelectNodes, which
        // must already be filled.
        StartCoroutine("UpdateInformation");
    }
}
