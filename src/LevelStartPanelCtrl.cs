/*
 * Runs the level-start popup: it shows the current level number, its earned stars, a reward tip
 * and a rewarded-ad shield offer, then leads into the game, the power shop or the main scene.
 * OnEnable rebuilds the whole view each time the panel opens and plays a 0.3 s scale-in. The
 * scale-in ends in OpenLevelStarCallBack, which unlocks the exit button. Exit, start and the ad
 * reward all go through shared singletons (BaseConfigs, LoadSaveXML, ReadXml) to read level data,
 * write saves and pick the next scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelStartPanelCtrl : UIManage
{
    private GameObject levelStartView;
    private Text levelStart_t_title;
    private GameObject levelStart_bg_star;
    private Text levelStart_t_tips;
    private Button btn_adsHuDun;
    private Button btn_exit;
    private Button levelStart_btn_startGame;

    private bool isCanExitLevelStar;

    /// <summary>
    /// Children are found by fixed names under BG, so renaming one in the prefab makes Find return
    /// null and the following GetComponent or AddListener throws.
    /// </summary>
    void Awake()
    {
        levelStartView = transform.Find("BG").gameObject;
        levelStart_t_title = levelStartView.transform.Find("Text_title").GetComponent<Text>();
        levelStart_bg_star = levelStartView.transform.Find("BG_start").gameObject;
        levelStart_t_tips = levelStartView.transform.Find("Text_tips").GetComponent<Text>();
        btn_adsHuDun = levelStartView.transform.Find("Btn_adsHuDun").GetComponent<Button>();
        btn_exit = levelStartView.transform.Find("Btn_exit").GetComponent<Button>();
        levelStart_btn_startGame = levelStartView.transform.Find("Btn_startGame").GetComponent<Button>();
        btn_adsHuDun.onClick.AddListener(Btn_adsHuDunClick);
        btn_exit.onClick.AddListener(Btn_exitClick);
        levelStart_btn_startGame.onClick.AddListener(Btn_startGameClick);
    }

    void OnEnable()
    {
        // The scale-in calls OpenLevelStarCallBack on this object when it ends, and exit clicks
        // are ignored until then.
        UIScaleToAnimation(levelStartView, new Vector3(0.01f, 0.01f, 0.01f), new Vector3(1f, 1f, 1f), 0.3f, "OpenLevelStarCallBack", this.gameObject);

        // Levels in the last three entries of the map data wrap back to level 1; with 53 entries,
        // level 51 or higher becomes 1 before anything below reads currentLevel.
        if (Singleton<BaseConfigs>.GetInstance().currentLevel > Singleton<ReadXml>.GetInstance().m_LevelMapDataInfo.Count - 3)
        {
            Singleton<BaseConfigs>.GetInstance().currentLevel = 1;
        }

        levelStart_t_title.text = "Level - " + Singleton<BaseConfigs>.GetInstance().currentLevel;
        // All three star slots are cleared first because the panel is reused, and then the first
        // starNum slots are lit, so a level with 2 stars lights slots 0 and 1.
        for (int i = 0; i < 3; i++)
        {
            levelStart_bg_star.transform.GetChild(i).Find("star_up").gameObject.SetActive(false);
        }
        for (int i = 0; i < Singleton<LoadSaveXML>.GetInstance().GetLevelStarData(Singleton<BaseConfigs>.GetInstance().currentLevel).starNum; i++)
        {
            levelStart_bg_star.transform.GetChild(i).Find("star_up").gameObject.SetActive(true);
        }

        // Until the level's reward is collected, even levels advertise a shield and odd levels
        // gold coins; level 4 shows the shield text and level 5 the coin text.
        if (Singleton<LoadSaveXML>.GetInstance().GetLevelStarData(Singleton<BaseConfigs>.GetInstance().currentLevel).isGetReward == 0)
        {
            if (Singleton<BaseConfigs>.GetInstance().currentLevel % 2 == 0)
            {
                levelStart_t_tips.text = "Collect all gears at the checkpoint to get free Shield";
            }
            else
            {
                levelStart_t_tips.text = "Collect all gears at the checkpoint to get free gold coins";
            }
        }
        else
        {
            levelStart_t_tips.text = "Completed";
        }

        // The ad-shield button is greyed out and disabled when the player already holds the shop's
        // maximum shield count or has no ad-shield uses left.
        if (Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_SHIELD).number >= Singleton<ReadXml>.GetInstance().m_powerUpsShop[BaseConfigs.PROP_SHIELD].max_number || Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsShieldTimes <= 0)
        {
            btn_adsHuDun.GetComponent<Image>().sprite = Singleton<BaseConfigs>.GetInstance().ResLoadSprite("Image/UI/btn_all_hui_medium");
            btn_adsHuDun.interactable = false;
        }
        else
        {
            btn_adsHuDun.GetComponent<Image>().sprite = Singleton<BaseConfigs>.GetInstance().ResLoadSprite("Image/UI/btn_all_blue_small");
            btn_adsHuDun.interactable = true;
        }

        // For a player whose isNew flag is 0, the shared mask is hidden while this panel is open,
        // and OnDisable shows it again.
        if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isNew == 0 && Singleton<BaseConfigs>.GetInstance().mask_obj != null)
        {
            Singleton<BaseConfigs>.GetInstance().mask_obj.SetActive(false);
        }
    }

    void Btn_adsHuDunClick()
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn", string.Empty);
        SdksManager.instance.CloseBanner();
        // The reward is stored as a callback and not granted here: once the video reports
        // completion it adds one shield, spends one ad use, saves both files and then starts the
        // level.
        Singleton<BaseConfigs>.GetInstance().videoCallback = delegate
        {
            Debug.Log("Show Ads For Shield");
            Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_SHIELD).number++;
            Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsShieldTimes--;
            Singleton<LoadSaveXML>.GetInstance().PlayerConfigsXml(LoadSaveXML.OperationXMLType.SAVE);
            Singleton<LoadSaveXML>.GetInstance().ItemsPropDataXml(LoadSaveXML.OperationXMLType.SAVE);
            Btn_startGameClick();
        };
        // The callback is assigned before the video is shown, so it is already in place when the
        // ad finishes.
        SdksManager.instance.ShowVideo(string.Empty);
    }

    void Btn_startGameClick()
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn", "");
        Singleton<BaseConfigs>.GetInstance().isLevelModel = true;
        SdksManager.instance.CloseBanner();
        // Starting needs at least one energy item; the game scene is reached through
        // ProgressScene, with SCENE_PANELNAME_TO naming the scene it should load next.
        if (Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_ENERGY).number > 0)
        {
            Singleton<BaseConfigs>.GetInstance().SCENE_PANELNAME_TO = "GameScene";
            SceneManager.LoadScene("ProgressScene");
        }
        else
        {
            // With no energy, the main scene opens its TipPanel set to the energy prop, while any
            // other scene sets a flag and loads MainScene.
            if (Singleton<BaseConfigs>.GetInstance().isMainScene)
            {
                Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("TipPanel").gameObject.SetActive(true);
                Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("TipPanel").GetComponent<TipPanelCtrl>().InitState(BaseConfigs.PROP_ENERGY);
            }
            else
            {
                Singleton<BaseConfigs>.GetInstance().isRetrunMainBuyPower = true;
                SceneManager.LoadScene("MainScene");
            }
        }
    }

    void Btn_exitClick()
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn", string.Empty);
        SdksManager.instance.CloseBanner();
        // The flag is cleared before either exit path, so repeated taps during the scale-out or
        // the scene load do nothing.
        if (isCanExitLevelStar)
        {
            if (Singleton<BaseConfigs>.GetInstance().isMainScene)
            {
                isCanExitLevelStar = false;
                // The scale-out ends in ExitLevelStarCallBack, which hides the panel and so runs
                // OnDisable.
                UIScaleToAnimation(levelStartView, new Vector3(1f, 1f, 1f), new Vector3(0.01f, 0.01f, 0.01f), 0.3f, "ExitLevelStarCallBack", this.gameObject);
            }
            else
            {
                isCanExitLevelStar = false;
                SceneManager.LoadScene("MainScene");
            }
        }
    }

    void OpenLevelStarCallBack()
    {
        isCanExitLevelStar = true;
    }

    void ExitLevelStarCallBack()
    {
        // This deactivates BG's parent, the panel object itself, and not just the BG view.
        levelStartView.transform.parent.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // Restores the mask hidden in OnEnable, using the same isNew and null checks.
        if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isNew == 0 && Singleton<BaseConfigs>.GetInstance().mask_obj != null)
        {
            Singleton<BaseConfigs>.GetInstance().mask_obj.SetActive(true);
        }
    }
}
