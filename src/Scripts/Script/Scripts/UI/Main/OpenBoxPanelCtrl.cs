/*
 * Runs the gift box popup. On enable it scales in and sets the open button to one of four states,
 * checked in a fixed order: free when TimeManage says the gift is ready, then a rewarded video
 * while adsGiftTimes remain, then 200 coins while coinsGiftTimes remain, else a greyed Wait.
 * Btn_openClick follows the same order: it spends the matching resource, resets the gift timer,
 * saves, opens LuckDrawPanel through MainUICtrl and hides itself. Each LateUpdate prints the gift
 * countdown, and the first time it reads zero after an enable the button state is rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 打开礼物界面
/// </summary>
public class OpenBoxPanelCtrl : UIManage
{
	private GameObject bg;
	private Text t_countDown;
	
	private Button btn_open;
	private Button btn_exit;

    int hour;
    int min;
    int sen;


    /// <summary>
    /// Makes the zero countdown rebuild the button once per enable instead of every frame; OnEnable
    /// sets it back to true.
    /// </summary>
    bool isCanUpdateBtn = true;

    void Awake()
    {
		bg = transform.Find("BG").gameObject;
		t_countDown = bg.transform.Find("Text_countDown").GetComponent<Text>();
			
		btn_open = bg.transform.Find("Btn_open").GetComponent<Button>();
		btn_open.onClick.AddListener(Btn_openClick);
	
		btn_exit = bg.transform.Find("Btn_exit").GetComponent<Button>();
		btn_exit.onClick.AddListener(Btn_exitClick);		
    }

    void OnEnable()
    {
        isCanUpdateBtn = true;
		UIScaleToAnimation(bg, new Vector3(0.01f, 0.01f, 0.01f), Vector3.one, 0.3f, string.Empty);

        //更新打开按钮
        UpdateOpenBtn();
    }

    /// <summary>
    /// 更新打开按钮
    /// </summary>
    private void UpdateOpenBtn()
    {
        // This order must match the one in Btn_openClick, or the button would show one price while
        // the click charges another.
        if (MonoSingleton<TimeManage>.GetInstance().isCanOpenGift)
        {
            EnableOpenBtn(false, string.Empty, string.Empty, true, "Open", true, "Image/UI/btn_all_green_medium");
        }
        else
        {
            if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsGiftTimes > 0)
            {
                EnableOpenBtn(true, "Image/UI/ads_green", "Open", false, string.Empty, true, "Image/UI/btn_all_green_medium");
            }
            else
            {
                if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.coinsGiftTimes > 0)
                {
                    // The "200 Open" label matches the 200-coin cost that Btn_openClick checks and
                    // deducts.
                    EnableOpenBtn(true, "Image/UI/jinBi", "200 Open", false, string.Empty, true, "Image/UI/btn_all_green_medium");
                }
                else
                {
                    EnableOpenBtn(false, string.Empty, string.Empty, true, "Wait", false, "Image/UI/btn_all_hui_medium");
                }
            }
        }
    }

    /// <summary>
    /// _showIcon shows or hides the icon and the price together, and _showDisplay does the same for
    /// the display text. The button sprite and the interactable flag are set in every case.
    /// </summary>
    void EnableOpenBtn(bool _showIcon, string _iconPath, string _priceStr, bool _showDisplay, string _displayStr, bool _isCanClick,string _btnSpritePath)
    {
        btn_open.transform.Find("Ima_icon").gameObject.SetActive(_showIcon);
        btn_open.transform.Find("Tex_price").gameObject.SetActive(_showIcon);

        if (_showIcon)
        {
            btn_open.transform.Find("Ima_icon").GetComponent<Image>().sprite = Singleton<BaseConfigs>.GetInstance().ResLoadSprite(_iconPath);

            // The loaded sprite's name picks the layout. The ads icon keeps its native size with a
            // 90-point price; any other icon is forced to 100 by 100 with a 50-point price.
            if (btn_open.transform.Find("Ima_icon").GetComponent<Image>().sprite.name == "ads_green")
            {
                btn_open.transform.Find("Ima_icon").GetComponent<Image>().SetNativeSize();
                btn_open.transform.Find("Tex_price").GetComponent<Text>().fontSize=90;
            }
            else
            {
                btn_open.transform.Find("Ima_icon").GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                btn_open.transform.Find("Tex_price").GetComponent<Text>().fontSize=50;
            }

            btn_open.transform.Find("Tex_price").GetComponent<Text>().text = _priceStr;
        }

        btn_open.transform.Find("Tex_display").gameObject.SetActive(_showDisplay);

        if (_showDisplay)
        {
            btn_open.transform.Find("Tex_display").GetComponent<Text>().text = _displayStr;
        }

        btn_open.GetComponent<Image>().sprite = Singleton<BaseConfigs>.GetInstance().ResLoadSprite(_btnSpritePath);
        btn_open.interactable = _isCanClick;
    }

    void ShowCountDown()
    {
        // Splits adsGiftSecond into hours, minutes and seconds without padding. For example, 3725
        // gives hour 1, min 2 and sen 5, shown as "1:2:5".
        hour = MonoSingleton<TimeManage>.GetInstance().adsGiftSecond / 3600;
        min = (MonoSingleton<TimeManage>.GetInstance().adsGiftSecond - hour * 3600) / 60;
        sen = MonoSingleton<TimeManage>.GetInstance().adsGiftSecond - hour * 3600 - min * 60;

        if (MonoSingleton<TimeManage>.GetInstance().adsGiftSecond > 0)
        {
            t_countDown.text = hour + ":" + min + ":" + sen;
        }
        else
        {
            t_countDown.text = 0 + ":" + 0 + ":" + 0;

            // The flag lets UpdateOpenBtn run only once after the countdown reaches zero, so the
            // button can move to whatever state TimeManage then reports.
            if (isCanUpdateBtn == true)
            {
                isCanUpdateBtn = false;
                UpdateOpenBtn();
            }
        }
    }

    void LateUpdate()
    {
        ShowCountDown();
    }

	/// <summary>
	/// 打开按钮
	/// </summary>
	void Btn_openClick()
	{
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn", string.Empty);

        //倒计时时间到
		if (MonoSingleton<TimeManage>.GetInstance().isCanOpenGift)
		{ 
 
            // The ready flag is cleared and the timer reset before the wheel opens, so the next
            // enable shows a paid or Wait state.
            MonoSingleton<TimeManage>.GetInstance().isCanOpenGift = false;

            MonoSingleton<TimeManage>.GetInstance().ResetGiftTime();

            Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("LuckDrawPanel").SetActive(true);
            this.gameObject.SetActive(false);
		}
		else//时间没到
		{
            if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsGiftTimes > 0)
            {
                // The callback is stored before ShowVideo is called, and the count decrement,
                // timer reset, save and wheel opening happen only when it is invoked. If it is
                // never invoked, nothing is spent.
                Singleton<BaseConfigs>.GetInstance().videoCallback = () =>
                {
                    Singleton<LoadSaveXML>.GetInstance().playerConfigsData.adsGiftTimes--;
                    MonoSingleton<TimeManage>.GetInstance().ResetGiftTime();

                    Singleton<LoadSaveXML>.GetInstance().PlayerConfigsXml(LoadSaveXML.OperationXMLType.SAVE);//保存数据

                    Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("LuckDrawPanel").SetActive(true);
                    this.gameObject.SetActive(false);
                };

                SdksManager.instance.ShowVideo(string.Empty);
            }
            else
            {
                if (Singleton<LoadSaveXML>.GetInstance().playerConfigsData.coinsGiftTimes > 0)
                {
                    // With fewer than 200 coins nothing is spent and TipPanel opens in coin mode.
                    // With no ad or coin opens left the click does nothing, which matches the
                    // disabled Wait button.
                    if (Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_COINS).number >= 200)//判断金币数量是否足够，足够可以开箱子
                    {
                        Singleton<LoadSaveXML>.GetInstance().playerConfigsData.coinsGiftTimes--;
                        Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(BaseConfigs.PROP_COINS).number -= 200;
                        MonoSingleton<TimeManage>.GetInstance().ResetGiftTime();

                        // Both XML files are saved because the open count lives in the player
                        // config and the coins in the prop data. ChangeMoneyDis then refreshes the
                        // total on the main screen.
                        Singleton<LoadSaveXML>.GetInstance().PlayerConfigsXml(LoadSaveXML.OperationXMLType.SAVE);//保存数据
                        Singleton<LoadSaveXML>.GetInstance().ItemsPropDataXml(LoadSaveXML.OperationXMLType.SAVE);

                        Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().ChangeMoneyDis();//更新金币数量


                        Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("LuckDrawPanel").SetActive(true);
                        this.gameObject.SetActive(false);
                    }
                    else//金币不足弹出提示金币不足界面
                    {
                        Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("TipPanel").gameObject.SetActive(true);
                        Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().GetPanel("TipPanel").GetComponent<TipPanelCtrl>().InitState(BaseConfigs.PROP_COINS);
                    }

                }

            }
		}
	}
	
	/// <summary>
	/// 退出按钮
	/// </summary>
	void Btn_exitClick()
	{

        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn", string.Empty);

        // Scales the box down over 0.3 seconds. ExitCallBack is passed by name as a string
        // together with this gameObject, so renaming the method also means changing this string.
        UIScaleToAnimation(bg, Vector3.one, new Vector3(0.01f, 0.01f, 0.01f), 0.3f, "ExitCallBack",gameObject);
		
	}

    /// <summary>
    /// 退出
    /// </summary>
    void ExitCallBack()
    {
        this.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // CancelInvoke drops any Invoke calls still pending on this component when the popup is
        // hidden or destroyed.
        CancelInvoke();
    }

    void OnDestroy()
    {
        CancelInvoke();
    }

}
