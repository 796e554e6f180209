/*
 * Routes ad requests from the game to two networks, Google Mobile Ads through GoogleAdScript and
 * the Facebook Audience Network through FaceBookAdScript. Their asynchronous results come back
 * through one callback per ad kind. InitAd must run first, because it publishes the static
 * instance that both wrappers' event handlers call into. Load methods store an ad-unit ID on a
 * wrapper and start a request. Show methods either pick a network by type or try Google and then
 * Facebook.
 */
using UnityEngine;
using System.Collections.Generic;
using GoogleMobileAds.Api;

public class AdManager : HulaDll.IAdManager
{
    /// <summary>
    /// Set by InitAd. The wrappers' event handlers reach the manager only through this field, so it
    /// must be set before any load starts.
    /// </summary>
    public static AdManager instance = null;

    public bool isInit = false;
    private GoogleAdScript googleAd;
    private FaceBookAdScript facebookAd;

    /// <summary>
    /// Codes these callbacks receive: 0 loaded, 1 not ready or load failed, 2 video completed or
    /// rewarded, 4 network error, -1 ad closed.
    /// </summary>
    public delegate void VideoAdsCallBack(int code, string mgs);
    public delegate void InterstitialAdsCallBack(int code, string mgs);
    public delegate void BannerAdsCallBack(int code, string mgs);

    /// <summary>
    /// Each field holds one subscriber, which the matching Click method replaces. While a field is
    /// null, results of that kind are dropped.
    /// </summary>
    VideoAdsCallBack videoAdsCallBack;
    InterstitialAdsCallBack interstitialAdsCallBack;
    BannerAdsCallBack bannerAdsCallback;

    /// <summary>
    /// LoadMobBanner reads this through AdMobBannerPosition, so changing it does not move a banner
    /// already created.
    /// </summary>
    private AdPosition ad_position = AdPosition.Bottom;

    /// <summary>
    /// Used by the next Facebook banner load and by FaceBookBannerPosition.
    /// </summary>
    AudienceNetwork.AdPosition fb_banner_po = AudienceNetwork.AdPosition.BOTTOM;


    private void Awake()
    {
        InitAd();
    }

    public override void InitAd()
    {
        // The isInit guard turns repeat calls into no-ops, so the wrappers, and the handlers
        // GoogleAdScript adds to the shared rewarded-video object, are created once per manager.
        if (isInit)
            return;
        isInit = true;

        instance = this;
        facebookAd = new FaceBookAdScript();
        TimeOut = TotalTime;

        // Only the Android IDs are copied into the active lists that GetAdsId hands out.
        googleAd = new GoogleAdScript(googleAppId_Android);
        fbInterstitials = fbInterstitials_Android;
        mobInterstitials = mobInterstitials_Android;

        fbVideos = fbVideos_Android;
        mobVideos = mobVideos_Android;

        mobBanners = mobBanner_Android;
        fbBanners = fbBanner_Android;
        

    }
    public List<string> GetAdsId(AdType type)
    {
        switch (type)
        {
            case AdType.FBPAGE:return fbInterstitials;
            case AdType.FBVIDEO:  return fbVideos;
            case AdType.FBBANNER:return fbBanners;
            case AdType.MOBPAGE:return mobInterstitials;
            case AdType.MOBVIDEO:return mobVideos;
            case AdType.MOBBANNER: return mobBanners;
        }
        return null;
    }

    public override bool IsShowInterstitial()
    {
        // Google is tried first, and Facebook only if Google did not show. A network whose ad
        // exists but is not loaded reports code 1 along the way, so one failed call can fire the
        // interstitial callback twice.
        return googleAd.ShowInterstitial() || facebookAd.ShowInterstitial();
    }
    public override bool IsShowVideo()
    {
        return googleAd.ShowRewardBasedVideo() || facebookAd.ShowRewardedVideo();
    }

