/*
 * Pops up a panel showing an icon, with an optional number and title, and closes it on the next
 * press. On enable the BG scales from 0.01 to 1 in 0.3 s. The name "StartCallBack" is passed with
 * this object, and StartCallBack is what sets isCanClick. A left mouse press after that clears the
 * flag and scales BG back down; ExitCallBack then deactivates the panel. The light child spins
 * continuously.
 */
using UnityEngine;
using UnityEngine.UI;

//*****************************
/// <summary>
/// 获取新人物或者金币面板控制器
/// </summary>
//*****************************
public class GetPanelCtrl : UIManage
{
    #region 寄存器变量
    private GameObject bg;
    private GameObject light;
    private Image ima_icon;
    private Text tex_title;
    private Text tex_num;
    private BoxCollider2D bgBoxC;
    #endregion

    //是否可以点击动画 防止重复点击
    private bool isCanClick;

    void Awake()
    {
        //寄存器变量的初始化
        this.bg = transform.Find("BG").gameObject;
        this.light = bg.transform.Find("Light").gameObject;
        this.bgBoxC = bg.GetComponent<BoxCollider2D>();
        this.ima_icon = bg.transform.Find("Ima_icon").GetComponent<Image>();
        this.tex_num = bg.transform.Find("Tex_num").GetComponent<Text>();
        this.tex_title = bg.transform.Find("Tex_title").GetComponent<Text>();
    }
    
    private void OnEnable()
    {
        // isCanClick is not set here; it only becomes true in StartCallBack, so presses during the
        // entry animation are ignored.
        UIScaleToAnimation(this.bg, new Vector3(0.01f, 0.01f, 0.01f), Vector3.one, 0.3f, "StartCallBack", this.gameObject);
    }

    //初始化界面
    public void InitState(string _iconPath, string _numStr, string _titleStr = "")
    {
        this.ima_icon.sprite = Resources.Load(_iconPath,typeof(Sprite)) as Sprite;
        this.ima_icon.SetNativeSize();
        
        // The strings "-1" and "-2" blank the number label; any other string is shown as given.
        if (_numStr == "-1" || _numStr == "-2")
        {
            this.tex_num.text = string.Empty;
        }
        else
        {
            this.tex_num.text = _numStr;
        }

        // An empty title leaves the label unchanged, so a title from an earlier call stays
        // visible.
        if (_titleStr != string.Empty)
        {
            this.tex_title.text = _titleStr;
        }
    }

    void Update()
    {
        // Any press anywhere on screen counts, not only presses on BG.
        if (Input.GetMouseButtonDown(0) && this.isCanClick)
        {
            isCanClick = false;
            UIScaleToAnimation(this.bg, Vector3.one, new Vector3(0.01f, 0.01f, 0.01f), 0.3f, "ExitCallBack", this.gameObject);
        }
    }

    private void LateUpdate()
    {
        light.transform.Rotate(Vector3.back * 30 * Time.deltaTime);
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
        // Hiding the panel here means the next enable replays the entry animation from scale 0.01.
        this.gameObject.SetActive(false);
    }
}
