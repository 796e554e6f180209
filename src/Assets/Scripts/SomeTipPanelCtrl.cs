/*
 * Shows a message panel that pops in by scale, ignores clicks until the pop-in ends, then closes
 * on any left-button press anywhere and deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

//*****************************
/// <summary>
/// 文字提示面板控制器(没有视频,网络不好,金币不足),点击关闭
/// </summary>
//*****************************
public class SomeTipPanelCtrl : UIManage
{
    #region 寄存器变量
    private GameObject bg;
    private Text tex_display;
    #endregion

    //是否可以点击动画 防止重复点击
    private bool isCanClick;

    void Awake()
    {
        this.bg = transform.Find("BG").gameObject;
        this.tex_display = bg.transform.Find("Tex_display").GetComponent<Text>();
    }

    private void OnEnable()
    {
        isCanClick = false;
        // iTween calls StartCallBack by name on this object when the pop-in ends, so renaming that
        // method silently breaks clicking.
        UIScaleToAnimation(this.bg, new Vector3(0.01f, 0.01f, 0.01f), Vector3.one, 0.3f, "StartCallBack", this.gameObject);
    }

    //初始化界面
    public void InitState(string _msg)
    {
        // Needs Awake to have run, so the panel must have been active at least once.
        this.tex_display.text = _msg;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && this.isCanClick)
        {
            // Cleared first so further presses during the 0.3 s shrink do not restart it.
            isCanClick = false;
            UIScaleToAnimation(this.bg, Vector3.one, new Vector3(0.01f, 0.01f, 0.01f), 0.3f, "ExitCallBack", this.gameObject);
        }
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
        // Deactivating means the next SetActive(true) runs OnEnable and plays the pop-in again.
        this.gameObject.SetActive(false);
    }
}
