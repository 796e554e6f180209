using AudienceNetwork;
using UnityEngine;

/// <summary>
/// Wraps Audience Network banner, interstitial and rewarded video units. Every event is reported
/// through AdManager.instance, so InitAd must have run first.
/// </summary>
public class FaceBookAdScript
{
    // The ad view object
    private AdView adView;

    // Current banner ad position
    private AdPosition currentAdViewPosition;

    // Current screen orientation
    private ScreenOrientation currentScreenOrientation;

    // full screen ad
    private InterstitialAd interstitialAd;
    private RewardedVideoAd rewardedVideoAd;

    private bool isInterstitialLoaded;
    private bool isVideoLoaded;
    private bool didClose;

    public string InterstitialId;
    public  string VideoId;
    public string BannerId;

    public FaceBookAdScript()
    {


    }

    public void CloseBanner()
    {
        if(adView)
        adView.Dispose();
    }
    // Call this function to load a banner ad
    public void LoadBanner(AdPosition po)
    {

        // Only one banner is kept at a time; the old view is disposed before the field is
        // replaced.
        if (adView)
            adView.Dispose(); // Dispose of any banner ad currently loaded before loading a new one
        // Create a banner's ad view with a unique placement ID (generate your own on the Facebook app settings).
        // Use different ID for each ad placement in your app.
        adView = new AdView(BannerId, AdSize.BANNER_HEIGHT_50);


        // Add the ad view to your object.
        adView.Register(AdManager.instance.gameObject);

        //Set the listeners for the banner's events.
        adView.AdViewDidLoad = delegate ()
        {
            currentScreenOrientation = Screen.orientation;
            Debug.Log("Banner loaded.");
            // Listeners test for code 0; the message text is not checked anywhere in this code.
            AdManager.instance.FBannerCallBack(0, "Interstitial ad loaded");


            // The position is applied only after a successful load. It uses the value captured
            // when LoadBanner was called, not a later SetFbBannerPosition.
            setAdViewPosition(po);

        };
        adView.AdViewDidFailWithError = delegate (string error) {
            Debug.Log("Banner failed to load with error: " + error);
            // Code 4 marks a load failure, with the raw SDK error as the message.
            AdManager.instance.FBannerCallBack(4, error);


        };
        adView.AdViewWillLogImpression = delegate () {
            Debug.Log("Banner logged impression.");
        };
        adView.AdViewDidClick = delegate () {
            Debug.Log("Banner clicked.");
        };

        // Initiate a request to load an ad.

        adView.LoadAd();

    }

    // Call this function to position a banner ad
    public void setAdViewPosition(AdPosition adPosition)
    {
        // adView must exist, so call this only after LoadBanner. Values outside the three cases
        // show nothing but are still recorded below.
        switch (adPosition)
        {
            case AdPosition.TOP:
                {
                    adView.Show(AdPosition.TOP);
                    break;
                }
            case AdPosition.BOTTOM:
                {
                    adView.Show(AdPosition.BOTTOM);
                    break;
                }
            case AdPosition.CUSTOM:
                {

                    adView.Show(100d);


                    break;
                }
        }

        currentAdViewPosition = adPosition;
    }

    // Destroy the banner ad
    public void OnDestroyBanner()
    {
        if (adView)
            adView.Dispose();
        Debug.Log("AdViewTest was destroyed!");
    }

    public void LoadInterstitial()
    {
        // Create the interstitial unit with a placement ID (generate your own on the Facebook app settings).
        // Use different ID for each ad placement in your app.
        interstitialAd = new InterstitialAd(InterstitialId);

        // Add the ad unit to your GameObject.
        interstitialAd.Register(AdManager.instance.gameObject);

        // Set delegates to get notified on changes or when the user interacts with the ad.
        interstitialAd.InterstitialAdDidLoad = delegate () {
            Debug.Log("Interstitial ad loaded.");

            // Show reads this flag, not the SDK, so it is set only here on a successful load.
            isInterstitialLoaded = true;
            didClose = false;
            AdManager.instance.FCallBack(0, "Interstitial ad loaded");

        };
        interstitialAd.InterstitialAdDidFailWithError = delegate (string error) {
            Debug.Log("Interstitial ad failed to load with error: " + error);


            AdManager.instance.FCallBack(4, error);
        };
        interstitialAd.InterstitialAdWillLogImpression = delegate () {
            Debug.Log("Interstitial ad logged impression.");
        };
        interstitialAd.InterstitialAdDidClick = delegate () {
            Debug.Log("Interstitial ad clicked.");
        };
        interstitialAd.interstitialAdDidClose = delegate () {

            // Listeners hear -1 before the unit is disposed. The field is not cleared, so a later
            // show takes the not-loaded branch and reports code 1.
            AdManager.instance.FCallBack(-1, "Closed");

            didClose = true;
            if (interstitialAd != null)
            {
                interstitialAd.Dispose();
            }
        };
        interstitialAd.interstitialAdActivityDestroyed = delegate () {
            if (!didClose)
            {
                Debug.Log("Interstitial activity destroyed without being closed first.");
                Debug.Log("Game should resume.");
            }
        };

        // Initiate the request to load the ad.
        interstitialAd.LoadAd();
    }

