/*
 * Checks the title scene through the Play harness: loading with the server check, the error path
 * and its retry, choosing the language from the system culture and then from settings, and the
 * settings dialog's volumes and links. Tests boot or restart the game, then wait with Until for a
 * given line of screen text before acting. State that must last across a restart, such as the
 * language and the volumes, is checked by restarting and reading it back.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Title loading, the version check, the language and the settings dialog.</summary>
public class TitleTests : Play
{
    [Fact]
    public void Title_loads_checks_the_version_and_opens_the_town()
    {
        Program.Boot("Title");
        // The start button appears only once loading and the server check are finished, which is
        // why Until waits for it.
        Assert.DoesNotContain("StartButton", Show());
        Until("TitleController[0].StartButton: Start");
        Assert.True(GameManager.IsConnectedServer);
        Assert.True(GameManager.IsEnabledAds);

        Run("call TitleController.OnClickedStartButton", "wait 0.5");
        string screen = Show();
        // Starting opens the town with a population of 5 and the how-to-play dialog.
        Assert.Contains("JobMenu[0].PopulationText: 5", screen);
        Assert.Contains("TextDialog[0].TitleText: How to play", screen);
        Assert.True(SceneManager.Instance.isEnableChangeLevel());
    }

    [Fact]
    public void Without_the_server_the_title_shows_the_error_and_its_button_retries()
    {
        // The server is off only inside the try. The finally turns it back on even if an assertion
        // fails, so later tests do not run offline.
        Server(false);
        try
        {
            Program.Boot("Title");
            Until("TextDialog[0].MessageText: Could not connect to the server");
            Assert.False(GameManager.IsConnectedServer);
            Assert.DoesNotContain("StartButton", Show());

            // With the server back, closing the error dialog retries the connection, and the title
            // reaches its start button.
            Server(true);
            Run("click TextDialog.CloseButton");
            string screen = Until("TitleController[0].StartButton: Start");
            Assert.DoesNotContain("TextDialog", screen);
            Assert.True(GameManager.IsConnectedServer);
        }
        finally { Server(true); }
    }

    [Fact]
    public void The_language_comes_from_the_system_then_from_the_settings_and_is_kept()
    {
        CultureInfo before = CultureInfo.CurrentUICulture;
        // The culture is restored as soon as the Japanese title appears. The English title after
        // the restart therefore comes from the saved setting and not from the system.
        CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
        try
        {
            Program.Boot("Title");
            Until("TitleController[0].StartButton: スタート");
        }
        finally { CultureInfo.CurrentUICulture = before; }

        Run("call TitleController.OnClickedSettingButton", "set SettingDialog.EnglishToggle true");
        Assert.Contains("TitleController[0].StartButton: Start", Show());
        Assert.Contains("TitleController[0].SettingButton: Settings", Show());

        Restart();
        Until("TitleController[0].StartButton: Start");
    }

    [Fact]
    public void Settings_keep_the_volumes_and_open_review_share_and_help()
    {
        Town();
        // Moving the sliders updates AudioManager straight away, and closing the dialog removes it
        // from the screen.
        Run("click BottomMenu.SettingButton", "set SettingDialog.SEVolumeSlider 0.3", "set SettingDialog.BGMVolumeSlider 0.6");
        Assert.Equal(0.3f, Live<AudioManager>().SEVolume);
        Assert.DoesNotContain("SettingDialog[0].ClearButton", Show());
        Run("click SettingDialog.CloseButton", "wait 0.1");
        Assert.DoesNotContain("SettingDialog", Show());

        Restart();
        Town();
        // After a restart the reopened dialog shows both saved volumes.
        Run("click BottomMenu.SettingButton", "wait 0.1");
        SettingDialog dialog = Live<SettingDialog>();
        Assert.Equal(0.3f, dialog.SEVolumeSlider.value);
        Assert.Equal(0.6f, dialog.BGMVolumeSlider.value);

        // Console output is captured only around the Help click, where OpenURL is logged, and the
        // finally restores it.
        TextWriter screen = System.Console.Out;
        var opened = new StringWriter();
        System.Console.SetOut(opened);
        try { Run("click SettingDialog.HelpButton", "wait 0.1"); }
        finally { System.Console.SetOut(screen); }
        Assert.Contains("OpenURL: https://", opened.ToString());
        // Each link button closes the settings dialog, so the button is clicked again before each
        // one.
        Assert.Null(Live<SettingDialog>());
        Run("click BottomMenu.SettingButton", "click SettingDialog.ReviewButton", "wait 0.1",
            "click BottomMenu.SettingButton", "click SettingDialog.ShareButton", "wait 0.1");
        Assert.Null(Live<SettingDialog>());
    }
}
