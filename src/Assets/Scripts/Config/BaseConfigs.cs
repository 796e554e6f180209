using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared game state reached through GetInstance(). It holds constants, ad and purchase callback
/// routing, level counters and references to live scene objects.
/// </summary>
public class BaseConfigs : Singleton<BaseConfigs>
{
    public const string SCENE_PANELNAME_MAIN = "MainScene";
    /// <summary>
    /// Unlike its neighbours this is not const. It names the scene to go to next and starts as the
    /// game scene.
    /// </summary>
    public string SCENE_PANELNAME_TO = "GameScene";
    public const string SCENE_PANELNAME_GAME = "GameScene";
    public const string SCENE_PANELNAME_PROGRESS = "ProgressScene";

    /// <summary>
    /// 游戏结束面板
    /// </summary>
    public const string UI_PANELNAME_ENDPANEL = "EndPanel";
    /// <summary>
    /// 游戏暂停面板
    /// </summary>
    public const string UI_PANELNAME_PAUSEPANEL = "PausePanel";
    /// <summary>
    /// 关卡开始面板
    /// </summary>
    public const string UI_PANELNAME_LEVELSTART = "LevelStartPanel";
    /// <summary>
    /// 倒计时
    /// </summary>
    public const string UI_PANELNAME_COUNTDOWN = "CountDownPanel";
    /// <summary>
    /// 获得奖励面板
    /// </summary>
    public const string UI_PANELNAME_GET = "GetPanel";
    /// <summary>
    /// 提示面板
    /// </summary>
    public const string UI_PANELNAME_TIP = "TipPanel";
    /// <summary>
    /// 终点
    /// </summary>
    public const int MAPTYPE_ENDPOINT = 99999;
    /// <summary>
    /// 玩家
    /// </summary>
    public const int MAPTYPE_PLAYER = 1000;
    /// <summary>
    /// 空地
    /// </summary>
    public const int MAPTYPE_NONE = 5000;
    /// <summary>
    /// 空地(不可走)
    /// </summary>
    public const int MAPTYPE_NONE_NOTALLOWED = 0;
    /// <summary>
    /// 可吃点
    /// </summary>
    public const int MAPTYPE_POINT = 4001;
    /// <summary>
    /// 星星
    /// </summary>
    public const int MAPTYPE_STAR = 4002;
    /// <summary>
    /// 金币
    /// </summary>
    public const int MAPTYPE_JINBI = 4003;
    /// <summary>
    /// 墙
    /// </summary>
    public const int MAPTYPE_WALL = 5001;
    /// <summary>
    /// 电网(左右)
    /// </summary>
    public const int MAPTYPE_DIANWANG_L = 500201;
    /// <summary>
    /// 电网(左右)
    /// </summary>
    public const int MAPTYPE_DIANWANG_R = 500202;
    /// <summary>
    /// 电网(上下)
    /// </summary>
    public const int MAPTYPE_DIANWANG_U = 500203;
    /// <summary>
    /// 电网(上下)
    /// </summary>
    public const int MAPTYPE_DIANWANG_D = 500204;
    /// <summary>
    /// 荆棘墙(左右)
    /// </summary>
    public const int MAPTYPE_JIANCIWALL_LEFT = 5003;
    /// <summary>
    /// 荆棘墙(左右)
    /// </summary>
    public const int MAPTYPE_JIANCIWALL_RIGHT = 5004;
    /// <summary>
    /// 荆棘墙(上下)
    /// </summary>
    public const int MAPTYPE_JIANCIWALL_UP = 5005;
    /// <summary>
    /// 荆棘墙(上下)
    /// </summary>
    public const int MAPTYPE_JIANCIWALL_DOWN = 5006;
    /// <summary>
    /// 荆棘块
    /// </summary>
    public const int MAPTYPE_JIANCIKUAI = 5007;
    /// <summary>
    /// 喷火(左右)
    /// </summary>
    public const int MAPTYPE_PENHUO_LEFT = 5008;
    /// <summary>
    /// 喷火(左右)
    /// </summary>
    public const int MAPTYPE_PENHUO_RIGHT = 5009;
    /// <summary>
    /// 喷火(上下)
    /// </summary>
    public const int MAPTYPE_PENHUO_UP = 5010;
    /// <summary>
    /// 喷火(上下)
    /// </summary>
    public const int MAPTYPE_PENHUO_DOWN = 5011;
    /// <summary>
    /// 加速
    /// </summary>
    public const int MAPTYPE_JIASU = 5012;
    /// <summary>
    /// 怪物(左右)
    /// </summary>
    public const int MAPTYPE_GUAIWU_LR = 5013;
    /// <summary>
    /// 怪物(上下)
    /// </summary>
    public const int MAPTYPE_GUAIWU_UD = 5014;
    /// <summary>
    /// 坦克(左下)
    /// </summary>
    public const int MAPTYPE_TANSHE_LD = 5015;
    /// <summary>
    /// 坦克(右下)
    /// </summary>
    public const int MAPTYPE_TANSHE_RD = 5016;
    /// <summary>
    /// 坦克(左上)
    /// </summary>
    public const int MAPTYPE_TANSHE_LU = 5017;
    /// <summary>
    /// 坦克(右上)
    /// </summary>
    public const int MAPTYPE_TANSHE_RU = 5018;
    /// <summary>
    /// 扁袋
    /// </summary>
    public const int MAPTYPE_BIANDA = 5019;
    /// <summary>
    /// 跟随怪
    /// </summary>
    public const int MAPTYPE_GENSUI = 5020;
    /// <summary>
    /// 荆棘
    /// </summary>
    public const int MAPTYPE_JIANCI = 5021;
    /// <summary>
    /// 喷火子弹
    /// </summary>
    public const int MAPTYPE_PENHUO_BULLET = 5022;
    /// <summary>
    /// 移动墙壁(左右)
    /// </summary>
    public const int MAPTYPE_YIDONGWALL_LR = 5023;
    /// <summary>
    /// 移动墙壁(上下)
    /// </summary>
    public const int MAPTYPE_YIDONGWALL_UD = 5024;
    /// <summary>
    /// 变色墙壁
    /// </summary>
    public const int MAPTYPE_BIANHUA = 5025;
    /// <summary>
    /// 旋转块
    /// </summary>
    public const int MAPTYPE_XUANZHUAN = 5026;
    /// <summary>
    /// 传送门1
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_01 = 53010101;
    /// <summary>
    /// 传送门2
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_02 = 53010102;
    /// <summary>
    /// 传送门3
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_03 = 53010103;
    /// <summary>
    /// 传送门4
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_04 = 53010104;
    /// <summary>
    /// 传送门5
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_05 = 53010105;
    /// <summary>
    /// 传送门6
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_06 = 53010106;
    /// <summary>
    /// 传送门7
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_07 = 53010107;
    /// <summary>
    /// 传送门8
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_08 = 53010108;
    /// <summary>
    /// 传送门9
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_09 = 53010109;
    /// <summary>
    /// 传送门10
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_10 = 53010110;
    /// <summary>
    /// 传送门11
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_11 = 53010111;
    /// <summary>
    /// 传送门12
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_12 = 53010112;
    /// <summary>
    /// 传送门13
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_13 = 53010113;
    /// <summary>
    /// 传送门14
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_14 = 53010114;
    /// <summary>
    /// 传送门15
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_15 = 53010115;
    /// <summary>
    /// 传送门16
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_16 = 53010116;
    /// <summary>
    /// 传送门17
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_17 = 53010117;
    /// <summary>
    /// 传送门18
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_18 = 53010118;
    /// <summary>
    /// 传送门19
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_19 = 53010119;
    /// <summary>
    /// 传送门20
    /// </summary>
    public const int MAPTYPE_CHUANSONGMEN_20 = 53010120;

