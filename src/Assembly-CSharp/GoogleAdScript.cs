/*
 * Wraps Google Mobile Ads for AdManager. The constructor starts the SDK and subscribes once to the
 * shared rewarded-video object. Each interstitial or banner request destroys the previous ad
 * object and builds a new one with fresh handlers. Callers set InterstitialId, VideoId or BannerId
 * before the matching request. Load, failure, not-ready, close and reward events go through
 * AdManager.instance to MobCallBack, MobVideoCallBack or MobBannerCallBack with codes 0, 4, 1, -1
 * or 2.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class GoogleAdScript
{

    public delegate void VCallBack(int code, string mg, double count);

    public delegate void ICallBack(int code, string mgs);

    public delegate void IOnAdClosed(object sender, EventArgs args);
    public delegate void IOnAdLoaded(object sender, EventArgs args);
    public delegate void IOnAdLeavingApplication(object sender, EventArgs args);


    public delegate void IOnAdFailedToLoad(object sender, EventArgs args);


    public delegate void IOnAdOpening(object sender, EventArgs args);



    private static string outputMessage = string.Empty;

    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;


    public string InterstitialId;

    public string VideoId;

    public string BannerId;


    IOnAdLoaded iAdLoaded;
    IOnAdFailedToLoad iAdFailedToLoad;
    IOnAdOpening iAdOpening;
    IOnAdClosed iAdClosed;
    IOnAdLeavingApplication iAdLeavingApplication;


    /// <summary>
    /// Rewarded-video handlers are attached here rather than per request, because
    /// RewardBasedVideoAd.Instance is one shared object. Building a second GoogleAdScript would
    /// attach them again, and every video event would then be reported twice.
    /// </summary>
    public GoogleAdScript(string appId)
    {
        // On iOS the app pauses while a full-screen ad covers it.
        MobileAds.SetiOSAppPauseOnBackground(true);
        MobileAds.Initialize(appId);
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
    }



    public void destroyInterstitial()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
    }

    public void RequesVideo()
    {
        this.RequestRewardBasedVideo();

    }

    void HandleVCallBack(int code, string mg, double count)
    {

    }

    /// <summary>
    /// Every interstitial, rewarded-video and banner load in this class uses a request built here,
    /// which registers test devices and adds a color_bg extra.
    /// </summary>
    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder()
            .AddTestDevice(AdRequest.TestDeviceSimulator)
            .AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
            .AddExtra("color_bg", "9B30FF")
            .Build();
    }

    public void RequestInterstitial()
    {

        string adUnitId = InterstitialId;

        // Clean up interstitial ad before creating a new one.
        if (this.interstitial != null)
        {
            // The old interstitial is destroyed before the field is overwritten. The handlers
            // below are attached to the new object only.
            this.interstitial.Destroy();
        }

        // Create an interstitial.
        this.interstitial = new InterstitialAd(adUnitId);

        // Register for ad events.
        this.interstitial.OnAdLoaded += HandleInterstitialLoaded;
        this.interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        this.interstitial.OnAdOpening += HandleInterstitialOpened;
        this.interstitial.OnAdClosed += HandleInterstitialClosed;
        this.interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

        // Loading is asynchronous, and the result arrives later in HandleInterstitialLoaded or
        // HandleInterstitialFailedToLoad.
        this.interstitial.LoadAd(this.CreateAdRequest());
    }

    private void RequestRewardBasedVideo()
    {

        // The shared rewarded-video object is reused for each load, so VideoId must already be
        // set.
        rewardBasedVideo.LoadAd(this.CreateAdRequest(), VideoId);
    }

    public bool ShowInterstitial()
    {
        // If no interstitial was ever requested, this returns false without a callback. Only an
        // existing but unloaded ad reports code 1 to AdManager.
        if (this.interstitial == null)
            return false;

        if (this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
            return true;
        }
        MonoBehaviour.print("Interstitial is not ready yet");
        AdManager.instance.MobCallBack(1, "not yet");
        return false;
    }
    public bool ShowRewardBasedVideo()
    {

        if (this.rewardBasedVideo == null)
            return false;

        // An unloaded video reports code 1 through MobVideoCallBack before returning false.
        if (this.rewardBasedVideo.IsLoaded())
        {
            this.rewardBasedVideo.Show();
            return true;
        }
        AdManager.instance.MobVideoCallBack(1, "not ready yet");
        MonoBehaviour.print("Reward based video ad is not ready yet");


        return false;

    }
    public void DestroyBanner()
    {
        if (bannerView != null)
            bannerView.Destroy();
    }
    public void RequestBanner(AdPosition adPosition)
    {
        // Clean up banner ad before creating a new one.
        if (this.bannerView != null)
        {
            this.bannerView.Destroy();
        }

        string adUnitId = BannerId;

        // SmartBanner fits the banner to the screen width. The banner is shown from HandleAdLoaded
        // once loading succeeds.
        this.bannerView = new BannerView(adUnitId, AdSize.SmartBanner, adPosition);

        // Register for ad events.
        this.bannerView.OnAdLoaded += HandleAdLoaded;
        this.bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        this.bannerView.OnAdOpening += HandleAdOpened;
        this.bannerView.OnAdClosed += HandleAdClosed;
        this.bannerView.OnAdLeavingApplication += HandleAdLeftApplication;
        this.bannerView.LoadAd(this.CreateAdRequest());

    }


        
    public void HandleAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
        AdManager.instance.MobBannerCallBack(0, "received");
        // Showing on load means the banner appears as soon as it is fetched, with no separate show
        // call.
        this.bannerView.Show();
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: "
                            + args.Message);
        // The SDK message is appended with no separator, so a message of "No fill" becomes
        // "FailedToLoadNo fill".
        AdManager.instance.MobBannerCallBack(4, "FailedToLoad" + args.Message);
    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
    }



    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLoaded event received");
        // Code 0 reaches the same interstitial callback that Facebook interstitials use.
        AdManager.instance.MobCallBack(0, "received");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialFailedToLoad event received with message: "
                            + args.Message);
        AdManager.instance.MobCallBack(4, "FailedToLoad" + args.Message);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosed event received");

        // Code -1 tells the game the interstitial was dismissed.
        AdManager.instance.MobCallBack(-1, "Closed");
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        AdManager.instance.MobVideoCallBack(0, "received");

        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {

        // This prefix ends in a colon, unlike the banner and interstitial handlers, so "No fill"
        // becomes "Failed:No fill".
        AdManager.instance.MobVideoCallBack(4, "Failed:" + args.Message);

        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
        // Reports -1 whenever the video is dismissed, whether or not a reward was granted.
        AdManager.instance.MobVideoCallBack(-1, "Closed");
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;

        // Code 2 carries the reward type as the message. The amount is only printed, so the game
        // cannot read it from the callback.
        AdManager.instance.MobVideoCallBack(2, type);
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }
}
