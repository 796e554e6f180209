/*
 * Shows a reward popup and pays out the reward the player claims. On enable it scales the two
 * background layers in one after the other, slides the two claim buttons in from opposite screen
 * edges, and then pulses the label. The caller sets the icon, text and reward index through
 * InitState before a claim. GetReward looks that index up in the lucky-draw config and adds number
 * × multiplier either to an item count or to a role's chips, then saves. The normal button pays ×1
 * after the exit animation. The video button stores a callback that pays ×2 after the video
 * reports back. isCanClickBtn blocks a second claim once an exit starts, and it is reset on each
 * enable.
 */
using UnityEngine;
using UnityEngine.UI;

//*****************************
/// <summary>
/// 每日抽奖控制器
/// </summary>
//*****************************
public class CongratulationsPanelCtrl : UIManage
{
    #region 寄存器变量
    private GameObject bg;
    private GameObject bg1;
    private GameObject light;
    private GameObject bg2;
    private Image icon;
    private Text t_display;
    private Button btn_adGet;
    private Button btn_get;
    #endregion

    /// <summary>
    /// Used in GetReward as the key into m_luckDrawCofig, so it must be a key that exists in that
    /// config.
    /// </summary>
    private int rewardType;
    private int rewardNumber;

    //是否可以点击
    private bool isCanClickBtn = true;
    
    void Awake()
    {
        //寄存器变量的初始化
        bg = transform.Find("BG").gameObject;
        bg1 = bg.transform.Find("bg1").gameObject;
        bg2 = bg.transform.Find("bg2").gameObject;
        light = bg1.transform.Find("Light").gameObject;
        icon = bg.transform.Find("bg1/Icon").GetComponent<Image>();
        t_display = bg.transform.Find("bg1/Text_display").GetComponent<Text>();
        btn_adGet = bg.transform.Find("Btn_adGet").GetComponent<Button>();
        btn_adGet.onClick.AddListener(Btn_adGetClick);
        btn_get = bg.transform.Find("Btn_get").GetComponent<Button>();
        btn_get.onClick.AddListener(Btn_getClick);
    }
    
    private void OnEnable()
    {
        // Reset here so a panel that is reused after an earlier claim accepts clicks again.
        isCanClickBtn = true;

        // Hidden first so the entry chain can reveal them in order: bg2 scales from 2 to 1 in 0.2
        // s, then bg1 appears and scales the same way, then the buttons slide in.
        bg1.SetActive(false);
        btn_adGet.gameObject.SetActive(false);
        btn_get.gameObject.SetActive(false);

        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/Congratulation");

        UIIEScaleTo(bg2, new Vector3(2, 2, 2), Vector3.one, 0.2f, () => {
            bg1.SetActive(true);
            UIIEScaleTo(bg1, new Vector3(2,2,2), Vector3.one, 0.2f, () => {
                btn_adGet.gameObject.SetActive(true);
                btn_get.gameObject.SetActive(true);

                // Starts half a screen width plus half the button's width right of centre and
                // slides to x 0 in 0.3 s. For example, a 1080 screen and a 400 wide button give a
                // start x of 540 + 200 = 740.
                UIMoveTo(btn_adGet.gameObject, new Vector3(Screen.width * 0.5f + btn_adGet.GetComponent<RectTransform>().rect.width * 0.5f, -372, 0), new Vector3(0, -372, 0), 0.3f, null);
                // Mirror of the move above, from the left. Its completion callback starts the
                // label pulse from 2.2 down to 1.
                UIMoveTo(btn_get.gameObject, new Vector3(-(Screen.width * 0.5f + btn_get.GetComponent<RectTransform>().rect.width * 0.5f), -581, 0), new Vector3(0, -581, 0), 0.3f, () => {
                    //动画结束重置动画
                    UIIEScaleTo(t_display.gameObject, new Vector3(2.2f, 2.2f, 2.2f), Vector3.one, 0.3f, () => {

                    });
                });
            });
        });
    }

