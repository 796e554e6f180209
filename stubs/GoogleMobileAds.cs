// Stands in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): banner, interstitial and rewarded video ads.
// A plain stand-in written for the game's scripts; not the plug-in's code. Nothing is shown: a request
// fills at once (unless a test sets MobileAds.testNoFill) and showing an ad raises its events in order.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// Set by a test: every ad request fails to load.
        public static bool testNoFill;

        /// Starts the SDK afresh: a new rewarded video instance, with no listeners.
        public static void Initialize(string appId)
        {
            RewardBasedVideoAd.instance = new RewardBasedVideoAd();
        }

        public static void SetiOSAppPauseOnBackground(bool pause)
        {
        }

        internal const string NoFillMessage = "No fill";
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;

            public Builder AddExtra(string key, string value) => this;

            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        /// Full screen width, height chosen by the device.
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class BannerView
    {
        /// Number of banners on screen now.
        public static int showingCount;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// True while this banner is on screen.
        public bool showing;
        bool loaded;
        bool destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        /// A banner that fills is shown at once.
        public void LoadAd(AdRequest request)
        {
            if (destroyed) return;
            if (MobileAds.testNoFill)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = MobileAds.NoFillMessage });
                return;
            }
            loaded = true;
            SetShowing(true);
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!destroyed && loaded) SetShowing(true);
        }

        public void Destroy()
        {
            SetShowing(false);
            loaded = false;
            destroyed = true;
        }

        void SetShowing(bool value)
        {
            if (showing == value) return;
            showing = value;
            showingCount += value ? 1 : -1;
        }
    }

    public class InterstitialAd
    {
        /// Number of interstitials shown since start.
        public static int shownCount;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        bool loaded;
        bool destroyed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            if (destroyed) return;
            if (MobileAds.testNoFill)
            {
                loaded = false;
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = MobileAds.NoFillMessage });
                return;
            }
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded && !destroyed;

        /// Opens, and (the user closing it) closes.
        public void Show()
        {
            if (!IsLoaded()) return;
            loaded = false;
            shownCount++;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
            destroyed = true;
        }
    }

    public class RewardBasedVideoAd
    {
        internal static RewardBasedVideoAd instance = new RewardBasedVideoAd();

        /// Number of videos watched to the end since start.
        public static int shownCount;

        public static RewardBasedVideoAd Instance => instance;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        bool loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (MobileAds.testNoFill)
            {
                loaded = false;
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = MobileAds.NoFillMessage });
                return;
            }
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        /// Opens, plays to the end (reward), and closes.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            shownCount++;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
