// Stands in for the Facebook Audience Network plug-in (AudienceNetwork): banner, interstitial and rewarded video ads.
// A plain stand-in written for the game's scripts; not the plug-in's code. Nothing is shown: a request
// fills at once (unless a test sets AdSettings.testNoFill) and showing an ad calls its callbacks in order.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public static class AdSettings
    {
        /// Set by a test: every ad request fails to load.
        public static bool testNoFill;

        internal const string NoFillMessage = "No fill";
    }

    public enum AdSize { BANNER_HEIGHT_50 }

    public enum AdPosition { TOP, BOTTOM, CUSTOM }

    /// What the three ad kinds share: load state, disposal.
    public abstract class AdBase
    {
        protected bool loaded;
        protected bool disposed;

        public void Register(GameObject gameObject)
        {
        }

        public bool IsValid() => loaded && !disposed;

        /// Loads at once: true when the ad filled.
        protected bool Fill(Action didLoad, Action<string> didFail)
        {
            if (disposed) return false;
            if (AdSettings.testNoFill)
            {
                loaded = false;
                didFail?.Invoke(AdSettings.NoFillMessage);
                return false;
            }
            loaded = true;
            didLoad?.Invoke();
            return true;
        }

        public virtual void Dispose()
        {
            loaded = false;
            disposed = true;
        }

        /// False for a missing or disposed ad.
        public static implicit operator bool(AdBase ad) => !(ad is null) && !ad.disposed;
    }

    public class AdView : AdBase
    {
        /// Number of banners on screen now.
        public static int showingCount;

        public Action AdViewDidLoad;
        public Action AdViewWillLogImpression;
        public Action AdViewDidClick;
        public Action<string> AdViewDidFailWithError;

        /// True while this banner is on screen.
        public bool showing;

        public AdView(string placementId, AdSize size)
        {
        }

        public void LoadAd()
        {
            Fill(AdViewDidLoad, AdViewDidFailWithError);
        }

        public bool Show(AdPosition position) => ShowBanner();

        /// At a custom height from the top.
        public bool Show(double y) => ShowBanner();

        bool ShowBanner()
        {
            if (!IsValid()) return false;
            if (!showing)
            {
                showing = true;
                showingCount++;
                AdViewWillLogImpression?.Invoke();
            }
            return true;
        }

        public override void Dispose()
        {
            if (showing)
            {
                showing = false;
                showingCount--;
            }
            base.Dispose();
        }
    }

    public class InterstitialAd : AdBase
    {
        /// Number of interstitials shown since start.
        public static int shownCount;

        public Action InterstitialAdDidLoad;
        public Action InterstitialAdWillLogImpression;
        public Action InterstitialAdDidClick;
        public Action interstitialAdDidClose;
        public Action interstitialAdActivityDestroyed;
        public Action<string> InterstitialAdDidFailWithError;

        public InterstitialAd(string placementId)
        {
        }

        public bool LoadAd() => Fill(InterstitialAdDidLoad, InterstitialAdDidFailWithError);

        /// Shown, then (the user closing it) closed.
        public bool Show()
        {
            if (!IsValid()) return false;
            loaded = false;
            shownCount++;
            InterstitialAdWillLogImpression?.Invoke();
            interstitialAdDidClose?.Invoke();
            return true;
        }
    }

    public class RewardedVideoAd : AdBase
    {
        /// Number of videos watched to the end since start.
        public static int shownCount;

        public Action RewardedVideoAdDidLoad;
        public Action RewardedVideoAdWillLogImpression;
        public Action RewardedVideoAdDidClick;
        public Action rewardedVideoAdComplete;
        public Action RewardedVideoAdDidClose;
        public Action rewardedVideoAdActivityDestroyed;
        public Action<string> RewardedVideoAdDidFailWithError;

        public RewardedVideoAd(string placementId)
        {
        }

        public bool LoadAd() => Fill(RewardedVideoAdDidLoad, RewardedVideoAdDidFailWithError);

        /// Shown, played to the end, then closed.
        public bool Show()
        {
            if (!IsValid()) return false;
            loaded = false;
            shownCount++;
            RewardedVideoAdWillLogImpression?.Invoke();
            rewardedVideoAdComplete?.Invoke();
            RewardedVideoAdDidClose?.Invoke();
            return true;
        }
    }
}