    public bool ShowInterstitial()
    {
        // If nothing was ever loaded, this returns false without any callback.
        if (interstitialAd == null)
            return false;
        if (isInterstitialLoaded)
        {
            interstitialAd.Show();
            // Cleared on show so each load is shown at most once; another LoadInterstitial is
            // needed before the next show.
            isInterstitialLoaded = false;
            return true;

        }
        // The unit was created but is not loaded yet, or was already shown.
        AdManager.instance.FCallBack(1, "not yet");
        return false;
    }

    // Call this function to clean up ads
    private void OnDestroy()
    {
        if (interstitialAd != null)
        {
            interstitialAd.Dispose();
        }

        Debug.Log("InterstitialAdTest was destroyed!");

        if (rewardedVideoAd != null)
        {
            rewardedVideoAd.Dispose();
        }

        Debug.Log("RewardedVideoAdTest was destroyed!");
    }

    public void LoadRewardedVideo()
    {

        // Create the rewarded video unit with a placement ID (generate your own on the Facebook app settings).
        // Use different ID for each ad placement in your app.
        rewardedVideoAd = new RewardedVideoAd(VideoId);

        // Add the ad unit to your GameObject.
        rewardedVideoAd.Register(AdManager.instance.gameObject);

        // Set delegates to get notified on changes or when the user interacts with the ad.
        rewardedVideoAd.RewardedVideoAdDidLoad = delegate () {
            Debug.Log("RewardedVideo ad loaded.");

            // Same rule as the interstitial flag: only a successful load lets ShowRewardedVideo
            // play.
            isVideoLoaded = true;
            didClose = false;
            AdManager.instance.FVideoCallBack(0, "loaded");

        };
        rewardedVideoAd.RewardedVideoAdDidFailWithError = delegate (string error) {
            Debug.Log("RewardedVideo ad failed to load with error: " + error);


            // The message carries an "error: " prefix, unlike the interstitial failure.
            AdManager.instance.FVideoCallBack(4, "error: " + error);
        };
        rewardedVideoAd.RewardedVideoAdWillLogImpression = delegate () {
            Debug.Log("RewardedVideo ad logged impression.");
        };
        rewardedVideoAd.RewardedVideoAdDidClick = delegate () {
            Debug.Log("RewardedVideo ad clicked.");
        };

        rewardedVideoAd.rewardedVideoAdComplete = delegate () {
            // Code 2 tells the game the reward was earned; a close alone (-1) does not.
            AdManager.instance.FVideoCallBack(2, "Complete");
        };

        rewardedVideoAd.RewardedVideoAdDidClose = delegate () {
            Debug.Log("Rewarded video ad did close.");

            AdManager.instance.FVideoCallBack(-1, "Closed");
            didClose = true;
            if (rewardedVideoAd != null)
            {
                rewardedVideoAd.Dispose();
            }
        };
        rewardedVideoAd.rewardedVideoAdActivityDestroyed = delegate () {
            if (!didClose)
            {
                Debug.Log("Rewarded video activity destroyed without being closed first.");
                Debug.Log("Game should resume. User should not get a reward.");
            }
        };

        // Initiate the request to load the ad.
        rewardedVideoAd.LoadAd();
    }

    public bool ShowRewardedVideo()
    {
        if (rewardedVideoAd == null)
            return false;
        if (isVideoLoaded)
        {
            rewardedVideoAd.Show();
            isVideoLoaded = false;
            return true;
        }
        // Same rules as ShowInterstitial: a null unit gives a silent false, otherwise code 1 goes
        // to the video listener.
        AdManager.instance.FVideoCallBack(1, "not yet");
        return false;
    }
}
