/*
 * Wires the bottom navigation bar in Awake. Six buttons each compare the current scene name with
 * their target and only play the click sound and switch scenes when they differ, so pressing the
 * current screen's button does nothing. The settings button opens a dialog over whatever scene is
 * loaded. EnemySelectButton is public because BarracksMenu enables it after a tutorial step.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomMenu : MonoBehaviour {

    public Button JobButton;
    public Button BuildButton;
    public Button TechnologyButton;
    public Button BarracksButton;
    /// <summary>
    /// BarracksMenu sets this button's interactable to true when tutorial step 10 is closed.
    /// </summary>
    public Button EnemySelectButton;
    public Button ShopButton;
    public Button SettingButton;

    public void Awake()
    {
        JobButton.onClick.AddListener(() =>
        {
            // loadedLevelName is the current scene's name, so a repeat press is ignored without a
            // sound.
            if (Application.loadedLevelName != "Job")
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");
                SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel("Job");
            }
        });
        BuildButton.onClick.AddListener(() =>
        {
            if (Application.loadedLevelName != "Build")
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");
                SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel("Build");
            }
        });
        TechnologyButton.onClick.AddListener(() =>
        {
            if (Application.loadedLevelName != "Technology")
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");
                SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel("Technology");
            }
        });
        BarracksButton.onClick.AddListener(() =>
        {
            if (Application.loadedLevelName != "Barracks")
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");
                SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel("Barracks");
            }
        });
        EnemySelectButton.onClick.AddListener(() =>
        {
            if (Application.loadedLevelName != "EnemySelect")
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");
                SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel("EnemySelect");
            }
        });
        ShopButton.onClick.AddListener(() =>
        {
            if (Application.loadedLevelName != "Shop")
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");
                SingletonMonoBehaviour<SceneManager>.Instance.GoToLevel("Shop");
            }
        });
        // No scene check is needed here because this opens a dialog instead of changing scenes.
        SettingButton.onClick.AddListener(() =>
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("se_click");
            SingletonMonoBehaviour<DialogManager>.Instance.ShowSettingDialog();
        });
    }
   
}
