/*
 * Drives the game through Play's host commands to check recruiting, enemy unlocks, battles and
 * what they pay or cost, the review prompt, the last boss and the start of the next round. Each
 * test starts from Town, writes the case it needs straight into SaveManager or EnemyManager data,
 * then clicks or calls through the host and checks both the printed screen and the save. Battle is
 * the shared setup for fights, and Restart(null) at the end of several tests checks that the
 * results survive a relaunch on the same save.
 */
using System.Linq;
using SmartLocalization;
using UnityEngine;
using Xunit;

/// <summary>The barracks, the enemy list, battles, the result screen, the last boss and the next round.</summary>
public class BattleTests : Play
{
    /// <summary>The first hero with that many recruits, sent from the enemy list against the enemy.</summary>
    SaveManager Battle(long heroes, float attackRate, int enemy = 1, long hp = 0)
    {
        SaveManager save = Town();
        // Population is raised along with Count, so the recruits come out of the town's people and
        // not out of thin air.
        save.Population += heroes;
        BattlerDto hero = save.GetBattlers()[0];
        hero.Locked = false;
        hero.Count = heroes;
        EnemyDto dto = EnemyManager.Instance.getEnemyDto(enemy);
        dto.Locked = false;
        dto.AttackRate = attackRate;
        // An hp of 0 keeps the enemy's own Hp; the boss tests pass 10 so one attack wave can
        // finish it.
        if (hp > 0) dto.Hp = hp;
        // The enemy list only offers the enemy after the one last cleared. Raising ClearEnemyId to
        // enemy - 1 (4 for enemy 5) makes the asked enemy show up, and Max keeps any higher value
        // already saved.
        save.ClearEnemyId = System.Math.Max(save.ClearEnemyId, enemy - 1);
        Go("EnemySelect");
        Run("click EnemySelectNode.EnemyBattleButton", "wait 0.5");
        Assert.Equal("Battle", Application.loadedLevelName);
        // Live takes the last live MonsterController, so this checks that the battle loaded the
        // enemy that was asked for.
        Assert.Equal(enemy, Live<MonsterController>().enemyId);
        return save;
    }

    [Fact]
    public void Heroes_unlock_in_turn_for_fame_or_gems_and_are_recruited_for_money()
    {
        SaveManager save = Town();
        save.Population = 100;
        save.Money = 50;
        save.Repute = 40;
        save.Gem = 2;
        string screen = Go("Barracks");
        Assert.Contains("BarracksBattlerNode[0].LockedBattlerNameText: Villager", screen);
        Assert.DoesNotContain("BarracksBattlerNode[1]", screen);

        Run("click BarracksBattlerNode[0].LockedUnLockButton", "click BarracksBattlerNode[1].LockedUnLockButton");
        // The two unlocks cost 30 fame together, leaving 10 of the 40.
        Assert.Equal(10, save.Repute);
        Assert.Contains("BarracksBattlerNode[2].LockedBattlerNameText: Swordsman", Show());
        Run("click BarracksBattlerNode[2].LockedUnLockButton", "click YesNoDialog.PositiveButton");
        // The third hero is paid in gems after a confirm dialog, and both gems are spent.
        Assert.Equal(0, save.Gem);
        Assert.False(save.GetBattlers()[2].Locked);
        Assert.True(save.GetBattlers()[3].Locked);

        Run("set BarracksMenu.amountConboBox 2", "click BarracksBattlerNode[0].BattlerIncrementButton");
        // Combo box entry 2 recruits 50 at once: money goes from 50 to 0 and the 50 recruits leave
        // 50 of the 100 people idle.
        Assert.Equal(50, save.GetBattlers()[0].Count);
        Assert.Equal(0, save.Money);
        Assert.Equal(50, save.Neet);
        screen = Show();
        Assert.Contains("BarracksBattlerNode[0].BattlerValueText: 50", screen);
        Assert.Contains("BarracksMenu[0].NeetText: 50", screen);
        Assert.Contains("BarracksBattlerNode[0].BattlerIncrementButtonText: +0", screen);
    }

