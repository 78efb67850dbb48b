/*
 * Exercises town play through the Play harness: population and jobs, production while playing and
 * while away, saving on pause and on a timer, building costs, research timing with a gem to finish
 * it, and shop trades. Most tests mix UI commands with direct writes to SaveManager fields to
 * reach a state quickly, then check both the fields and the screen text. Away creates elapsed time
 * without waiting by moving SaveManager's private pauseTime back, so the next update counts that
 * span as time spent away.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Population and workers, idle production and saves, buildings, research and the shop.</summary>
public class TownTests : Play
{
    static void Away(SaveManager save, TimeSpan span)
    {
        // The field is looked up by name through reflection. If it is renamed, GetField returns
        // null and the SetValue call throws.
        FieldInfo pauseTime = typeof(SaveManager).GetField("pauseTime", BindingFlags.NonPublic | BindingFlags.Instance);
        pauseTime.SetValue(save, DateTime.Now - span);
    }

    [Fact]
    public void Population_grows_for_food_and_villagers_take_and_leave_jobs()
    {
        SaveManager save = Town();
        // One click adds one villager, taking the population from 5 to 6, and uses food, leaving
        // 80.
        Run("click JobMenu.IncrementPopulationButton");
        Assert.Equal(6, save.Population);
        Assert.Equal(80, save.Food);

        Run("set JobMenu.amountConboBox 1");
        // Amount index 1 makes each step 3, as the button text shows.
        Assert.Contains("JobMenu[0].IncrementPopulationButtonText: +3", Show());
        Run("click JobMenu.IncrementPopulationButton", "click JobMenu.IncrementFarmerButton", "click JobMenu.IncrementMinerButton");
        Assert.Equal(9, save.Population);
        Assert.Equal(9, save.Farmer);
        // After the farmer click all nine villagers are farmers. No idle villager is left, so the
        // miner click changes nothing.
        Assert.Equal(0, save.Miner);
        Assert.Equal(0, save.Neet);
        // Amount index 0 sets the step back to 1, so one farmer becomes idle, leaving 8 farmers
        // and 1 idle villager.
        Run("set JobMenu.amountConboBox 0", "click JobMenu.DecrementFarmerButton");
        string screen = Show();
        Assert.Contains("JobMenu[0].FarmerText: 8", screen);
        Assert.Contains("JobMenu[0].NeetText: 1", screen);
        Assert.Contains("JobMenu[0].PopulationLimitText: 10", screen);

        // The pause saves amount index 2, and the town shows it again after the restart.
        Run("set JobMenu.amountConboBox 2", "pause");
        Restart();
        Assert.Equal(2, Town().AmountIndex);
    }

    [Fact]
    public void Workers_produce_while_playing_and_away_and_the_town_is_saved_on_pause_and_every_minute()
    {
        SaveManager save = Town();
        // Storage of 1000 leaves room for production. Ten seconds away plus the one-second wait
        // bring food to 130, and the screen shows a rate of 3/s with three farmers.
        save.FoodWareHouse = 1000;
        save.Farmer = 3;
        save.Population = 10;
        Away(save, TimeSpan.FromSeconds(10));
        Run("wait 1");
        Assert.Equal(130, save.Food);
        Assert.Contains("TopMenu[0].FoodText: 130", Show());
        Assert.Contains("TopMenu[0].FoodIncrementText: 3/s", Show());

        save.Farmer = 1;
        save.Logger = 7;
        // The pause saves the logger count of 7, and the reload reads it back.
        Run("pause");
        Restart(null);
        save = SaveManager.Instance;
        Assert.Equal(7, save.Logger);
        // The two updates run the away handling. Three days away raise food by 86400, the number
        // of seconds in one day, and bring wood and money to 100.
        Away(save, TimeSpan.FromDays(3));
        save.Update();
        save.Update();
        Assert.Equal(130 + 86400, save.Food);
        Assert.Equal(100, save.Wood);
        Assert.Equal(100, save.Money);

        save = Town();
        save.Stone = 42;
        // There is no pause here. Waiting past a minute is what writes the stone count, so the
        // reload finds 42.
        Run("wait 65");
        Restart(null);
        Assert.Equal(42, SaveManager.Instance.Stone);
    }

    [Fact]
    public void Money_comes_from_workers_with_bonus_and_research_and_stops_at_the_banks_cap()
    {
        SaveManager save = Town();
        save.Banks = 100;
        save.Farmer = 100;
        save.MoneyBonus = 10;
        save.MoneyTechnology = 10;
        // Fifty-one seconds away with these workers, bonus and research give 61 money.
        Away(save, TimeSpan.FromSeconds(51));
        save.Update();
        Assert.Equal(61, save.Money);
        // With 100 banks the setter clamps 20000 down to 10000.
        save.Money = 20000;
        Assert.Equal(10000, save.Money);
    }

    [Fact]
    public void Buildings_cost_wood_and_banks_wood_and_stone()
    {
        SaveManager save = Town();
        Go("Build");
        // A house costs 50 wood here, and the house count goes from 1 to 2.
        Run("click BuildMenu.IncrementHouseButton");
        Assert.Equal(2, save.House);
        Assert.Equal(50, save.Wood);
        // The barracks button raises Banks, and the food warehouse goes from 0 to 1.
        Run("click BuildMenu.IncrementBarracksButton", "click BuildMenu.IncrementFoodWareHouseButton");
        Assert.Equal(1, save.Banks);
        Assert.Equal(1, save.FoodWareHouse);

        // The warehouses are raised so the stored wood and stone fit. Amount index 2 then builds
        // two more banks, going from 1 to 3, and uses exactly the 20000 wood and 40000 stone.
        save.WoodWareHouse = save.StoneWareHouse = 1000;
        save.Wood = 20000;
        save.Stone = 40000;
        Run("set BuildMenu.amountConboBox 2", "click BuildMenu.IncrementBarracksButton");
        Assert.Equal(3, save.Banks);
        Assert.Equal(0, save.Wood);
        Assert.Equal(0, save.Stone);
        Assert.Contains("BuildMenu[0].BarracksText: 3", Show());
    }

    [Fact]
    public void Research_takes_money_and_hours_and_a_gem_finishes_it()
    {
        SaveManager save = Town();
        save.Money = 100;
        Go("Technology");
        // Only the food research starts: money ends at 0 and attack stays at level 0. The timer
        // shows one hour less a second.
        Run("click TechnologyMenu.AttackButton", "click TechnologyMenu.FoodButton");
        Assert.Equal(0, save.Money);
        Assert.Equal(0, save.AttackTechnology);
        Assert.Contains("TechnologyMenu[0].FoodButtonText: 00:59:59", Show());
        // A second click with no gem opens no dialog.
        Run("click TechnologyMenu.FoodButton");
        Assert.Null(Live<YesNoDialog>());

        save.Gem = 1;
        Run("click TechnologyMenu.FoodButton", "click YesNoDialog.PositiveButton");
        // After the gem is paid, one second of away time and a wait let the update finish the
        // research.
        Away(save, TimeSpan.FromSeconds(1));
        Run("wait 1");
        Assert.Equal(0, save.Gem);
        Assert.Equal(1, save.FoodTechnology);
        string screen = Show();
        Assert.Contains("TechnologyMenu[0].FoodButtonText: LvUp", screen);
        Assert.Contains("TechnologyMenu[0].FoodValueText: Lv1", screen);
        Assert.Contains("TechnologyMenu[0].FoodMaterialText: -100", screen);
    }

    [Fact]
    public void The_shop_sells_goods_for_money_money_for_gems_and_a_gem_for_an_ad_but_no_gem_unpaid()
    {
        SaveManager save = Town();
        save.FoodWareHouse = 2000;
        save.Money = 100;
        save.Gem = 2;
        string screen = Go("Shop");
        Assert.Contains("ShopMenu[0].FoodBuyButtonText: +1", screen);
        // Buying food and wood spends all 100 money, bringing food to 100100 and wood to 100.
        Run("click ShopMenu.FoodBuyButton", "click ShopMenu.WoodBuyButton");
        Assert.Equal(100100, save.Food);
        Assert.Equal(100, save.Wood);
        Assert.Equal(0, save.Money);

        // Declining keeps both gems; accepting trades one gem for 100 money.
        Run("click ShopMenu.MoneyBuyButton", "click YesNoDialog.NegativeButton");
        Assert.Equal(2, save.Gem);
        Run("click ShopMenu.MoneyBuyButton", "click YesNoDialog.PositiveButton");
        Assert.Equal(1, save.Gem);
        Assert.Equal(100, save.Money);

        // Opening the gem purchase and resuming without paying adds no gem. The ad play button
        // adds one, and that gem survives a reload.
        Run("click ShopMenu.GemBuyButton", "resume");
        Assert.Equal(1, save.Gem);
        Run("click ShopMenu.PlayButton");
        Assert.Equal(2, save.Gem);
        Restart(null);
        Assert.Equal(2, SaveManager.Instance.Gem);
    }

    [Fact]
    public void The_save_file_is_encrypted_name_and_all_and_loads_the_same_town()
    {
        SaveManager save = Town();
        save.Repute = 1234;
        save.FoodTechnologyLvUpDate = new DateTime(2030, 1, 2, 3, 4, 5);
        save.GetBattlers()[0].Locked = false;
        save.GetBattlers()[0].Exp = 500;
        save.GetBattlers()[0].Count = 7;
        EnemyManager.Instance.getEnemyDto(1).Hp = 33;
        EnemyManager.Instance.getEnemyDto(1).Locked = false;
        save.Save();

        // The Data folder holds a single file. Its name is the encrypted form of save.txt, and its
        // text does not show the JSON key battlers.
        string file = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Data")).Single();
        Assert.NotEqual("save.txt", Path.GetFileName(file));
        Assert.DoesNotContain("battlers", File.ReadAllText(file));
        Assert.Equal(Encryption.EncryptString("save.txt"), Path.GetFileName(file));

        // The reload restores every value set above. The hero's level matches what the experience
        // table gives for 500 experience, and battler 1 and enemy 2, which were left alone, stay
        // locked.
        Restart(null);
        save = SaveManager.Instance;
        Assert.Equal(1234, save.Repute);
        Assert.Equal(new DateTime(2030, 1, 2, 3, 4, 5), save.FoodTechnologyLvUpDate);
        BattlerDto hero = save.GetBattlers()[0];
        Assert.False(hero.Locked);
        Assert.Equal(500, hero.Exp);
        Assert.Equal(7, hero.Count);
        Assert.True(save.GetBattlers()[1].Locked);
        Assert.Equal(ExperienceManager.Instance.GetLevelInfo(1, 500).lv, hero.Lv);
        Assert.Equal(33, EnemyManager.Instance.getEnemyDto(1).Hp);
        Assert.False(EnemyManager.Instance.getEnemyDto(1).Locked);
        Assert.True(EnemyManager.Instance.getEnemyDto(2).Locked);
    }
}