    public override void LoadFBInterstitia(string id)
    {
        facebookAd.InterstitialId = id;
        facebookAd.LoadInterstitial();
    }
    public override void LoadFBVideo(string id)
    {
        facebookAd.VideoId = id;
        facebookAd.LoadRewardedVideo();
    }
    public void FBannerCallBack(int code, string mgs)
    {
        if (code == 0)
        {
            Debug.Log("FBBanneLoad");
        }
        // Both load (0) and error (4) reports from the Facebook banner reach FBBannerCall first
        // and then the game's banner callback.
        FBBannerCall(code, mgs);
        if (bannerAdsCallback != null)
            bannerAdsCallback.Invoke(code,mgs);

    }
    public override void LoadMobInterstitia(string id)
    {
        googleAd.InterstitialId = id;
        googleAd.RequestInterstitial();
    }
    public override void LoadMobVideo(string id)
    {
        googleAd.VideoId = id;
        googleAd.RequesVideo();
    }
    public void FCallBack(int code, string mgs)
    {
        if (interstitialAdsCallBack != null)
            interstitialAdsCallBack(code, mgs);
    }
    public void FVideoCallBack(int code, string mgs)
    {
        

        if (videoAdsCallBack != null)
            videoAdsCallBack(code, mgs);
    }
    public void MobCallBack(int code, string mgs)
    {
        if (interstitialAdsCallBack != null)
            interstitialAdsCallBack(code, mgs);
    }

    public void MobVideoCallBack(int code, string mgs)
    {
        if (videoAdsCallBack != null)
            videoAdsCallBack(code, mgs);
    }
    public override void LoadInterstitialFailed(int code, string mgs)
    {
        // The incoming code is replaced by 1, so the game sees a plain failure whatever was
        // reported.
        if (interstitialAdsCallBack != null)
            interstitialAdsCallBack(1, mgs);
    }

    public override void ShowInterstitial(int type, string mgs)
    {
        // Type 1 means Facebook and 2 means Google. Any other value shows nothing, and the show
        // result is discarded.
        if (type == 1)
        {

            facebookAd.ShowInterstitial();
        }
        else if (type == 2)
        {
            googleAd.ShowInterstitial();
        }
    }

    public override void ShowVideo(int type, string mgs)
    {

        if (type == 1)
        {
            facebookAd.ShowRewardedVideo();
        }
        else if (type == 2)
        {
            googleAd.ShowRewardBasedVideo();
        }
    }
    public override void LoadVideoFaied(int code, string mgs)
    {
        if (videoAdsCallBack != null)
            videoAdsCallBack(1, mgs);
    }


    public AdPosition AdMobBannerPosition()
    {
        return ad_position;
    }
    public void FaceBookBannerPosition()
    {
        facebookAd.setAdViewPosition(fb_banner_po);
    }
    public void SetMobBannerPosition(BannerPostion po)
    {
        switch(po)
        {
            case BannerPostion.TOP:ad_position = AdPosition.Top; break;
            case BannerPostion.BOTTOM: ad_position = AdPosition.Bottom; break;
        }
    }

    public void SetFbBannerPosition(BannerPostion po)
    {
        switch (po)
        {
            case BannerPostion.TOP: fb_banner_po = AudienceNetwork.AdPosition.TOP; break;
            case BannerPostion.BOTTOM: fb_banner_po = AudienceNetwork.AdPosition.BOTTOM; break;
        }
    }
    public void ClickVideoAds(VideoAdsCallBack incallback)
    {
        videoAdsCallBack = incallback;
    }
    public void ClickInterstitialAds(InterstitialAdsCallBack callback)
    {
        interstitialAdsCallBack = callback;

    }
    public void ClickBannerAds(BannerAdsCallBack callback)
    {
        bannerAdsCallback = callback;
    }

    public void MobBannerCallBack(int code, string mgs)
    {
        if (code == 0)
        {
            Debug.Log("MobBanneLoad");
        }
        MobBannerCall(code, mgs);
        if (bannerAdsCallback != null)
            bannerAdsCallback.Invoke(code ,mgs);

    }
    public override void LoadBannerFailed(int code, string mgs)
    {
        if (bannerAdsCallback != null)
            bannerAdsCallback.Invoke(1, mgs);
    }
    public override void LoadFBBanner(string id)
    {
        facebookAd.BannerId = id;
        facebookAd.LoadBanner(fb_banner_po);
    }
    public override void LoadMobBanner(string id)
    {
        googleAd.BannerId = id;
        // The position is read at this point, so SetMobBannerPosition must be called before this
        // to take effect.
        googleAd.RequestBanner(AdMobBannerPosition());
    }

    public void CloseBanner()
    {
        // Both networks' banners are torn down, whichever one is showing.
        googleAd.DestroyBanner();
        facebookAd.CloseBanner();
    }

}
