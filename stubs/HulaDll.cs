// Stands in for HulaDll.IAdManager, the ad-mediation base class (a MonoBehaviour) that the game's AdManager overrides.
// A plain stand-in written for the game's scripts; not the maker's code.
using System.Collections.Generic;
using UnityEngine;

namespace HulaDll
{
    public abstract class IAdManager : MonoBehaviour
    {
        /// The code a banner callback carries when the banner failed to load.
        const int BannerFailedCode = 4;

        /// Seconds an ad request may take.
        public float TotalTime = 10f;
        public float TimeOut;

        public string googleAppId_Android;

        /// Ad unit ids per network and kind, as set in the Inspector.
        public List<string> fbInterstitials_Android = new List<string>();
        public List<string> mobInterstitials_Android = new List<string>();
        public List<string> fbVideos_Android = new List<string>();
        public List<string> mobVideos_Android = new List<string>();
        public List<string> mobBanner_Android = new List<string>();
        public List<string> fbBanner_Android = new List<string>();

        /// The ids in use (InitAd sets them from the platform's lists).
        public List<string> fbInterstitials = new List<string>();
        public List<string> mobInterstitials = new List<string>();
        public List<string> fbVideos = new List<string>();
        public List<string> mobVideos = new List<string>();
        public List<string> mobBanners = new List<string>();
        public List<string> fbBanners = new List<string>();

        /// Set while a banner of the other network is loading in place of a failed one.
        bool bannerFallback;

        public abstract void InitAd();
        public abstract bool IsShowInterstitial();
        public abstract bool IsShowVideo();
        public abstract void LoadFBInterstitia(string id);
        public abstract void LoadFBVideo(string id);
        public abstract void LoadMobInterstitia(string id);
        public abstract void LoadMobVideo(string id);
        public abstract void LoadFBBanner(string id);
        public abstract void LoadMobBanner(string id);
        public abstract void LoadInterstitialFailed(int code, string mgs);
        public abstract void LoadVideoFaied(int code, string mgs);
        public abstract void LoadBannerFailed(int code, string mgs);
        public abstract void ShowInterstitial(int type, string mgs);
        public abstract void ShowVideo(int type, string mgs);

        /// A Facebook banner's result: a failed one falls back to an AdMob banner.
        public void FBBannerCall(int code, string mgs)
        {
            if (code == BannerFailedCode) Fallback(mobBanners, LoadMobBanner);
        }

        /// An AdMob banner's result: a failed one falls back to a Facebook banner.
        public void MobBannerCall(int code, string mgs)
        {
            if (code == BannerFailedCode) Fallback(fbBanners, LoadFBBanner);
        }

        /// Loads the other network's first banner id, once: a fallback that fails too ends there.
        void Fallback(List<string> ids, System.Action<string> load)
        {
            if (bannerFallback || ids == null) return;
            string id = ids.Find(s => !string.IsNullOrEmpty(s));
            if (id == null) return;
            bannerFallback = true;
            try
            {
                load(id);
            }
            finally
            {
                bannerFallback = false;
            }
        }
    }
}
