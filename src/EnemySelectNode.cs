/*
 * Shows one enemy in the selection list, either as a locked card with its unlock cost or as an
 * open card with an HP bar and drops. SetParams must run first, because UpdateInformations reads
 * the enemyDto it stores.
 */
using UnityEngine;
using UnityEngine.UI;
using Kender.uGUI;
using System;

public class EnemySelectNode : MonoBehaviour
{
    public RectTransform LockedViews;
    public Text LockedEnemyNameText;
    public Image LockedEnemyImage;
    public Text LockedUnLockMaterialText;
    public Button LockedUnLockButton;

    public Text EnemyNameText;
    public Image EnemyImage;
    public Slider EnemyHpBar;
    public Text EnemyDropReputeText;
    public Text EnemyDropMoneyText;
    public Button EnemyBattleButton;

    EnemyDto enemyDto;

    SaveManager saveManager;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetParams(EnemyDto dto, Action<EnemyDto> onClickEnemy)
    {
        saveManager = SaveManager.Instance;

        enemyDto = dto;

        LockedEnemyImage.sprite = SpriteManager.Instance.GetMonster(enemyDto.Id);
        EnemyImage.sprite = SpriteManager.Instance.GetMonster(enemyDto.Id);

        UpdateInformations();

        // Both buttons hand the same dto to the menu's callback, which chooses between unlock and
        // battle from Locked. Each SetParams call adds another pair of listeners.
        EnemyBattleButton.onClick.AddListener(() =>
        {
            onClickEnemy(enemyDto);
        });

        LockedUnLockButton.onClick.AddListener(() =>
        {
            onClickEnemy(enemyDto);
        });
    }

    public void UpdateInformations()
    {
        if (enemyDto.Locked)
        {
            LockedViews.gameObject.SetActive(true);

            LockedEnemyNameText.text = enemyDto.Name;
            LockedUnLockMaterialText.text = Util.toString(enemyDto.Material);
        }
        else
        {
            LockedViews.gameObject.SetActive(false);

            EnemyNameText.text = enemyDto.Name;
            // The cast makes the division floating point, so Hp 30 of MaxHp 120 fills a quarter of
            // the bar instead of giving a truncated whole-number quotient.
            EnemyHpBar.value = (float)enemyDto.Hp / enemyDto.MaxHp;
            EnemyDropReputeText.text = Util.toString(enemyDto.Repute);
            EnemyDropMoneyText.text = Util.toString(enemyDto.Money);
        }
    }
}
