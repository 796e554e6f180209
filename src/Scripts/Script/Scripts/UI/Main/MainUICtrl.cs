/*
 * Drives the main menu screen. Awake clears leftover game flags in the BaseConfigs singleton and
 * registers this object there so other panels can reach it. It then finds each child widget by
 * path, wires the buttons and shows the level tab by default. Next it acts on one-shot flags left
 * in BaseConfigs (open the wheel, open the energy tip, show the promo page) and asks TimeManage to
 * set up the gift and energy timers. Start locks most buttons for a first-time player and installs
 * a purchase callback before restoring purchases. LateUpdate redraws the energy countdown every
 * frame, but coin and energy counts change only when ChangeMoneyDis or ChangePowerDis is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;


/// <summary>
/// 主界面控制
/// </summary>
public class MainUICtrl : UIManage
{

    private Button btn_powerAdd;//增加体力
    private Button btn_jinBiAdd;//增加金币
    private Button btn_shop;//商城界面
    private Button btn_levelModel;//等级任务
    private Button btn_option; //设置
    /// <summary>
    /// Only one of these three panels is active at a time: each tab click method turns its own
    /// panel on and the other two off.
    /// </summary>
    private GameObject shopPanel;//商城界面
    private GameObject levelModelPanel;//等级任务
    private GameObject optionPanel;//设置

    private Button btn_task;    //挑战任务界面按钮
    private GameObject taskPanel;//挑战任务界面

    /// <summary>
    /// btn_openGift and btn_freeShield are children of LevelModelPanel, so they can only be pressed
    /// while the level tab is shown.
    /// </summary>
    private Button btn_openGift; //打开转盘界面按钮
    private Button btn_freeShield; //免费疾速盾牌
    private GameObject openBoxPanel;//打开大礼盒界面
    private GameObject luckDrawPanel;//打开转盘界面

    private Text t_jinBiNum;//金币数量
  
    private Text t_power;//体力数量
    private Text t_energyCountDown;//恢复电力倒计时
    private Image ima_energyProgress;//恢复电力度

    private Text t_level;   //等级
    private Image exp_up;//经验条
    private Text t_exp;//经验数

    /// <summary>
    /// Scratch minutes and seconds for the energy countdown, recomputed every LateUpdate from
    /// TimeManage.adsEnergySecond.
    /// </summary>
    int min;
    int sen;

	

    void Awake()
    {
        // Clears the death and pause flags and empties the pool dictionary, so state from a
        // previous game scene does not carry into the menu.
        Singleton<BaseConfigs>.GetInstance().isPlayerDie = false;
        Singleton<BaseConfigs>.GetInstance().isPause = false;
        MonoSingleton<Pool>.GetInstance().dic.Clear();

        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/bgm", string.Empty);//播放背景音乐

        Singleton<BaseConfigs>.GetInstance().isMainScene = true;
        // OpenBoxPanelCtrl finds this controller through mainUI_gameObject, so this registration
        // must happen before any panel asks for it.
        Singleton<BaseConfigs>.GetInstance().mainUI_gameObject = this.gameObject;//主界面引用
        Singleton<BaseConfigs>.GetInstance().someTipPanel = transform.Find("SomeTipPanel").gameObject;

        // Every lookup below goes by child path. A renamed or moved child makes Find return null,
        // and the GetComponent or gameObject access that follows throws, which stops the rest of
        // Awake.
        btn_powerAdd = transform.Find("Image_power/Btn_add").GetComponent<Button>();
        btn_jinBiAdd = transform.Find("Image_jinBi/Btn_add").GetComponent<Button>();
        btn_shop = transform.Find("Btn_shop").GetComponent<Button>();
        btn_levelModel = transform.Find("Btn_levelModel").GetComponent<Button>();
        btn_option = transform.Find("Btn_option").GetComponent<Button>();
        // The energy add, coin add and free shield buttons have no handlers of their own; they all
        // open the shop tab.
        btn_powerAdd.onClick.AddListener(Btn_shopClick);
        btn_jinBiAdd.onClick.AddListener(Btn_shopClick);
        btn_shop.onClick.AddListener(Btn_shopClick);
        btn_levelModel.onClick.AddListener(Btn_levelModelClick);
        btn_option.onClick.AddListener(Btn_optionClick);
        shopPanel = transform.Find("ShopPanel").gameObject;
        levelModelPanel = transform.Find("LevelModelPanel").gameObject;
        optionPanel = transform.Find("OptionPanel").gameObject;

        btn_task = transform.Find("Btn_task").GetComponent<Button>();
        btn_task.onClick.AddListener(Btn_taskClick);
        taskPanel = transform.Find("TaskPanel").gameObject;

        btn_openGift = transform.Find("LevelModelPanel/Image_gift/Btn_openGift").GetComponent<Button>();
        btn_openGift.onClick.AddListener(Btn_openGiftClick);
        btn_freeShield = transform.Find("LevelModelPanel/Image_shield/Btn_freeShield").GetComponent<Button>();
        btn_freeShield.onClick.AddListener(Btn_shopClick);
        openBoxPanel = transform.Find("OpenBoxPanel").gameObject;
        luckDrawPanel = transform.Find("LuckDrawPanel").gameObject;

        t_jinBiNum = transform.Find("Image_jinBi/Text_JinBiNum").GetComponent<Text>();
        t_power = transform.Find("Image_power/power/Text_power_num").GetComponent<Text>();

        t_energyCountDown = transform.Find("Image_power/Tex_powerProgress").GetComponent<Text>();
        ima_energyProgress = transform.Find("Image_power/power_up").GetComponent<Image>();

        t_level = transform.Find("BG_playerLevel/Text_level").GetComponent<Text>();
        exp_up = transform.Find("BG_playerLevel/Exp_down/Exp_up").GetComponent<Image>();
        t_exp = transform.Find("BG_playerLevel/Exp_down/Text_exp").GetComponent<Text>();

        // The tutorial mask is stored in BaseConfigs before Start runs, because Start reads it
        // from there to show it to a first-time player.
        Singleton<BaseConfigs>.GetInstance().mask_obj = transform.Find("Mask").gameObject; ;//新手引导下遮罩

        // Selects the level tab at startup, which also plays the click sound. If LevelModelPanel
        // is already active in the scene, the method returns early and leaves the tab sprites and
        // offsets as they were authored.
        Btn_levelModelClick();//默认选中任务界面
        ChangeMoneyDis();//金币数量的改变表示
        ChangePowerDis();//体力数量改变

        if (Singleton<BaseConfigs>.GetInstance().isRetrunMainOpenGift)
        {
            // The one-shot flag is cleared before the wheel opens, so the wheel opens on this load
            // only and not on the next return to the menu.
            Singleton<BaseConfigs>.GetInstance().isRetrunMainOpenGift = false;
            Btn_luckDrawClick();
        }

        //判断是否跳转到体力界面
        if (Singleton<BaseConfigs>.GetInstance().isRetrunMainBuyPower)
        {
            Singleton<BaseConfigs>.GetInstance().isRetrunMainBuyPower = false;
            // Opens the shared tip panel and puts it in its energy mode.
            GetPanel("TipPanel").gameObject.SetActive(true);
            GetPanel("TipPanel").GetComponent<TipPanelCtrl>().InitState(BaseConfigs.PROP_ENERGY);
        }

        //判断是否弹出推荐广告页面
        if(Singleton<BaseConfigs>.GetInstance().isShowPage)
        {
            Singleton<BaseConfigs>.GetInstance().isShowPage = false;
            // The promo page is shown only while the remove-ads prop is not owned (isHave is 0).
            // The flag has already been cleared either way.
            if (Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_REMOVEADS).isHave == 0)
            {
                SdksManager.instance.ShowPage(string.Empty);
            }
        }
        
		//初始化礼物状态
        MonoSingleton<TimeManage>.GetInstance().InitGiftState();

        //初始化电量状态
        MonoSingleton<TimeManage>.GetInstance().InitEnergyState();
    }
    void Start()
    {


        //新手引导
        if(Singleton<LoadSaveXML>.GetInstance().playerConfigsData.isNew==0)//判断是否是第一次主界面，是新手引导
        {
            // isNew of 0 marks a first visit. The mask is shown and every top button is disabled
            // except the level tab and the task button. Start runs after Awake's
            // Btn_levelModelClick, so these settings override the interactable states that call
            // set.
            Singleton<BaseConfigs>.GetInstance().mask_obj.SetActive(true);
            btn_powerAdd.interactable = false;
            btn_jinBiAdd.interactable = false;
            btn_shop.interactable = false;
            btn_option.interactable = false;
            btn_openGift.interactable = false;
            btn_freeShield.interactable = false;
            // The callback is stored in BaseConfigs before RestorePurchases is called, so
            // purchases reported afterwards reach it. Only a success whose id parses to the
            // remove-ads prop id changes any data.
            Singleton<BaseConfigs>.GetInstance().purchaseCallback = (state, id) =>
            {

                switch (state)//判断支付是否成功
                {
                    case PurchaseState.failed:

                        break;
                    case PurchaseState.successed:
                       
                        if(int.Parse(id)==BaseConfigs.PROP_REMOVEADS)//判断是0.99美金还是1.99美金
                        {
                            // Marks remove-ads as owned, adds one to its count and saves the prop
                            // XML at once; Awake's promo-page check reads this isHave on later
                            // loads.
                            Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_REMOVEADS).isHave = 1;
                            Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_REMOVEADS).number++;

                            Singleton<LoadSaveXML>.GetInstance().ItemsPropDataXml(LoadSaveXML.OperationXMLType.SAVE);
                        }
                        break;
                    case PurchaseState.restored:

                        break;
                    case PurchaseState.cancel:

                        break;
                    case PurchaseState.unknown:

                        break;
                }

               

                return;//lambda表达式
            };

            // On later visits Start skips this block and leaves purchaseCallback as it is.
            PurchaseManager.Instance.RestorePurchases();//判断是否购买了星际战士炫酷0.99和1.99按钮美金
        }

     

    }

    void Update()
    {

        #region 安卓返回键处理
        // Unity maps the Android back key to Escape, so the back key reloads LoadScene.
        if (Input.GetKeyDown(KeyCode.Escape))//返回键 方法1
        {
            SceneManager.LoadScene("LoadScene");
        }
        #endregion
    }

    void LateUpdate()
    {

        // TimeManage owns the energy timer and nothing notifies this screen, so the countdown is
        // redrawn every frame.
        ShowEnergyProgressTex();//显示体力恢复进度
    }

  

    /// <summary>
    /// 改变等级经验显示
    /// </summary>
    public void ChangeLevelExpDis()
    {
        // Both texts come from the player level. For example, level 7 gives "7" and "得分 X7 最大 20".
        // The exp_up fill image is not touched here.
        t_level.text = Singleton<LoadSaveXML>.GetInstance().playerConfigsData.level.ToString();

        t_exp.text = "得分 X" + Singleton<LoadSaveXML>.GetInstance().playerConfigsData.level.ToString()+" 最大 20";
    }

    /// <summary>
    /// 金币数量的改变表示
    /// </summary>
    public void ChangeMoneyDis()
    {
        //2003金币ID
        t_jinBiNum.text = Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_COINS).number.ToString();//数量

        //图片大小更新
        TextMsgScaleChange(t_jinBiNum, 158f, transform.Find("Image_jinBi/Image_jinBi").gameObject);
    }

    /// <summary>
    /// 体力数量改变
    /// </summary>
    public void ChangePowerDis()
    {
        // Shown as X plus the count, so 5 energy gives "X5". It is redrawn only when this method
        // runs, so any code that changes energy must call it.
        t_power.text = "X"+ Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_ENERGY).number.ToString();//数量


    }

    /// <summary>
    /// 显示体力恢复进度
    /// </summary>
    private void ShowEnergyProgressTex()
    {
       // Splits the remaining seconds into minutes and seconds. For example, 125 gives min 2 and
       // sen 5, printed as "2:5" because neither part is zero-padded.
       min = MonoSingleton<TimeManage>.GetInstance().adsEnergySecond / 60;
       sen = MonoSingleton<TimeManage>.GetInstance().adsEnergySecond - min*60;

       // While TimeManage reports that energy cannot update, the label reads MAX and the bar is
       // full, whatever adsEnergySecond holds.
       if (!MonoSingleton<TimeManage>.GetInstance().isCanUpdateEnergy)
       {
           t_energyCountDown.text = "MAX";
           ima_energyProgress.fillAmount = 1;
       }
       else
       {

           t_energyCountDown.text= (min)+":"+(sen);
           // The fill rises as the countdown falls from 600 to 0. With 150 seconds left, (600 -
           // 150) / 600f gives 0.75. The 600f keeps the division in floating point.
           ima_energyProgress.fillAmount = (600 - MonoSingleton<TimeManage>.GetInstance().adsEnergySecond) / 600f;
       }
    }


    /// <summary>
    /// 获取UI界面
    /// </summary>
    /// <param name="_panelName"></param>
    /// <returns></returns>
    public GameObject GetPanel(string _panelName)
    {
        // The name is a child path under this object, such as "TipPanel". A path that is not found
        // makes Find return null, and the .gameObject access then throws.
        return transform.Find(_panelName).gameObject;
    }

    #region 界面按钮操作
    /// <summary>
    /// 商城界面按钮
    /// </summary>
    public void Btn_shopClick()
    {

        // Public because four buttons share it. The click sound plays even when the shop tab is
        // already open; the early return only skips the restyling.
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn", string.Empty);

        if (shopPanel.activeInHierarchy == true) { return; }
        shopPanel.SetActive(true);
        levelModelPanel.SetActive(false);
        optionPanel.SetActive(false);

        // The selected tab is made non-interactable, gets the NotClick sprite and has its bg
        // raised to y 60; the other two get the CanClick sprite at y 29. The other two tab methods
        // repeat this layout, so a change to it must be made in all three.
        btn_shop.interactable = false;
        btn_levelModel.interactable = true;
        btn_option.interactable = true;

        //按钮背景图替换
        btn_shop.transform.Find("bg").GetComponent<Image>().sprite = Resources.Load("Image/UI/btnBgNotClick", typeof(Sprite)) as Sprite;
        btn_levelModel.transform.Find("bg").GetComponent<Image>().sprite = Resources.Load("Image/UI/btnBgCanClick", typeof(Sprite)) as Sprite;  
        btn_option.transform.Find("bg").GetComponent<Image>().sprite = Resources.Load("Image/UI/btnBgCanClick", typeof(Sprite)) as Sprite;

        //按钮位置上下
        btn_shop.transform.Find("bg").localPosition = new Vector3(0, 60, 0);
        btn_levelModel.transform.Find("bg").localPosition = new Vector3(0, 29, 0);
        btn_option.transform.Find("bg").localPosition = new Vector3(0, 29, 0);
    }

    /// <summary>
    /// 等级任务按钮
    /// </summary>
    private void Btn_levelModelClick()
    {

        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn", string.Empty);

        if (levelModelPanel.activeInHierarchy == true) { return; }
        shopPanel.SetActive(false);
        levelModelPanel.SetActive(true);
        optionPanel.SetActive(false);

        btn_shop.interactable = true;
        // Same pattern as Btn_shopClick with the level tab selected.
        btn_levelModel.interactable = false;
        btn_option.interactable = true;
            
        //按钮背景图替换
        btn_shop.transform.Find("bg").GetComponent<Image>().sprite = Resources.Load("Image/UI/btnBgCanClick", typeof(Sprite)) as Sprite;
        btn_levelModel.transform.Find("bg").GetComponent<Image>().sprite = Resources.Load("Image/UI/btnBgNotClick", typeof(Sprite)) as Sprite;
        btn_option.transform.Find("bg").GetComponent<Image>().sprite = Resources.Load("Image/UI/btnBgCanClick", typeof(Sprite)) as Sprite;

        //按钮位置上下
        btn_shop.transform.Find("bg").localPosition = new Vector3(0, 29, 0);
        btn_levelModel.transform.Find("bg").localPosition = new Vector3(0, 60, 0);
        btn_option.transform.Find("bg").localPosition = new Vector3(0, 29, 0);
    }

    /// <summary>
    /// 主界面设置按钮
    /// </summary>
    private void Btn_optionClick()
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn", string.Empty);

        if (optionPanel.activeInHierarchy == true) { return; }
        shopPanel.SetActive(false);
        levelModelPanel.SetActive(false);
        optionPanel.SetActive(true);

        btn_shop.interactable = true;
        btn_levelModel.interactable = true;
        btn_option.interactable = false;

        //按钮背景图替换
        btn_shop.transform.Find("bg").GetComponent<Image>().sprite = Resources.Load("Image/UI/btnBgCanClick", typeof(Sprite)) as Sprite;
        btn_levelModel.transform.Find("bg").GetComponent<Image>().sprite = Resources.Load("Image/UI/btnBgCanClick", typeof(Sprite)) as Sprite;
        btn_option.transform.Find("bg").GetComponent<Image>().sprite = Resources.Load("Image/UI/btnBgNotClick", typeof(Sprite)) as Sprite;

        //按钮位置上下
        btn_shop.transform.Find("bg").localPosition = new Vector3(0, 29, 0);
        btn_levelModel.transform.Find("bg").localPosition = new Vector3(0, 29, 0);
        btn_option.transform.Find("bg").localPosition = new Vector3(0, 60, 0);
    }

    /// <summary>
    /// 主界面挑战任务按钮
    /// </summary>
    private void Btn_taskClick()
    {
        // Opens the task panel with no click sound and without touching the tabs; nothing in this
        // class hides it again.
        taskPanel.SetActive(true);
    }
    #endregion

    /// <summary>
    /// 显示转盘
    /// </summary>
    private void Btn_luckDrawClick()
    {

        // No button is wired to this method here; Awake calls it when another scene set
        // isRetrunMainOpenGift.
        luckDrawPanel.SetActive(true);
    }

    /// <summary>
    /// 打开礼物
    /// </summary>
    private void Btn_openGiftClick()
    {

        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn", string.Empty);

        // OpenBoxPanel's own OnEnable chooses which open-button state to show.
        openBoxPanel.SetActive(true);
    }

    void OnDestroy()
    {
        // CancelInvoke stops any Invoke calls pending on this component, so none of them fire
        // after it is destroyed or disabled.
        CancelInvoke();
    }

    void OnDisable()
    {
        CancelInvoke();
    }
}