    /// <summary>
    /// 道具(补充能量)
    /// </summary>
    public const int PROP_ENERGY = 2001;
    /// <summary>
    /// 道具(护盾)
    /// </summary>
    public const int PROP_SHIELD = 2002;
    /// <summary>
    /// 道具(金币)
    /// </summary>
    public const int PROP_COINS = 2003;
    /// <summary>
    /// 道具(去除广告)
    /// </summary>
    public const int PROP_REMOVEADS = 2004;

    /// <summary>
    /// 碰撞类型(点)
    /// </summary>
    public const string PHYSICSTYPE_POINT = "4001(Clone)";
    /// <summary>
    /// 碰撞类型(星星)
    /// </summary>
    public const string PHYSICSTYPE_STAR = "4002(Clone)";
    /// <summary>
    /// 碰撞类型(金币)
    /// </summary>
    public const string PHYSICSTYPE_JINBI = "4003(Clone)";
    /// <summary>
    /// 碰撞类型(荆棘)
    /// </summary>
    public const string PHYSICSTYPE_JIANCI = "5021(Clone)";
    /// <summary>
    /// 蓝色描边
    /// </summary>
    public const string BULE_OUTLINE_COLOR = "00293AFF";
    /// <summary>
    /// 绿色描边
    /// </summary>
    public const string GREEN_OUTLINE_COLOR = "053100FF";

    /// <summary>
    /// 观看视频回调
    /// </summary>
    public delegate void VideoDelegate();
    /// <summary>
    /// Single slot: assigning replaces any earlier handler. Only baseVideoCallBack invokes it, and
    /// only on AdState.successed.
    /// </summary>
    public VideoDelegate videoCallback;

    /// <summary>
    /// Only the state is forwarded; the msg from the ad callback is dropped.
    /// </summary>
    public delegate void BannerDelegate(AdState adst);
    public BannerDelegate bannerCallback;

    public delegate void PageDelegate(AdState adst);
    public PageDelegate pageCallback;

    /// <summary>
    /// Receives the purchase result and product id from basePurchaseCallback.
    /// </summary>
    public delegate void PurchaseDelegate(PurchaseState state, string id);
    public PurchaseDelegate purchaseCallback;

