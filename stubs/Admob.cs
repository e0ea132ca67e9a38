// Stand-in for the AdMob service (admob): an advert loads at once, and showing one raises the events that a real one would.
using UnityEngine;

namespace admob
{
    public class AdSize
    {
        public int width, height;
        public AdSize(int width, int height) { this.width = width; this.height = height; }
    }

    public class AdmobEvent
    {
        public const string onAdLoaded = "onAdLoaded";
        public const string onAdFailedToLoad = "onAdFailedToLoad";
        public const string onAdClosed = "onAdClosed";
        public const string onRewarded = "onRewarded";
    }

    public class Admob
    {
        internal static Admob instance;
        public event System.Action<string, string> bannerEventHandler;
        public event System.Action<string, string> interstitialEventHandler;
        public event System.Action<string, string> rewardedVideoEventHandler;
        public event System.Action<string, string> nativeBannerEventHandler;
        bool interstitialLoaded;
        bool rewardedVideoLoaded;

        public static Admob Instance()
        {
            if (instance == null) instance = new Admob();
            return instance;
        }

        public void initSDK(string appId) { Debug.Log("Admob: initSDK " + appId); }
        public void initAdmob(string bannerId, string interstitialId) { Debug.Log("Admob: initAdmob " + bannerId + " " + interstitialId); }

        public void loadInterstitial()
        {
            // The advert counts as loaded inside this call and onAdLoaded fires before it returns;
            // the real SDK loads over the network and reports later.
            interstitialLoaded = true;
            interstitialEventHandler?.Invoke(AdmobEvent.onAdLoaded, "");
        }

        public bool isInterstitialReady() { return interstitialLoaded; }

        public void showInterstitial()
        {
            if (!interstitialLoaded) return;
            interstitialLoaded = false;
            Debug.Log("Admob: interstitial shown");
            interstitialEventHandler?.Invoke(AdmobEvent.onAdClosed, "");
        }

        public void loadRewardedVideo(string unitId)
        {
            rewardedVideoLoaded = true;
            rewardedVideoEventHandler?.Invoke(AdmobEvent.onAdLoaded, "");
        }

        public bool isRewardedVideoReady() { return rewardedVideoLoaded; }

        public void showRewardedVideo()
        {
            if (!rewardedVideoLoaded) return;
            rewardedVideoLoaded = false;
            Debug.Log("Admob: rewarded video shown");
            // Every show grants the reward "1" and then closes, whereas a real rewarded video
            // grants it only when watched through.
            rewardedVideoEventHandler?.Invoke(AdmobEvent.onRewarded, "1");
            rewardedVideoEventHandler?.Invoke(AdmobEvent.onAdClosed, "");
        }

        public void showBannerRelative(AdSize size, int position, int marginY, string instanceName)
        {
            Debug.Log("Admob: banner " + instanceName + " shown " + size.width + "x" + size.height + " at " + position);
            bannerEventHandler?.Invoke(AdmobEvent.onAdLoaded, instanceName);
        }

        public void showNativeBannerRelative(AdSize size, int position, int marginY, string unitId, string instanceName)
        {
            Debug.Log("Admob: native banner " + instanceName + " shown " + size.width + "x" + size.height + " at " + position);
            nativeBannerEventHandler?.Invoke(AdmobEvent.onAdLoaded, instanceName);
        }

        public void removeBanner(string instanceName) { Debug.Log("Admob: banner " + instanceName + " removed"); }
    }
}
