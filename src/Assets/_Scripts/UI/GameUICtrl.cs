/*
 * Controls the in-level HUD: the coin count, the stars, shield use with its timer, the pause
 * button and the magnifier toggle. It also acts as the parent that other panels ask to open or
 * close sibling panels by name. Awake resets the level's coin counter and registers the tip panel
 * in BaseConfigs for other panels to use. Start clears the new-player flag, shows the tutorial
 * panel on levels 1 to 3, shows the banner and sends level-start analytics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 游戏界面控制器
/// </summary>
public class GameUICtrl : UIManage
{
    private Text text_JinBiNum;
    private GameObject bg_star;
    private Button btn_pause;                                      //暂停按钮

    private Text t_huDunNum;                                       //护盾数目
    private GameObject bg_huDunProgress;
    private Image huDunProgress;                                   //护盾进度
    private Text tex_huDunProgress;                                //护盾进度倒计时

    private Button btn_fangDaJing;                                 //放大镜按钮
    private Image ima_fdjType;                                     //放大镜状态图标
    private bool isCanClickFDJ=true;                               //是否可以点击放大镜按钮

    /// <summary>
    /// 初始化
    /// </summary>
    void Awake()
    {
        Singleton<BaseConfigs>.GetInstance().isMainScene = false;
        // The per-level coin count starts at zero, and EndPanelCtrl later adds it to the saved
        // balance on a win.
        Singleton<BaseConfigs>.GetInstance().currentJinBiNum = 0;
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/bgm");

        // Registered globally so EndPanelCtrl can show its coin-shortage message through it.
        Singleton<BaseConfigs>.GetInstance().someTipPanel = transform.Find("SomeTipPanel").gameObject;
        text_JinBiNum = transform.Find("Image_jinBi/Text_JinBiNum").gameObject.GetComponent<Text>();
        SetText_jinBiNum(Singleton<BaseConfigs>.GetInstance().currentJinBiNum.ToString());                       //初始化金币数目

        btn_pause = transform.Find("Btn_pause").gameObject.GetComponent<Button>();
        btn_pause.onClick.AddListener(Btn_pauseClick);

        bg_star = transform.Find("BG_star").gameObject;

        t_huDunNum = transform.Find("BG_daoJuLan/Text_huDunNum").GetComponent<Text>();
        t_huDunNum.text = Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_SHIELD).number.ToString();                  //初始化护盾数目

        bg_huDunProgress = transform.Find("List_daoJu/BG_shieldProgress").gameObject;
        huDunProgress = bg_huDunProgress.transform.Find("HuDunProgress").GetComponent<Image>();
        tex_huDunProgress = bg_huDunProgress.transform.Find("Text_huDunProgress").GetComponent<Text>();

        ima_fdjType = transform.Find("BG_daoJuLanfdj/Ima_type").GetComponent<Image>();
        btn_fangDaJing = transform.Find("BG_daoJuLanfdj/Ima_fdj").gameObject.GetComponent<Button>();
        btn_fangDaJing.onClick.AddListener(Btn_fangDaJingClick);                                      //放大镜添加按钮监听
    }

    void Start()
    {
        // Marks the player as no longer new on the first level entered, and saves this right away.
        if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isNew == 0)
        {
            Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isNew = 1;
            Singleton<LoadSaveXML>.GetInstance().PlayerConfigsXml(LoadSaveXML.OperationXMLType.SAVE);
        }
        switch (Singleton<BaseConfigs>.GetInstance().currentLevel)
        {
            case 1:
            case 2:
            case 3:
                transform.Find("NewPlayerPanel").gameObject.SetActive(true);
                break;
            default:
                break;
        }
        // The bottom banner is shown only to players who do not own the remove-ads item.
        if (Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_REMOVEADS).isHave == 0)
        {
            SdksManager.instance.ShowBanner(BannerPostion.BOTTOM);
        }
        SdksManager.instance.LevelStartAnalytics(Singleton<BaseConfigs>.GetInstance().currentLevel);
    }

    /// <summary>
    /// 显示界面
    /// </summary>
    public void ShowPanel(string _panelName)
    {
        // _panelName is a path under this object; a missing child makes Find return null and the
        // access throw.
        transform.Find(_panelName).gameObject.SetActive(true);
    }

    public void HidePanel(string _panelName)
    {
        transform.Find(_panelName).gameObject.SetActive(false);
    }

    public GameObject GetPanel(string _panelName)
    {
        return transform.Find(_panelName).gameObject;
    }

    /// <summary>
    /// 设置金币数目
    /// </summary>
    public void SetText_jinBiNum(string _str)
    {
        text_JinBiNum.text = " " +_str;
    }

    /// <summary>
    /// 显示星星
    /// </summary>
    public void SetStar(int _index)
    {
        // _index counts from 1, so SetStar(1) reveals child 0 of the star bar.
        bg_star.transform.GetChild(_index-1).Find("item").gameObject.SetActive(true);
        UIIEScaleTo(bg_star.transform.GetChild(_index - 1).Find("item").gameObject,new Vector3(2,2,2),Vector3.one,0.4f);
    }

    //使用护盾
    public void UseHuDun(System.Action _callBack = null)
    {
        // Each call starts its own coroutine and spends one more shield.
        StartCoroutine(UseHuDunIEn(_callBack));
    }
    /// <summary>
    /// 使用护盾
    /// </summary>
    IEnumerator UseHuDunIEn(System.Action _callBack = null)
    {
        // One shield is taken and saved at activation. The 30-second countdown stands still while
        // isPause is set, and it ends at zero or when something else clears isHuDun. For example,
        // with 12.5 s left the bar is 12.5/30 ≈ 0.42 full and the label reads 12.
        float h_t = 30;
        Singleton<BaseConfigs>.GetInstance().isHuDun = true;
        bg_huDunProgress.SetActive(true);
        huDunProgress.fillAmount = 1;
        Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_SHIELD).number -= 1;
        Singleton<LoadSaveXML>.GetInstance().ItemsPropDataXml(LoadSaveXML.OperationXMLType.SAVE);
        t_huDunNum.text = Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_SHIELD).number.ToString();
        while (Singleton<BaseConfigs>.GetInstance().isHuDun)
        {
            if (!Singleton<BaseConfigs>.GetInstance().isPause)
            {
                h_t -= Time.deltaTime;
                huDunProgress.fillAmount = h_t / 30;
                tex_huDunProgress.text = ((int)h_t).ToString();

                if (h_t <= 0)
                {
                    Singleton<BaseConfigs>.GetInstance().isHuDun = false;
                }
            }
            yield return null;
        }
        huDunProgress.fillAmount = 0;
        bg_huDunProgress.SetActive(false);
        // The callback runs after the bar is hidden, however the shield ended.
        if (_callBack != null)
        {
            _callBack();
        }
    }

    #region 主界面

    //暂停
    private void Btn_pauseClick()
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn");
        ShowPanel("PausePanel");
    }

    //放大镜
    private void Btn_fangDaJingClick()
    {
        // Ignores clicks while a camera transition is running; the camera's completion callback
        // restores the flag.
        if (isCanClickFDJ == false)
        {
            return;
        }

        // Turning the magnifier on requires a video, and the icon swap and zoom happen in its
        // callback; turning it off needs no video.
        if (Singleton<BaseConfigs>.GetInstance().isFangDaJing == false)
        {
            Singleton<BaseConfigs>.GetInstance().videoCallback = () =>
            {
                isCanClickFDJ = false;
                ima_fdjType.sprite = Singleton<BaseConfigs>.GetInstance().ResLoadSprite("Image/UI/to_cancel");
                Camera.main.GetComponent<CameraOrthographicSize>().StartFDJCamera(()=>
                {
                    isCanClickFDJ = true;
                });
            };
            SdksManager.instance.ShowVideo();
        }
        else
        {
            isCanClickFDJ = false;
            ima_fdjType.sprite = Singleton<BaseConfigs>.GetInstance().ResLoadSprite("Image/UI/to_use");
            Camera.main.GetComponent<CameraOrthographicSize>().ReturnPlayCamera(()=>
            {
                isCanClickFDJ = true;
            });
        }
    }
    #endregion 主界面
}