    [Fact]
    public void Enemies_unlock_with_fame_in_order_and_a_battle_needs_heroes()
    {
        SaveManager save = Town();
        string screen = Go("EnemySelect");
        Assert.Contains("EnemySelectNode[0].LockedEnemyNameText: Slime", screen);
        Assert.DoesNotContain("EnemySelectNode[1]", screen);
        Run("click EnemySelectNode[0].LockedUnLockButton", "click EnemySelectNode[0].EnemyBattleButton");
        // The first enemy unlocks at 0 fame, but with no recruits the battle button only shows the
        // zero-hero alert and the scene stays on the list.
        Assert.False(EnemyManager.Instance.getEnemyDto(1).Locked);
        Assert.Contains(LanguageManager.Instance.GetTextValue("Dialog.AlertZeroHero"), Show());
        Run("click TextDialog.CloseButton", "wait 0.5");
        Assert.Equal("EnemySelect", Application.loadedLevelName);
        Assert.Equal(1.0f, Live<EnemySelectNode>().EnemyHpBar.value);

        save.ClearEnemyId = 1;
        save.Repute = 19;
        // Enemy 2 costs 20 fame: at 19 it stays locked, and at 20 it unlocks and uses up all of
        // it.
        Run("load EnemySelect", "click EnemySelectNode[1].LockedUnLockButton");
        Assert.True(EnemyManager.Instance.getEnemyDto(2).Locked);
        save.Repute = 20;
        Run("click EnemySelectNode[1].LockedUnLockButton");
        Assert.False(EnemyManager.Instance.getEnemyDto(2).Locked);
        Assert.Equal(0, save.Repute);
    }