    //UI初始化
    public void InitState(string _iconPath, string _display,int _rewardType = 0, int _rewardNumber = 0)
    {
        // The path gets an "Image/" prefix. If no sprite is found there, Resources.Load returns
        // null and the icon shows no sprite.
        icon.sprite = Resources.Load("Image/"+_iconPath, typeof(Sprite)) as Sprite;
        t_display.text = _display;
        
        rewardType = _rewardType;
        rewardNumber = _rewardNumber;
    }

    private void LateUpdate()
    {
        // Spins the light 30 degrees per second about the z axis. Scaling by deltaTime keeps the
        // speed the same at any frame rate.
        light.transform.Rotate(Vector3.back * 30 * Time.deltaTime);
    }

    //广告领取按钮事件
    private void Btn_adGetClick()
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn");

        // Checked after the sound, so a blocked click still plays the click sound.
        if (!this.isCanClickBtn)
        {
            return;
        }

        //广告回调并配置奖励
        Singleton<BaseConfigs>.GetInstance().videoCallback = () => {
            isCanClickBtn = false;
            AnimationExit(() => {
                GetReward(2);
                gameObject.SetActive(false);
            });
        };

        SdksManager.instance.ShowVideo(string.Empty);
    }

    //领取按钮事件--正常
    private void Btn_getClick()
    {
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn");

        if (!isCanClickBtn)
        {
            return;
        }

        // Locked before the 0.3 s exit animation, so extra taps during the exit cannot pay the
        // reward twice.
        isCanClickBtn = false;

        AnimationExit(() => {
            GetReward();
            gameObject.SetActive(false);
        });
    }

    //发放奖励
    private void GetReward(int _multiple = 1)
    {
        // A give_type of 1 adds to the count of the item give_id; any other value adds chips to
        // the role give_id. For example, a number of 50 with the video multiple of 2 adds 100.
        if (Singleton<ReadXml>.GetInstance().m_luckDrawCofig[rewardType].give_type == 1)
        {
            Singleton<LoadSaveXML>.GetInstance().GetItemsPropData(Singleton<ReadXml>.GetInstance().m_luckDrawCofig[rewardType].give_id).number += Singleton<ReadXml>.GetInstance().m_luckDrawCofig[rewardType].number * _multiple;
            Singleton<LoadSaveXML>.GetInstance().ItemsPropDataXml(LoadSaveXML.OperationXMLType.SAVE);
            // Only the item branch refreshes the main UI's money and power displays.
            Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().ChangeMoneyDis();
            Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().ChangePowerDis();
        }
        else
        {
            Singleton<LoadSaveXML>.GetInstance().GetRoleIsHaveData(Singleton<ReadXml>.GetInstance().m_luckDrawCofig[rewardType].give_id).chips += Singleton<ReadXml>.GetInstance().m_luckDrawCofig[rewardType].number * _multiple;
            Singleton<LoadSaveXML>.GetInstance().RoleIsHaveDataXml(LoadSaveXML.OperationXMLType.SAVE);
        }
    }

    //退出动画--此处退出都是回调函数放到了按钮事件上了
    private void AnimationExit(System.Action _callBack)
    {
        // The background layers shrink to 0.01 in 0.2 s with empty callbacks. Completion is taken
        // from the 0.3 s slide of btn_adGet below, which is the longest of these animations.
        UIIEScaleTo(bg2, Vector3.one,new Vector3(0.01f,0.01f,0.01f), 0.2f, () => {

        });
        UIIEScaleTo(bg1, Vector3.one, new Vector3(0.01f, 0.01f, 0.01f), 0.2f, () => {

        });

        UIMoveTo(btn_get.gameObject, new Vector3(0, -581, 0), new Vector3(-(Screen.width * 0.5f + btn_get.GetComponent<RectTransform>().rect.width * 0.5f), -581, 0), 0.3f, null);
        UIMoveTo(btn_adGet.gameObject, new Vector3(0, -372, 0), new Vector3(Screen.width * 0.5f + btn_adGet.GetComponent<RectTransform>().rect.width * 0.5f, -372, 0), 0.3f, () => {
            _callBack();
        });
    }
}
