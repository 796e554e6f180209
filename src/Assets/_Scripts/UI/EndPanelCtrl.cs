/*
 * Drives the end-of-level panel, which shows one of three child views each time it is enabled: a
 * win view, a one-time revive offer, or a lose summary. The revive view runs an on-screen
 * countdown. Unless the player pays by video or 200 coins, the countdown falls through to the lose
 * summary; paying revives the player object and hides the whole panel. The win view records the
 * results into the saved XML data, then plays a chain of animations: stars one by one, then the
 * collection-reward bar, then the buttons. The views share state through fields such as
 * isCanFuhuo, isCanCd, currentLevelReward and stari, and through the BaseConfigs and LoadSaveXML
 * singletons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndPanelCtrl : UIManage
{
    private GameObject bg_fuHuo;
    private GameObject bg_jieSuan;
    private GameObject bg_success;

    private Image ima_p_icon;                       //复活界面角色图标
    private Text t_fuHuo_cD;                        //复活界面倒计时
    private Button btn_adsFuHuo;                    //复活界面看广告按钮
    private Button btn_jinBiFuHuo;                  //复活界面花两百金币按钮
    private Button btn_exitFuHuo;                   //复活界面退出按钮
    /// <summary>
    /// Cleared the first time the revive view is shown and never set back in this class, so within
    /// one instance the revive offer appears only once and later losses go straight to the lose
    /// summary.
    /// </summary>
    private bool isCanFuhuo = true;                 //复活界面是否可以复活
    /// <summary>
    /// While true, the revive countdown keeps running and on expiry opens the lose summary; setting
    /// it false stops the countdown loop on its next frame without that fallthrough.
    /// </summary>
    private bool isCanCd = true;                    //复活界面是否可以结算

    private Text tex_js_title;                      //结算界面标题
    private Button btn_luckDraw;                    //结算界面幸运抽奖按钮
    private Button btn_againGame;                   //结算界面重新开始游戏按钮
    private Button btn_exitJieSuan;                 //结算界面返回按钮

    private Image ima_cGearsIcon;                   //结算界面收集齿轮(盾牌)图标
    private Image ima_cGearsProgress;               //结算界面收集齿轮(盾牌)进度条
    private Text tex_addDis;                        //结算界面收集齿轮(盾牌)说明
    private Button btn_succ_home;                   //结算界面回首页按钮
    private Button btn_succ_again;                  //结算界面二次抽奖按钮
    private Button btn_nextLevel;                   //结算界面下一关按钮
    private Button btn_exitSuccess;                 //结算界面退出按钮

    private GameObject bg_star;
    /// <summary>
    /// Copy of the level's isGetReward taken before InitSuccessView sets it to 1, so
    /// ShowCGerasAnimation still knows whether the reward was open when this win began.
    /// </summary>
    private int currentLevelReward;                 //缓存当前本关收集奖励状态
    /// <summary>
    /// Index of the next star to reveal in ShowEndStar; it advances once per revealed star.
    /// </summary>
    private int stari;             //记数

    /// <summary>
    /// Looks up every child widget by a fixed hierarchy path and wires the button listeners; Find
    /// returns null for a renamed child and the following access throws, so these paths must match
    /// the prefab.
    /// </summary>
    void Awake()
    {
        //登记界面
        bg_fuHuo = transform.Find("BG_fuHuo").gameObject;
        bg_jieSuan = transform.Find("BG_jieSuan").gameObject;
        bg_success = transform.Find("BG_success").gameObject;
        //复活界面
        ima_p_icon = bg_fuHuo.transform.Find("RoleIcon").GetComponent<Image>();
        t_fuHuo_cD = bg_fuHuo.transform.Find("Text_countDown").GetComponent<Text>();
        btn_adsFuHuo = bg_fuHuo.transform.Find("Btn_adsFuHuo").GetComponent<Button>();
        btn_jinBiFuHuo = bg_fuHuo.transform.Find("Btn_jinBiFuHuo").GetComponent<Button>();
        btn_exitFuHuo = bg_fuHuo.transform.Find("Btn_exitFuHuo").GetComponent<Button>();
        btn_adsFuHuo.onClick.AddListener(Btn_adsFuHuoClick);
        btn_jinBiFuHuo.onClick.AddListener(Btn_jinBiFuHuoClick);
        btn_exitFuHuo.onClick.AddListener(Btn_exitFuHuoClick);
        //结算界面
        tex_js_title = bg_jieSuan.transform.Find("Text_title").GetComponent<Text>();
        btn_luckDraw = bg_jieSuan.transform.Find("Btn_luckDraw").GetComponent<Button>();
        btn_againGame = bg_jieSuan.transform.Find("Btn_againGame").GetComponent<Button>();
        btn_exitJieSuan = bg_jieSuan.transform.Find("Btn_exitJieSuan").GetComponent<Button>();
        btn_luckDraw.onClick.AddListener(Btn_luckDrawClick);
        btn_againGame.onClick.AddListener(Btn_againGameClick);
        btn_exitJieSuan.onClick.AddListener(Btn_exitJieSuan);
        //胜利界面
        ima_cGearsIcon = bg_success.transform.Find("Icon").gameObject.GetComponent<Image>();
        ima_cGearsProgress = bg_success.transform.Find("Progress_up").gameObject.GetComponent<Image>();
        tex_addDis = bg_success.transform.Find("Icon/Text_addDis").gameObject.GetComponent<Text>();
        btn_succ_home = bg_success.transform.Find("Btn_home").gameObject.GetComponent<Button>();
        btn_succ_again = bg_success.transform.Find("Btn_again").gameObject.GetComponent<Button>();
        btn_nextLevel = bg_success.transform.Find("Btn_nextLevel").gameObject.GetComponent<Button>();
        btn_exitSuccess = bg_success.transform.Find("Btn_exitSuccess").gameObject.GetComponent<Button>();
        // The home button and the exit button share the same handler.
        btn_succ_home.onClick.AddListener(Btn_exitSuccessClick);
        btn_succ_again.onClick.AddListener(Btn_succ_againClick);
        btn_nextLevel.onClick.AddListener(Btn_nextLevelClick);
        btn_exitSuccess.onClick.AddListener(Btn_exitSuccessClick);

        bg_star = bg_success.transform.Find("BG_start").gameObject;
    }

    /// <summary>
    /// Chooses the view on every enable: a win always shows the win view; a loss shows the revive
    /// view only while isCanFuhuo is still true, and otherwise the lose summary.
    /// </summary>
    void OnEnable()
    {
        if (Singleton<BaseConfigs>.GetInstance().isSuccess)
        {
            // InitSuccessView is named here to run once the scale-up finishes, so saving results
            // and the star animation begin only after the view has opened.
            UIScaleToAnimation(bg_success, new Vector3(0.01f, 0.01f, 0.01f), new Vector3(1, 1, 1), 0.3f, "InitSuccessView", this.gameObject);

            bg_fuHuo.SetActive(false);
            bg_jieSuan.SetActive(false);

            bg_success.transform.Find("Text_title").gameObject.GetComponent<Text>().text=
                "Level - " + Singleton<BaseConfigs>.GetInstance().currentLevel + "\nYou Win";
        }
        else if (isCanFuhuo == true)
        {
            isCanFuhuo = false;

            bg_success.SetActive(false);

            UIScaleToAnimation(bg_fuHuo, new Vector3(0.01f, 0.01f, 0.01f), new Vector3(1, 1, 1), 0.3f);

            bg_jieSuan.SetActive(false);

            HideFuHuoView();

            // The lose summary's title is set now even though that view is hidden, so it is ready
            // if the countdown expires or the player declines.
            tex_js_title.text = "Level - " + Singleton<BaseConfigs>.GetInstance().currentLevel + "\nYou Lose";
        }
        else
        {
            bg_success.SetActive(false);
            bg_fuHuo.SetActive(false);

            UIScaleToAnimation(bg_jieSuan, new Vector3(0.01f, 0.01f, 0.01f), new Vector3(1, 1, 1), 0.3f);

            tex_js_title.text = "Level - " + Singleton<BaseConfigs>.GetInstance().currentLevel + "\nYou Lose";

            InitJieSuan();
        }
    }

    #region 复活界面

    /// <summary>
    /// Fills the revive view with the current coin balance and the role's sprite, then starts the
    /// countdown; isCanCd is reset first so the new countdown can still expire into the lose
    /// summary.
    /// </summary>
    private void HideFuHuoView()
    {
        isCanCd = true;
        bg_fuHuo.transform.Find("Image_jinBi/Text_JinBiNum").GetComponent<Text>().text = Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_COINS).number.ToString();
        TextMsgScaleChange(bg_fuHuo.transform.Find("Image_jinBi/Text_JinBiNum").GetComponent<Text>(), 158, bg_fuHuo.transform.Find("Image_jinBi/Image_jinBi").gameObject);
        ima_p_icon.sprite = Singleton<BaseConfigs>.GetInstance().ResLoadSprite("Image/UI/ShopKarts/" + Singleton<LoadSaveXML>.GetInstance().playerConfigsData.role);
        StartCoroutine(WaitForHideFuHuoView());
    }

    /// <summary>
    /// Counts down from 11 seconds; the label truncates, so it reads 10 right after the start and 0
    /// during the last second. For example, t = 3.7 shows REVIVE 3.
    /// </summary>
    IEnumerator WaitForHideFuHuoView()
    {
        float t = 11;
        while (t > 0)
        {
            if (isCanCd == false)
            {
                // Forcing t to zero ends the loop after this frame once a revive or exit has
                // already happened.
                t = 0;
            }
            t -= Time.deltaTime;
            t_fuHuo_cD.text = "REVIVE " + (int)t;
            yield return null;
        }

        // Only a natural expiry reaches the exit handler; an earlier revive or exit has left
        // isCanCd false.
        if (isCanCd == true)
        {
            Btn_exitFuHuoClick();
        }
    }

    /// <summary>
    /// Runs after the revive view shrinks: the player controller is told to revive, the death flag
    /// is cleared and the whole end panel is deactivated, so the next OnEnable chooses a view
    /// afresh.
    /// </summary>
    private void FuHuoCallBack()
    {
        isCanCd = false;
        bg_fuHuo.SetActive(false);
        Singleton<BaseConfigs>.GetInstance().player_gameObject.GetComponent<PlayerCtrl>().FuHuoChange();
        Singleton<BaseConfigs>.GetInstance().isPlayerDie = false;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shared by both revive payments; it stops the countdown before the 0.3 s shrink so it cannot
    /// expire mid-animation, and FuHuoCallBack runs when the shrink ends.
    /// </summary>
    private void FuHuo()
    {
        isCanCd = false;
        UIScaleToAnimation(bg_fuHuo, new Vector3(1,1,1) , new Vector3(0.01f, 0.01f, 0.01f), 0.3f, "FuHuoCallBack", this.gameObject);
    }
    #endregion 复活界面

    //看广告按钮
    private void Btn_adsFuHuoClick()
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn");
        // The revive is stored as the video callback, so it happens only if the SDK invokes that
        // callback.
        Singleton<BaseConfigs>.GetInstance().videoCallback = () =>{FuHuo();};
        SdksManager.instance.ShowVideo();
    }
    //花费两百
    private void Btn_jinBiFuHuoClick() 
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn");
        // Needs at least 200 coins, so exactly 200 leaves a balance of 0; the deduction is saved
        // before the revive starts.
        if (Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_COINS).number >= 200)
        {
            Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_COINS).number -= 200;
            Singleton<LoadSaveXML>.GetInstance().ItemsPropDataXml(LoadSaveXML.OperationXMLType.SAVE);
            FuHuo();
        }
        else
        {
            // With too few coins, a tip is shown if GameUICtrl registered its tip panel; otherwise
            // the click only plays the sound.
            if (Singleton<BaseConfigs>.GetInstance().someTipPanel != null)
            {
                Singleton<BaseConfigs>.GetInstance().someTipPanel.SetActive(true);
                Singleton<BaseConfigs>.GetInstance().someTipPanel.GetComponent<SomeTipPanelCtrl>().
                    InitState("You don't have\nenough gold coins!");
            }
        }
    }
    //退出复活
    private void Btn_exitFuHuoClick()
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn");
        // Stops the countdown so it cannot call this handler a second time after the player has
        // already exited.
        isCanCd = false;
        bg_fuHuo.SetActive(false);
        UIScaleToAnimation(bg_jieSuan,new Vector3(0.01f,0.01f,0.01f), new Vector3(1, 1, 1), 0.3f);
        InitJieSuan();
    }
    //初始化结算界面
    private void InitJieSuan()
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/DiePanel");
        Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_ENERGY).number--;                            //扣除体力
        Singleton<LoadSaveXML>.GetInstance().ItemsPropDataXml(LoadSaveXML.OperationXMLType.SAVE);
        MonoSingleton<TimeManage>.GetInstance().ResetEnergyTime();                                      //重置体力增加时间
        SdksManager.instance.LevelFailAnalytics(Singleton<BaseConfigs>.GetInstance().currentLevel);
        btn_luckDraw.gameObject.SetActive(true);
    }

    #region 结算界面
    //幸运抽取
    private void Btn_luckDrawClick()
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn");
        // The lucky draw is gated by a video; on completion isRetrunMainOpenGift is set before
        // MainScene loads, so that scene can read the flag.
        Singleton<BaseConfigs>.GetInstance().videoCallback = () =>
        {
            SdksManager.instance.CloseBanner();
            Singleton<BaseConfigs>.GetInstance().isRetrunMainOpenGift = true;
            SceneManager.LoadScene("MainScene");
        };
        SdksManager.instance.ShowVideo();
    }
    //再次游戏
    private void Btn_againGameClick() 
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn");
        // Requires the parent object to carry a GameUICtrl, which owns the named sibling panels.
        transform.parent.GetComponent<GameUICtrl>().ShowPanel("LevelStartPanel");
    }
    
    //退出结算
    private void Btn_exitJieSuan()
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn");
        SdksManager.instance.CloseBanner();
        SceneManager.LoadScene("MainScene");
    }
    #endregion 结算界面

    #region 胜利界面

    //初始化胜利界面
    private void InitSuccessView()
    {
        currentLevelReward = Singleton<LoadSaveXML>.GetInstance().GetLevelStarData(Singleton<BaseConfigs>.GetInstance().currentLevel).isGetReward;//取得当前的奖励
        SdksManager.instance.LevelSuccessAnalytics(Singleton<BaseConfigs>.GetInstance().currentLevel);
        // isPass still holds its value from before this win, since it is set to 1 further down, so
        // this detects a first clear.
        if (Singleton<LoadSaveXML>.GetInstance().GetLevelStarData(Singleton<BaseConfigs>.GetInstance().currentLevel).isPass != 1)//判断是否为第一次解锁
        {
            SdksManager.instance.SetUserLevelAnalytics(Singleton<BaseConfigs>.GetInstance().currentLevel);
        }
        //解锁下一关
        if (Singleton<LoadSaveXML>.GetInstance().GetLevelStarDataHasKeyCount() > Singleton<BaseConfigs>.GetInstance().currentLevel + 1)
        {
            if (Singleton<LoadSaveXML>.GetInstance().GetLevelStarData(Singleton<BaseConfigs>.GetInstance().currentLevel + 1).isPass != 1)
            {
                Singleton<LoadSaveXML>.GetInstance().playerConfigsData.newLevel = Singleton<BaseConfigs>.GetInstance().currentLevel + 1;
            }
        }
        else 
        {
            Singleton<LoadSaveXML>.GetInstance().playerConfigsData.newLevel = Singleton<BaseConfigs>.GetInstance().currentLevel + 1;
        }

        // Adds the coins earned this level plus the role's skill bonus as a truncated percentage;
        // for example, 40 coins with a skill of 25 adds 40 + (int)(40 × 0.25) = 50.
        Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_COINS).number += Singleton<BaseConfigs>.GetInstance().currentJinBiNum +
            ((int)((Singleton<BaseConfigs>.GetInstance().currentJinBiNum) *
                (Singleton<ReadXml>.GetInstance().m_roleShop[Singleton<LoadSaveXML>.GetInstance().playerConfigsData.role].skill_goldCoin_num * 0.01f)));
        // Stars keep the best result, so a replay with fewer stars leaves the stored number
        // unchanged.
        if (Singleton<LoadSaveXML>.GetInstance().GetLevelStarData(Singleton<BaseConfigs>.GetInstance().currentLevel).starNum < Singleton<BaseConfigs>.GetInstance().currentStarNum)
        {
            Singleton<LoadSaveXML>.GetInstance().GetLevelStarData(Singleton<BaseConfigs>.GetInstance().currentLevel).starNum = Singleton<BaseConfigs>.GetInstance().currentStarNum;
        }
        Singleton<LoadSaveXML>.GetInstance().GetLevelStarData(Singleton<BaseConfigs>.GetInstance().currentLevel).isPass = 1;
        // The one-time collection reward is paid only if it was unclaimed and every point of the
        // level was collected: even levels give one shield, odd levels 25 coins. The progress bar
        // and icon are shown whenever the reward was still open, even if this win falls short.
        if(currentLevelReward == 0)
        {
            if (Singleton<BaseConfigs>.GetInstance().currentPointNum >= Singleton<BaseConfigs>.GetInstance().levelAllPointNum)
            {
                if (Singleton<BaseConfigs>.GetInstance().currentLevel % 2 == 0)
                {
                    Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_SHIELD).number += 1;
                }
                else
                {
                    Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_COINS).number += 25;
                }
                Singleton<LoadSaveXML>.GetInstance().GetLevelStarData(Singleton<BaseConfigs>.GetInstance().currentLevel).isGetReward = 1;
            }
            bg_success.transform.Find("Progress_up").gameObject.SetActive(true);
            bg_success.transform.Find("Icon").gameObject.SetActive(true);
            bg_success.transform.Find("Text_dis").GetComponent<Text>().text = "Collected Gears";
        }
        else 
        {
            bg_success.transform.Find("Progress_up").gameObject.SetActive(false);
            bg_success.transform.Find("Icon").gameObject.SetActive(false);
            bg_success.transform.Find("Text_dis").GetComponent<Text>().text = "\nCompleted";
        }
        // All three stores are saved because the player config, the item counts and the level data
        // may each have changed above.
        Singleton<LoadSaveXML>.GetInstance().PlayerConfigsXml(LoadSaveXML.OperationXMLType.SAVE);
        Singleton<LoadSaveXML>.GetInstance().ItemsPropDataXml(LoadSaveXML.OperationXMLType.SAVE);
        Singleton<LoadSaveXML>.GetInstance().LevelStarDataXml(LoadSaveXML.OperationXMLType.SAVE);
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/Success");
        ShowEndStar();
    }

    /// <summary>
    /// Reveals stars one at a time by calling itself from each star's scale-in callback, with a
    /// distinct sound for the first three. Once stari reaches currentStarNum it moves on to the
    /// reward animation; with zero stars it goes there at once.
    /// </summary>
    private void ShowEndStar()
    {
        if (stari<Singleton<BaseConfigs>.GetInstance().currentStarNum)
        {
            bg_star.transform.GetChild(stari).Find("star_up").gameObject.SetActive(true);
            UIIEScaleTo(bg_star.transform.GetChild(stari).Find("star_up").gameObject,new Vector3(2,2,2),Vector3.one, 0.4f,()=>
            {
                ShowEndStar();
            });
            stari++;
            if (stari==1)
            {
                MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/UIGetStar_1");
            }
            else if (stari == 2)
            {
                MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/UIGetStar_2");
            }
            else if (stari == 3)
            {
                MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/UIGetStar_3");
            }
        }
        else
        {
            ShowCGerasAnimation();
        }
    }

    /// <summary>
    /// 显示收集动画
    /// </summary>
    private void ShowCGerasAnimation()
    {
        if (currentLevelReward == 0)
        {
            int rewardNum = 0;
            if (Singleton<BaseConfigs>.GetInstance().currentLevel % 2 == 0)
            {
                ima_cGearsIcon.sprite = Resources.Load("Image/UI/Shield", typeof(Sprite)) as Sprite;
                rewardNum = 1;
            }
            else
            {
                ima_cGearsIcon.sprite = Resources.Load("Image/UI/jinBi", typeof(Sprite)) as Sprite;
                rewardNum = 25;
            }
            ima_cGearsIcon.enabled = true;

            // Fraction of the level's points collected, used as the bar's fill target.
            float pointProgress = Singleton<BaseConfigs>.GetInstance().currentPointNum / Singleton<BaseConfigs>.GetInstance().levelAllPointNum;
            StartCoroutine(WaitForShowCGerasAnimation(pointProgress, rewardNum));
        }
        else
        {
            ShowBtn();
        }
    }

    /// <summary>
    /// Fills the bar at 1/0.9 per second, so a full bar takes 0.9 s, then snaps to the exact target
    /// because the last step overshoots. Only a fraction of exactly 1 hides the bar, slides the
    /// icon to (-60, 0, 0) and shows the +N label.
    /// </summary>
    IEnumerator WaitForShowCGerasAnimation(float _fnum,int _gNum)
    {
        float t = 0;
        while (t < _fnum)
        {
            t += Time.deltaTime / 0.9f;
            ima_cGearsProgress.fillAmount = t;
            yield return null;
        }
        ima_cGearsProgress.fillAmount = _fnum;
        if (_fnum == 1)
        {
            ima_cGearsProgress.gameObject.SetActive(false);
            UIMoveTo(ima_cGearsIcon.gameObject, ima_cGearsIcon.transform.localPosition
                , new Vector3(-60, 0, 0), 0.2f,()=> 
                {
                    tex_addDis.gameObject.SetActive(true);
                    tex_addDis.text = "+" + _gNum.ToString();
                    // The negative x in both scales mirrors the label horizontally while it
                    // shrinks from 1.4 to 1.
                    UIIEScaleTo(tex_addDis.gameObject, new Vector3(-1.4f, 1.4f, 1.4f), new Vector3(-1, 1, 1), 0.2f);
                });
        }
        // Called without waiting for the icon slide, so the buttons begin appearing at the same
        // time.
        ShowBtn();
    }

    /// <summary>
    /// Pops the three buttons in sequence: each scales from 2 to 1 over 0.2 s and enables its
    /// Button and Animator only when its animation ends, which then starts the next.
    /// </summary>
    private void ShowBtn()
    {
        btn_nextLevel.gameObject.SetActive(true); ;
        UIIEScaleTo(btn_nextLevel.gameObject,new Vector3(2,2,2) , Vector3.one,0.2f,()=>
        {
            btn_nextLevel.enabled = true;
            btn_nextLevel.GetComponent<Animator>().enabled = true;
            btn_succ_home.gameObject.SetActive(true);
            UIIEScaleTo(btn_succ_home.gameObject, new Vector3(2, 2, 2), Vector3.one,0.2f,()=>
            {
                btn_succ_home.enabled = true;
                btn_succ_home.GetComponent<Animator>().enabled = true;
                btn_succ_again.gameObject.SetActive(true);
                UIIEScaleTo(btn_succ_again.gameObject, new Vector3(2, 2, 2), Vector3.one, 0.2f, () =>
                {
                    btn_succ_again.enabled = true;
                    btn_succ_again.GetComponent<Animator>().enabled = true;
                });
            });
        });
    }

    //再次游戏
    private void Btn_succ_againClick()
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn");
        transform.parent.GetComponent<GameUICtrl>().ShowPanel("LevelStartPanel");
    }

    //下一关
    private void Btn_nextLevelClick()
    {
        // Players who do not own the remove-ads item get ShowPage once past level 10, before
        // moving on.
        if (Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_REMOVEADS).isHave == 0 &&
            Singleton<BaseConfigs>.GetInstance().currentLevel > 10) 
        {
            SdksManager.instance.ShowPage();
        }
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn");
        // currentLevel is advanced before LevelStartPanel opens, so that panel works with the next
        // level.
        Singleton<BaseConfigs>.GetInstance().currentLevel++;
        transform.parent.GetComponent<GameUICtrl>().ShowPanel("LevelStartPanel");
    }

    //退出
    private void Btn_exitSuccessClick()
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn");
        // isShowPage is set before MainScene loads, so that scene can act on it.
        Singleton<BaseConfigs>.GetInstance().isShowPage = true;
        SdksManager.instance.CloseBanner();
        SceneManager.LoadScene("MainScene");
    }
    #endregion 胜利界面就
}
