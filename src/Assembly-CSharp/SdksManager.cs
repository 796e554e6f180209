/*
 * Starts the Facebook SDK, passes the game's ad requests to AdManager and sends level analytics,
 * from one component that persists across scenes. Awake publishes the static instance and starts
 * the SDK; isInit turns true once start-up has finished. InitAd stores the game's three ad
 * callbacks, registers this class's code handlers with AdManager and preloads a video and an
 * interstitial. The handlers turn AdManager's integer codes into AdState values and forward them
 * through CallBack. The Show methods report failed at once when nothing can play, and always
 * request the next ad. The analytics methods all funnel into LogLevelEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

/// <summary>
/// SDK管理(广告,统计),与AdManager挂在AdObj上
/// </summary>
public class SdksManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake, so if more than one of these components wakes, the last one wins.
    /// </summary>
    public static SdksManager instance;
    /// <summary>
    /// SDK是否初始化完成
    /// </summary>
    public static bool isInit = false;

    /// <summary>
    /// 统计事件名
    /// </summary>
    public const string EVENT_LEVEL_START = "level_start";
    public const string EVENT_LEVEL_FAIL = "level_fail";
    public const string EVENT_LEVEL_SUCCESS = "level_success";
    public const string EVENT_USER_LEVEL = "level_achieved";

    public delegate void AdsCallBack(AdState _state, string _msg);

    private AdsCallBack pageCallBack;
    private AdsCallBack videoCallBack;
    private AdsCallBack bannerCallBack;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);

        // When the SDK is already running, InitCallBack runs at once; otherwise FB.Init calls it
        // when start-up completes.
        if (FB.IsInitialized)
        {
            InitCallBack();
        }
        else
        {
            FB.Init(InitCallBack);
        }
    }

    /// <summary>
    /// SDK初始化完成
    /// </summary>
    private void InitCallBack()
    {
        // isInit is set even when initialization did not succeed, so it marks a finished start-up
        // rather than a working SDK.
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        isInit = true;
    }

    #region 广告
    /// <summary>
    /// 初始化广告回调并加载视频和插页
    /// </summary>
    /// <param name="_pageCallBack"></param>
    /// <param name="_videoCallBack"></param>
    /// <param name="_bannerCallBack"></param>
    public void InitAd(AdsCallBack _pageCallBack, AdsCallBack _videoCallBack, AdsCallBack _bannerCallBack)
    {
        // A later InitAd replaces all three callbacks, and a null one silences that ad kind,
        // because CallBack skips null.
        pageCallBack = _pageCallBack;
        videoCallBack = _videoCallBack;
        bannerCallBack = _bannerCallBack;

        // The handlers are registered before anything loads, so the results of the loads below
        // already reach them.
        AdManager.instance.ClickVideoAds(OnVideoAds);
        AdManager.instance.ClickInterstitialAds(OnPageAds);
        AdManager.instance.ClickBannerAds(OnBannerAds);

        // Banners are not preloaded here; ShowBanner loads one when asked.
        LoadVideo();
        LoadPage();
    }

    /// <summary>
    /// 播放视频,播放不了回调failed;之后加载下一个
    /// </summary>
    /// <param name="_msg"></param>
    public void ShowVideo(string _msg = "")
    {
        // When a video does play, its outcome arrives later through OnVideoAds; the reload below
        // runs in both cases, so the next video is queued.
        if (!AdManager.instance.IsShowVideo())
        {
            CallBack(videoCallBack, AdState.failed, "No Video");
        }
        LoadVideo();
    }

    /// <summary>
    /// 播放插页,播放不了回调failed;之后加载下一个
    /// </summary>
    /// <param name="_msg"></param>
    public void ShowPage(string _msg = "")
    {
        if (!AdManager.instance.IsShowInterstitial())
        {
            CallBack(pageCallBack, AdState.failed, "No Page");
        }
        LoadPage();
    }

    /// <summary>
    /// 显示旗帜广告(AdMob,失败时由AdManager换FB)
    /// </summary>
    /// <param name="_postion"></param>
    public void ShowBanner(BannerPostion _postion)
    {
        // Both networks get the position first, so whichever banner ends up loading is placed in
        // the same spot.
        AdManager.instance.SetMobBannerPosition(_postion);
        AdManager.instance.SetFbBannerPosition(_postion);

        // AdMob comes first, and Facebook is used only when no AdMob banner id is configured; with
        // an empty AdMob list and the Facebook list ["x"], LoadFBBanner("x") runs.
        string id = GetFirstId(AdType.MOBBANNER);
        if (id != null)
        {
            AdManager.instance.LoadMobBanner(id);
            return;
        }
        id = GetFirstId(AdType.FBBANNER);
        if (id != null)
        {
            AdManager.instance.LoadFBBanner(id);
        }
    }

    /// <summary>
    /// 关闭旗帜广告
    /// </summary>
    public void CloseBanner()
    {
        AdManager.instance.CloseBanner();
    }

    private void LoadVideo()
    {
        // There is no return after the first load, so both networks load and either one can fill.
        string id = GetFirstId(AdType.MOBVIDEO);
        if (id != null)
        {
            AdManager.instance.LoadMobVideo(id);
        }
        id = GetFirstId(AdType.FBVIDEO);
        if (id != null)
        {
            AdManager.instance.LoadFBVideo(id);
        }
    }

    private void LoadPage()
    {
        // As in LoadVideo, both networks are asked, so either can provide the next interstitial.
        string id = GetFirstId(AdType.MOBPAGE);
        if (id != null)
        {
            AdManager.instance.LoadMobInterstitia(id);
        }
        id = GetFirstId(AdType.FBPAGE);
        if (id != null)
        {
            AdManager.instance.LoadFBInterstitia(id);
        }
    }

    /// <summary>
    /// Only the first configured id of each kind is ever used; an empty list yields null, and
    /// callers then skip that network.
    /// </summary>
    private string GetFirstId(AdType _type)
    {
        List<string> ids = AdManager.instance.GetAdsId(_type);
        if (ids.Count == 0)
        {
            return null;
        }
        return ids[0];
    }

    /// <summary>
    /// 视频返回码: 0加载 2奖励 -1关闭 1未准备好 4加载失败
    /// 1和4不直接回调: 另一家可能还能播放,加载失败也不提示玩家;播放不了由ShowVideo回调failed
    /// </summary>
    /// <param name="_code"></param>
    /// <param name="_msg"></param>
    private void OnVideoAds(int _code, string _msg)
    {
        // Only 0 and 2 reach the game, so a close without a reward (-1) is never reported as
        // successed.
        switch (_code)
        {
            case 0:
                CallBack(videoCallBack, AdState.loaded, _msg);
                break;
            case 2:
                CallBack(videoCallBack, AdState.successed, _msg);
                break;
            default:
                Debug.Log("Video " + _code + " " + _msg);
                break;
        }
    }

    /// <summary>
    /// 插页返回码: 0加载 -1关闭(播放完成) 4加载失败 1未准备好
    /// 1不直接回调: 另一家可能还能播放;播放不了由ShowPage回调failed
    /// </summary>
    /// <param name="_code"></param>
    /// <param name="_msg"></param>
    private void OnPageAds(int _code, string _msg)
    {
        // Unlike video, a load failure (4) is reported to the game here; code 1 and any other code
        // are dropped.
        switch (_code)
        {
            case 0:
                CallBack(pageCallBack, AdState.loaded, _msg);
                break;
            case -1:
                CallBack(pageCallBack, AdState.successed, _msg);
                break;
            case 4:
                CallBack(pageCallBack, AdState.failed, _msg);
                break;
        }
    }

    /// <summary>
    /// 旗帜返回码: 0加载 1和4失败
    /// </summary>
    /// <param name="_code"></param>
    /// <param name="_msg"></param>
    private void OnBannerAds(int _code, string _msg)
    {
        // Other codes are dropped, so a banner being closed produces no callback.
        switch (_code)
        {
            case 0:
                CallBack(bannerCallBack, AdState.loaded, _msg);
                break;
            case 1:
            case 4:
                CallBack(bannerCallBack, AdState.failed, _msg);
                break;
        }
    }

    /// <summary>
    /// Skips the call when no callback was registered, for example before InitAd has run.
    /// </summary>
    private void CallBack(AdsCallBack _callBack, AdState _state, string _msg)
    {
        if (_callBack != null)
        {
            _callBack(_state, _msg);
        }
    }
    #endregion

    #region 统计
    /// <summary>
    /// 关卡开始
    /// </summary>
    /// <param name="_level"></param>
    public void LevelStartAnalytics(int _level)
    {
        LogLevelEvent(EVENT_LEVEL_START, _level);
    }

    /// <summary>
    /// 关卡失败
    /// </summary>
    /// <param name="_level"></param>
    public void LevelFailAnalytics(int _level)
    {
        LogLevelEvent(EVENT_LEVEL_FAIL, _level);
    }

    /// <summary>
    /// 关卡成功
    /// </summary>
    /// <param name="_level"></param>
    public void LevelSuccessAnalytics(int _level)
    {
        LogLevelEvent(EVENT_LEVEL_SUCCESS, _level);
    }

    /// <summary>
    /// 玩家第一次通过的关卡
    /// </summary>
    /// <param name="_level"></param>
    public void SetUserLevelAnalytics(int _level)
    {
        LogLevelEvent(EVENT_USER_LEVEL, _level);
    }

    /// <summary>
    /// Events are dropped rather than queued while the SDK is not initialized, so a level event
    /// sent before start-up completes is lost. For example, LevelStartAnalytics(3) logs
    /// "level_start" with no value to sum and a "level" parameter of 3.
    /// </summary>
    private void LogLevelEvent(string _eventName, int _level)
    {
        if (!FB.IsInitialized)
        {
            return;
        }
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["level"] = _level;
        FB.LogAppEvent(_eventName, null, parameters);
    }
    #endregion
}