    /// <summary>
    /// Accepts what ColorUtility.TryParseHtmlString accepts, such as "#RRGGBBAA" or a colour name.
    /// The success flag is ignored, so bad input still returns a colour rather than an error.
    /// </summary>
    public Color GetColor(string _colorStr)
    {
        Color tmpColor;
        ColorUtility.TryParseHtmlString(_colorStr, out tmpColor);
        return tmpColor;
    }
    /// <summary>
    /// 插页广告回调
    /// </summary>
    /// <param name="adst"></param>
    /// <param name="msg"></param>
    public void basePageCallBack(AdState adst, string msg)
    {
        // Handlers may be unassigned, so every forwarder checks for null first.
        if (pageCallback != null)
        {
            pageCallback(adst);
        }
    }
    /// <summary>
    /// 视频回调
    /// </summary>
    /// <param name="adst"></param>
    public void baseVideoCallBack(AdState adst, string msg)
    {
        // failed and timeout show the tip panel, loaded does nothing, and only successed runs
        // videoCallback. Any other state is ignored.
        switch (adst)
        {
            case AdState.failed:
                if (someTipPanel != null)
                {
                    someTipPanel.SetActive(true);
                    // The non-breaking spaces keep words together, so the text breaks only at the
                    // explicit \n.
                    someTipPanel.GetComponent<SomeTipPanelCtrl>().InitState("No Video\nplease\u00A0check\u00A0your\u00A0network");
                }
                break;
            case AdState.timeout:
                if (someTipPanel != null)
                {
                    someTipPanel.SetActive(true);
                    someTipPanel.GetComponent<SomeTipPanelCtrl>().InitState("Bad\u00A0connection\nplease\u00A0check\u00A0your\u00A0network");
                }
                break;
            case AdState.loaded:
                break;
            case AdState.successed:
                // The handler is not cleared after firing and stays until replaced.
                if (videoCallback != null)
                {
                    videoCallback();
                }
                break;
        }
    }
    /// <summary>
    /// 广告旗帜回调
    /// </summary>
    /// <param name="adst"></param>
    public void baseBannerCallBack(AdState adst, string msg)
    {
        if (bannerCallback != null)
        {
            bannerCallback(adst);
        }
    }
    /// <summary>
    /// 应用内购买回调
    /// </summary>
    /// <param name="state"></param>
    /// <param name="id"></param>
    public void basePurchaseCallback(PurchaseState state,string id)
    {
        if (purchaseCallback != null)
        {
            purchaseCallback(state, id);
        }
    }
    /// <summary>
    /// 地图点数总数量
    /// </summary>
    public float currentPointNum;
    /// <summary>
    /// 当前时间星星数量
    /// </summary>
    public int currentStarNum;
    /// <summary>
    /// 当前时间金币数量
    /// </summary>
    public int currentJinBiNum;

    /// <summary>
    /// 关卡吃点数
    /// </summary>
    public float levelAllPointNum ;
    /// <summary>
    /// 关卡金币数
    /// </summary>
    public int allJinBiNum;

    public int currentLevel = 100001;

    public bool isLevelModel = true;
    /// <summary>
    /// 当前最大任务条目
    /// </summary>
    public int currentMaxTaskIndex = 1;

    public float y_change_num;

    public bool isLoaded;
    public bool isFirstShowLoadScene = true;
    public bool isMainScene;

    public bool isRetrunMainOpenGift;
    public bool isRetrunMainBuyPower;

    public bool isShowPage;
    public bool isSuccess;
    public bool isPause;
    public bool isPlayerDie;
    public bool isHuDun;
    public bool isFollowing;
    /// <summary>
    /// Read every frame by PropHaveMagnet. When true, the coin pickup radius grows from 0.6 to 2.
    /// </summary>
    public bool isCanMagnet;
    public bool isFangDaJing;

    public GameObject mainUI_gameObject;
    /// <summary>
    /// Pickups skip their update entirely while this is null.
    /// </summary>
    public GameObject player_gameObject;
    public GameObject mask_obj;
    /// <summary>
    /// Jagged arrays: rows can differ in length, so bounds must be checked per row.
    /// </summary>
    public int[][] mapArray;
    public GameObject[][] mapObjects;
    public List<GameObject> obs_genSuis;
    public List<GameObject> obs_chuanSongMens;
    public List<GameObject> obs_allPointStarJinbs;

    /// <summary>
    /// Optional. When null, video failure and timeout messages are skipped without any notice.
    /// </summary>
    public GameObject someTipPanel;
    public GameObject level_1_btn;

    /// <summary>
    /// Calls a Java method named "Shake" with argument 28 on the current Unity activity. This works
    /// only on Android, where the activity must define that method. The using blocks release the
    /// JNI references.
    /// </summary>
    public void Shake()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            jo.Call("Shake", 28);
        }
    }

    /// <summary>
    /// The path is relative to a Resources folder and has no extension. The result is null when the
    /// asset is missing or is not a Sprite.
    /// </summary>
    public Sprite ResLoadSprite(string _path)
    {
        return Resources.Load(_path, typeof(Sprite)) as Sprite;
    }
}
