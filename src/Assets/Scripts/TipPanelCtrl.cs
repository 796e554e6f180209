/*
 * Tells the player an item is short, with its icon and name taken from the power-up shop data, and
 * offers a shop button or a close button. The panel pops in by scale on each activation. Both
 * buttons are ignored until the pop-in ends, and again once the closing shrink starts. The shrink
 * ends by deactivating the panel.
 */
using UnityEngine;
using UnityEngine.UI;

//*****************************
/// <summary>
/// 道具不足提示面板控制器(体力2001,金币2003)
/// </summary>
//*****************************
public class TipPanelCtrl : UIManage
{
    #region 寄存器变量
    private GameObject bg;
    private Image ima_icon;
    private Text tex_display;
    private Button btn_shop;
    private Button btn_exit;
    #endregion

    //是否可以点击 防止重复点击
    private bool isCanClick;

    void Awake()
    {
        //寄存器变量的初始化
        this.bg = transform.Find("BG").gameObject;
        this.ima_icon = bg.transform.Find("Ima_icon").GetComponent<Image>();
        this.tex_display = bg.transform.Find("Tex_display").GetComponent<Text>();
        this.btn_shop = bg.transform.Find("Btn_shop").GetComponent<Button>();
        this.btn_exit = bg.transform.Find("Btn_exit").GetComponent<Button>();
        // Listeners are added once here, so re-enabling the panel does not add them again.
        this.btn_shop.onClick.AddListener(Btn_shopClick);
        this.btn_exit.onClick.AddListener(Btn_exitClick);
    }

    private void OnEnable()
    {
        isCanClick = false;
        // Clicks stay blocked until iTween calls StartCallBack by name at the end of this
        // animation.
        UIScaleToAnimation(this.bg, new Vector3(0.01f, 0.01f, 0.01f), Vector3.one, 0.3f, "StartCallBack", this.gameObject);
    }

    //初始化界面
    public void InitState(int _id)
    {
        // The icon name from the shop entry for _id is loaded as a Sprite from Resources/Image/UI,
        // and SetNativeSize then sizes the image to that sprite.
        this.ima_icon.sprite = Resources.Load("Image/UI/" + Singleton<ReadXml>.GetInstance().m_powerUpsShop[_id].icon, typeof(Sprite)) as Sprite;
        this.ima_icon.SetNativeSize();
        // For an entry named "Coins" this shows "You don't have", a line break, then "enough
        // Coins!".
        this.tex_display.text = "You don't have\nenough " + Singleton<ReadXml>.GetInstance().m_powerUpsShop[_id].name + "!";
    }

    //去商城按钮
    private void Btn_shopClick()
    {
        if (!this.isCanClick)
        {
            return;
        }
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn");
        // Opens the shop through the MainUICtrl on the main UI object stored in BaseConfigs, then
        // this panel closes over it.
        Singleton<BaseConfigs>.GetInstance().mainUI_gameObject.GetComponent<MainUICtrl>().Btn_shopClick();
        Exit();
    }

    //关闭按钮
    private void Btn_exitClick()
    {
        if (!this.isCanClick)
        {
            return;
        }
        MonoSingleton<AudioManage>.GetInstance().PlaySound("Prefab/Sound/ClickBtn");
        Exit();
    }

    private void Exit()
    {
        this.isCanClick = false;
        // ExitCallBack runs when the shrink ends and deactivates the panel.
        UIScaleToAnimation(this.bg, Vector3.one, new Vector3(0.01f, 0.01f, 0.01f), 0.3f, "ExitCallBack", this.gameObject);
    }

    /// <summary>
    /// 进入动画结束
    /// </summary>
    void StartCallBack()
    {
        isCanClick = true;
    }

    /// <summary>
    ///退出动画结束
    /// </summary>
    void ExitCallBack()
    {
        this.gameObject.SetActive(false);
    }
}