    [Fact]
    public void A_battle_won_pays_fame_and_money_and_its_losses_become_experience()
    {
        SaveManager save = Battle(20, 1f);
        save.GetBattlers()[0].Exp = 100;
        string screen = Until("ResultDialog[0].ReputeText: +10");
        Assert.Contains("ResultDialog[0].MoneyText: +10", screen);
        Assert.Equal(BattleController.Status.Clear, Live<BattleController>().status);
        Assert.False(GameObject.Find("ClearMessage").GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(10, save.Repute);
        Assert.Equal(10, save.Money);
        Assert.Equal(1, save.ClearEnemyId);
        BattlerDto hero = save.GetBattlers()[0];
        // 9 of the 20 recruits fall (count 11). Each fallen one adds 1 experience (100 to 109),
        // and Population drops by the same 9: the town's 5 plus the 20 added gives 25, and 25 less
        // 9 is 16.
        Assert.Equal(11, hero.Count);
        Assert.Equal(16, save.Population);
        Assert.Equal(109, hero.Exp);
        // A won fight leaves the enemy at its full 100 Hp. The lost fight below keeps it at 50.
        Assert.Equal(100, EnemyManager.Instance.getEnemyDto(1).Hp);

        // AttackBonus and the second hero are set before the result screen opens, so both show up
        // in the ATK figures it prints.
        save.AttackBonus = 50;
        save.GetBattlers()[1].Locked = false;
        Run("click ResultDialog.CloseButton", "wait 0.5");
        Assert.Equal("BattleResult", Application.loadedLevelName);
        screen = Until("BattlerExpMenu[0].BackButtonText: Back");
        Assert.Contains("BattlerExpNode[0].BattlerStatusText: Lv2(+1) ATK 30", screen);
        Assert.Contains("BattlerExpNode[1].BattlerStatusText: Lv1(+0) ATK 27", screen);
        Run("call BattlerExpMenu.OnClickedBackButton", "wait 0.5");
        Assert.Equal("EnemySelect", Application.loadedLevelName);
        // Once enemy 1 is cleared, the list offers the next enemy.
        Assert.Contains("EnemySelectNode[1].LockedEnemyNameText: Rat", Show());

        Restart(null);
        Assert.Equal(11, SaveManager.Instance.GetBattlers()[0].Count);
        Assert.Equal(2, SaveManager.Instance.GetBattlers()[0].Lv);
    }

    [Fact]
    public void A_battle_lost_keeps_the_enemys_wounds_and_the_retry_needs_heroes()
    {
        SaveManager save = Battle(5, 1f);
        Until("ResultDialog[0].ReputeText: +0");
        Assert.Equal(BattleController.Status.Failed, Live<BattleController>().status);
        Assert.Equal(0, save.Repute);
        // With 5 recruits against attack rate 1, all are lost. Population falls from 10 back to 5,
        // and ClearEnemyId stays 0, so nothing counts as cleared.
        Assert.Equal(0, save.GetBattlers()[0].Count);
        Assert.Equal(5, save.Population);
        Assert.Equal(0, save.ClearEnemyId);

        Run("click ResultDialog.CloseButton", "wait 0.5", "call BattlerExpMenu.OnClickedRetryButton");
        Assert.Contains(LanguageManager.Instance.GetTextValue("Dialog.AlertZeroHero"), Show());
        Restart(null);
        Assert.Equal(0, SaveManager.Instance.ClearEnemyId);
        // The wounds the enemy took in the lost fight stay after a relaunch.
        Assert.Equal(50, EnemyManager.Instance.getEnemyDto(1).Hp);
    }

    [Fact]
    public void Escape_ends_the_battle_as_lost_with_no_reward_and_a_retry_past_the_money_cap_asks_first()
    {
        // An attack rate of 0 keeps the enemy from killing anyone, so escaping is the only way
        // this fight ends.
        SaveManager save = Battle(20, 0f);
        Run("call BattleController.OnClickedEscapeButton");
        Until("ResultDialog[0].ReputeText: +0");
        Assert.Equal(BattleController.Status.Failed, Live<BattleController>().status);
        Run("wait 3");
        Assert.Null(Live<BattlerController>());
        // After escaping, no battler is left alive on the field, yet all 20 recruits are still in
        // the save and no fame is paid.
        Assert.Equal(20, save.GetBattlers()[0].Count);
        Assert.Equal(0, save.Repute);

        save.Money = 95;
        // At 95 money the retry first asks whether to go past the money cap; the positive answer
        // still starts the battle.
        Run("click ResultDialog.CloseButton", "wait 0.5", "call BattlerExpMenu.OnClickedRetryButton", "wait 0.5");
        Assert.Contains(LanguageManager.Instance.GetTextValue("Dialog.ConfirmMoneyOver"), Show());
        Run("click YesNoDialog.PositiveButton", "wait 0.5");
        Assert.Equal("Battle", Application.loadedLevelName);
    }

    [Fact]
    public void The_first_win_after_enemy_4_asks_for_a_review_once_for_five_gems()
    {
        SaveManager save = Battle(20, 0f, 5, 10);
        Until("ResultDialog[0].ReputeText");
        // Logged captures standard error while the dialog is answered, where the store handler
        // writes its log.
        string log = Logged("click ResultDialog.CloseButton", "click YesNoDialog.PositiveButton");
        Assert.Contains("AppstoreHandler", log);
        Assert.Equal(5, save.Gem);
        // The default of 1 would come back if the key were missing, so 0 shows that the prompt was
        // recorded and will not come again.
        Assert.Equal(0, PlayerPrefs.GetInt("FIRST_REVIEW", 1));
        Run("click TextDialog.CloseButton", "wait 0.5");
        Assert.Equal("BattleResult", Application.loadedLevelName);
    }

    [Fact]
    public void The_last_boss_gives_the_all_clear_and_a_bonus_for_the_next_round()
    {
        SaveManager save = Battle(20, 0f, 39, 10);
        // Gems and FoodTechnology are set here to check that the new round keeps them.
        save.Gem = 3;
        save.FoodTechnology = 2;
        Until("ResultDialog[0].ReputeText");
        long repute = save.Repute;
        Run("click ResultDialog.CloseButton");
        Assert.Contains(LanguageManager.Instance.GetTextValue("Dialog.AllClear"), Show());
        Run("click TextDialog.CloseButton", "wait 0.5");
        Assert.Equal("BattleResult", Application.loadedLevelName);
        Assert.Equal(39, save.ClearEnemyId);

        // The clear button in settings, followed by the attack choice in the bonus dialog, starts
        // round 2.
        Run("load Job", "click BottomMenu.SettingButton", "click SettingDialog.ClearButton", "wait 0.1", "click BonusDialog.AttackButton", "wait 0.5");
        Assert.Equal("Job", Application.loadedLevelName);
        Assert.Equal(2, save.Round);
        Assert.Equal(10, save.AttackBonus);
        Assert.Equal(3, save.Gem);
        Assert.Equal(2, save.FoodTechnology);
        // Round 2 keeps fame, gems and technology and adds an attack bonus of 10. Population goes
        // back to 5, progress to -1, and the first hero goes back to locked with no recruits.
        Assert.Equal(repute, save.Repute);
        Assert.Equal(5, save.Population);
        Assert.Equal(-1, save.ClearEnemyId);
        Assert.True(save.GetBattlers()[0].Locked);
        Assert.Equal(0, save.GetBattlers()[0].Count);

        save.ClearEnemyId = 39;
        Go("EnemySelect");
        // With ClearEnemyId 39, the list holds 40 nodes.
        Assert.Equal(40, Player.LiveComponents.OfType<EnemySelectNode>().Count());
        Restart(null);
        Assert.Equal(2, SaveManager.Instance.Round);
    }

    [Fact]
    public void The_stage_list_shows_the_cleared_enemies_and_the_next_and_starts_a_battle()
    {
        SaveManager save = Town();
        save.ClearEnemyId = 2;
        save.GetBattlers()[0].Locked = false;
        save.GetBattlers()[0].Count = 5;
        Run("load StageSelect", "wait 0.5");
        string screen = Show();
        // The list runs newest first: with two enemies cleared, node 0 is enemy 3 (Bat), node 2 is
        // enemy 1 (Slime), and there is no node past the next enemy.
        Assert.Contains("StageListNode[0].StageName: Bat", screen);
        Assert.Contains("StageListNode[2].StageName: Slime", screen);
        Assert.DoesNotContain("StageListNode[3]", screen);
        Run("click StageListNode[1]", "wait 0.5");
        Assert.Equal("Battle", Application.loadedLevelName);
        // Node 1 is therefore enemy 2, and tapping it starts that battle.
        Assert.Equal(2, Live<MonsterController>().enemyId);
    }
}
