/*
 * Drives the game through the shared Play harness to check tutorial progress, the daily share
 * reward, ad banner visibility, loading of an older save and level lookup from experience. Tests
 * issue text commands through Run, Logged and Go, read the screen as text through Show, and read
 * or set SaveManager fields directly between commands. Tutorial progress lives in the TUTORIAL
 * player preference, which the Step helper checks after closing each dialog. The ad test presets
 * it to 11, the last step the tutorial test reaches, so no tutorial dialog covers the screen.
 */
using System.IO;
using SmartLocalization;
using UnityEngine;
using Xunit;

/// <summary>The tutorial's steps, the daily share, the ad banners, and what loading rests on.</summary>
public class ProgressTests : Play
{
    /// <summary>The step's dialog is up; closing it records the step.</summary>
    void Step(string key, int step)
    {
        // The message must match the localized string for the key, so the check follows whichever
        // language LanguageManager has loaded.
        Assert.Contains("TextDialog[0].MessageText: " + LanguageManager.Instance.GetTextValue(key), Show());
        // The short wait lets the close take effect before the stored step and the screen are
        // read.
        Run("click TextDialog.CloseButton", "wait 0.1");
        // The step is recorded on closing and must equal exactly the number given, so a skipped or
        // repeated step fails here.
        Assert.Equal(step, PlayerPrefs.GetInt("TUTORIAL", 0));
        Assert.DoesNotContain("TextDialog", Show());
    }

    [Fact]
    public void The_tutorial_shows_each_step_once_in_order_as_its_condition_is_met()
    {
        SaveManager save = Town(0);
        // The opening dialog is closed first; Step then expects the next tutorial dialog, which
        // records step 1 when it closes.
        Run("click TextDialog.CloseButton");
        Step("Dialog.Tutorial1_2", 1);
        Run("set JobMenu.amountConboBox 1");
        Run("click JobMenu.IncrementPopulationButton");
        // With amount index 1, the first click takes the population to 7 and brings up no dialog.
        // The second click is what brings up step 2.
        Assert.Equal(7, save.Population);
        Assert.Null(Live<TextDialog>());
        Run("click JobMenu.IncrementPopulationButton");
        Step("Dialog.Tutorial2", 2);
        Go("Build");
        Step("Dialog.Tutorial3", 3);
        Go("Job");
        // Going back to the Job menu shows nothing, so a step's dialog does not come back once it
        // is closed.
        Assert.Null(Live<TextDialog>());

        // Large storage, food and population values are set so that the next population click
        // brings up step 4 at once, without playing up to it.
        save.House = 1000;
        save.FoodWareHouse = 1000;
        save.Food = 100000;
        save.Population = 999;
        Run("click JobMenu.IncrementPopulationButton");
        Step("Dialog.Tutorial4", 4);
        Go("Technology");
        Step("Dialog.Tutorial5", 5);
        // With 100 money the wood research can start, and starting it brings up step 6.
        save.Money = 100;
        Run("click TechnologyMenu.WoodButton");
        Step("Dialog.Tutorial6", 6);
        Go("Shop");
        Step("Dialog.Tutorial7", 7);
        Go("Job");
        // Raising the population to 4999 before the click brings up step 8.
        save.Population = 4999;
        Run("click JobMenu.IncrementPopulationButton");
        Step("Dialog.Tutorial8", 8);
        Go("Barracks");
        Step("Dialog.Tutorial9", 9);
        // Ten money is enough to unlock the first hero and add one, and doing so brings up step
        // 10.
        save.Money = 10;
        Run("click BarracksBattlerNode[0].LockedUnLockButton", "click BarracksBattlerNode[0].BattlerIncrementButton");
        Step("Dialog.Tutorial10", 10);
        Go("EnemySelect");
        Step("Dialog.Tutorial11", 11);
        Go("Barracks");
        // After step 11, going back to Barracks shows no further tutorial dialog.
        Assert.Null(Live<TextDialog>());
    }

    [Fact]
    public void Sharing_once_a_day_gives_a_gem()
    {
        SaveManager save = Town();
        Assert.True(Live<SocialController>().gameObject.activeSelf);
        // Logged returns the log text the commands produce; confirming the dialog is what carries
        // out the share.
        string log = Logged("call SocialController.Share", "click YesNoDialog.PositiveButton");
        Assert.Contains("SocialConnector: share", log);
        // The shared file's path is the text after ".html " up to the end of that line. The whole
        // log is passed as the failure message.
        Assert.True(File.Exists(log.Substring(log.IndexOf(".html ") + 6).Split('\n')[0].Trim()), log);
        Assert.Equal(1, save.Gem);
        // Once the share is done the share control hides, and the pause saves that state so the
        // restart below reads it back.
        Assert.False(Live<SocialController>().gameObject.activeSelf);
        Run("pause");

        Restart();
        Town();
        // After a restart the control stays hidden and the gem count is still 1, so the share is
        // not offered again and gives no second gem.
        Assert.False(Live<SocialController>().gameObject.activeSelf);
        Assert.Equal(1, SaveManager.Instance.Gem);
    }

    [Fact]
    public void Ad_banners_show_in_the_town_and_in_battle_when_the_server_enables_them()
    {
        // Step 11 marks the tutorial as done, so no tutorial dialog opens over the town.
        PlayerPrefs.SetInt("TUTORIAL", 11);
        Program.Boot("Title");
        Until("TitleController[0].StartButton: Start");
        string log = Logged("call TitleController.OnClickedStartButton", "wait 0.5");
        // Entering the town shows the app view at the bottom centre, and opening the Build menu
        // hides it.
        Assert.Contains("AppCCloud: match app view at CENTER BOTTOM", log);
        Assert.Contains("match app view hidden", Logged("click BottomMenu.BuildButton", "wait 0.5"));

        // Loading a battle shows the banner, and leaving the result screen through the back button
        // hides it again.
        Assert.Contains("AdstirPlugin: banner shown", Logged("load Battle", "wait 0.1"));
        Assert.Contains("AdstirPlugin: banner hidden", Logged("load BattleResult", "wait 0.5", "call BattlerExpMenu.OnClickedBackButton"));
    }

    [Fact]
    public void An_older_save_gains_the_heroes_and_enemies_it_lacks()
    {
        string data = Path.Combine(Application.persistentDataPath, "Data");
        Directory.CreateDirectory(data);
        // Both the file name and its contents are encrypted, as the loader reads them. The JSON
        // holds only battler 1 and enemy 1, so the loader must fill in everything else.
        File.WriteAllText(Path.Combine(data, Encryption.EncryptString("save.txt")), Encryption.EncryptString(
            "{\"battlers\":[{\"id\":1,\"exp\":105,\"count\":3,\"locked\":1,\"lv\":2}],\"enemyHps\":{\"1\":7},"
            + "\"enemyLockeds\":{\"1\":1},\"money\":5,\"population\":9,\"house\":1,\"round\":1,\"amountIndex\":3}"));
        SaveManager save = SaveManager.Instance;
        Assert.Equal(5, save.Money);
        Assert.Equal(3, save.AmountIndex);
        // The battler list grows to one entry per person known to PersonManager.
        Assert.Equal(PersonManager.Instance.getPersons().Count, save.GetBattlers().Count);
        BattlerDto first = save.GetBattlers()[0];
        Assert.Equal(0, first.Id);
        // Battler 0 is absent from the file and is added locked.
        Assert.True(first.Locked);
        BattlerDto loaded = save.GetBattlerDto(1);
        // The stored battler 1 comes back unlocked at level 2.
        Assert.False(loaded.Locked);
        Assert.Equal(2, loaded.Lv);
        Assert.Equal(6, save.Neet);
        // Enemy 1 keeps its stored HP of 7. Enemy 2 is absent from the file, so it starts at full
        // HP and locked.
        Assert.Equal(7, EnemyManager.Instance.getEnemyDto(1).Hp);
        Assert.False(EnemyManager.Instance.getEnemyDto(1).Locked);
        Assert.Equal(EnemyManager.Instance.getEnemyDto(2).MaxHp, EnemyManager.Instance.getEnemyDto(2).Hp);
        Assert.True(EnemyManager.Instance.getEnemyDto(2).Locked);
    }

    [Fact]
    public void Levels_follow_the_experience_table_and_the_series_past_level_99()
    {
        ExperienceManager table = ExperienceManager.Instance;
        // At 104 experience a hero is still level 1 and needs 1 more. At 105 it reaches level 2
        // with 0 carried over.
        ExperienceManager.LevelInfo start = table.GetLevelInfo(1, 104);
        Assert.Equal(1, start.lv);
        Assert.Equal(1, start.nextExp);
        Assert.Equal(2, table.GetLevelInfo(1, 105).lv);
        Assert.Equal(0, table.GetLevelInfo(1, 105).restExp);
        // The same boundary is checked at the top: 1000001 is level 99, one short of the next
        // level. At 1000002 the hero is level 100, and its next step of 1025821 comes from the
        // series beyond the table.
        ExperienceManager.LevelInfo last = table.GetLevelInfo(1, 1000001);
        Assert.Equal(99, last.lv);
        Assert.Equal(1, last.nextExp);
        ExperienceManager.LevelInfo past = table.GetLevelInfo(1, 1000002);
        Assert.Equal(100, past.lv);
        Assert.Equal(1025821, past.nextExp);
    }
}
