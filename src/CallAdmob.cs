/*
 * Wraps the AdMob plugin for the scene. On Start it subscribes event handlers, initializes the SDK
 * with the app and ad unit ids, and preloads an interstitial and a rewarded video. Callers check
 * readiness or ask for a show; when an ad isn't ready, these methods start a new load and return
 * false. Plugin events come back through the private handlers, which log them and, on close or
 * reward, fire the one-shot callback set with SetCallback and reload the ad.
 */
using UnityEngine;
using admob;

public class CallAdmob : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to whichever instance woke last; other scripts reach this wrapper through it.
	/// </summary>
	public static CallAdmob Instance;
	/// <summary>
	/// Assigned only in initAdmob during Start, so any public method called before Start runs
	/// dereferences null and throws.
	/// </summary>
	private Admob _ad;

	/// <summary>
	/// One-shot listener. DoAdmobCallback invokes it at most once and then clears it, so callers
	/// must set it again before each ad they want to hear back from.
	/// </summary>
	private AdmobCallback _admob_callback = null;

	private string _app_id = string.Empty;
	private string _banner_id = string.Empty;
	private string _interstitial_id = string.Empty;
	private string _rewarded_video_id = string.Empty;
	private string _native_banner_id = string.Empty;

	// Use this for initialization
	void Awake () 
	{
        Instance = this;

		// Drops any listener left over, so nothing fires until SetCallback is called.
		_admob_callback = null;
	}
	void Start()
	{
		initAdmob();
	}

	private void initAdmob()
	{
		_app_id = "ca-app-pub-XXXXXXXXXXXXXXXX~APP_ID";
		_banner_id = "ca-app-pub-XXXXXXXXXXXXXXXX/BANNER_AD_UNIT";
		_interstitial_id = "ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_AD_UNIT";
		_rewarded_video_id = "ca-app-pub-XXXXXXXXXXXXXXXX/REWARDED_AD_UNIT";
		_native_banner_id = "ca-app-pub-XXXXXXXXXXXXXXXX/REWARDED_AD_UNIT";

		// Handlers are subscribed before initialization and the preloads below, so events raised
		// by those first loads reach them.
		_ad = Admob.Instance ();
		_ad.bannerEventHandler += onBannerEvent;
		_ad.interstitialEventHandler += onInterstitialEvent;
		_ad.rewardedVideoEventHandler += onRewardedVideoEvent;
        _ad.nativeBannerEventHandler += onNativeBannerEvent;

        _ad.initSDK (_app_id);
		// The banner and interstitial unit ids are given once at init, but the rewarded unit id is
		// passed on every rewarded load.
		_ad.initAdmob (_banner_id, _interstitial_id);

		// you can load your ad in advanced.
		_ad.loadInterstitial ();
		_ad.loadRewardedVideo (_rewarded_video_id);
	}

	/// <summary>
	/// Replaces any pending listener, so only one can be waiting at a time.
	/// </summary>
	public void SetCallback(AdmobCallback call)
	{
		_admob_callback = call;
	}

	public void showBannerRelative(AdSize size, int pos)
	{
		// you can set a tag for each banner.
		// you can use only one banner now for admob limits.
		_ad.showBannerRelative (size, pos, 0, "defaultBanner");
	}

	public void showBannerRelative(int width, int height, int pos)
	{
		// Same as the overload above, with the size built from the given width and height.
		_ad.showBannerRelative (new AdSize(width, height), pos, 0, "defaultBanner");
	}

    public void showNativeBannerRelative(int width, int height, int pos)
    {
        // Uses its own tag, "defaultNativeBanner", so hideBannerRelative, which removes only
        // "defaultBanner", does not take this one down.
        _ad.showNativeBannerRelative(new AdSize(width, height), pos, 0, _native_banner_id, "defaultNativeBanner");
    }
    public void hideBannerRelative()
	{
		_ad.removeBanner ("defaultBanner");
	}
	/// <summary>
	/// A not-ready answer starts a load first, and the returned value is the readiness reported
	/// after that request.
	/// </summary>
	public bool isInterstitialReady()
	{
		if(!_ad.isInterstitialReady())
		{
			_ad.loadInterstitial ();
		}
		
		return _ad.isInterstitialReady ();
	}
	/// <summary>
	/// Returns true only when the ad was shown. It returns false without loading when the
	/// remove-ads flag is saved, and returns false after starting a load when the ad isn't ready.
	/// </summary>
	public bool showInterstitial()
	{
		if(DataSave.GetIsRemoveAD())
		{
			return false;
		}
		
		if (_ad.isInterstitialReady ()) 
		{
			_ad.showInterstitial ();
			return true;
		} 
		else 
		{
			_ad.loadInterstitial ();
			return false;
		}
	}

	public bool isRewardedVideoReady()
	{
		if(!_ad.isRewardedVideoReady())
		{
			_ad.loadRewardedVideo (_rewarded_video_id);
		}
		
		return _ad.isRewardedVideoReady ();
	}

	/// <summary>
	/// Has no remove-ads check, so rewarded videos still show after ads were removed.
	/// </summary>
	public bool showRewardedVideo()
	{
		if (_ad.isRewardedVideoReady ()) 
		{
			_ad.showRewardedVideo ();
			return true;
		} 
		else 
		{
			_ad.loadRewardedVideo (_rewarded_video_id);
			return false;
		}
	}

	private void onBannerEvent (string eventName, string msg) 
	{
		Debug.Log ("CallAdmob : onBannerEvent---" + eventName + "   " + msg);
	}

	private void onInterstitialEvent (string eventName, string msg) 
	{
		Debug.Log ("CallAdmob : onInterstitialEvent---" + eventName + "   " + msg);
		if(eventName == AdmobEvent.onAdFailedToLoad)
		{
		}
		// Closing notifies the listener and preloads the next interstitial, so a later
		// showInterstitial can succeed.
		if(eventName == AdmobEvent.onAdClosed)
		{
			DoAdmobCallback(AdmobType.Interstitial);
			_ad.loadInterstitial();
		}
	}

	private void onRewardedVideoEvent (string eventName, string msg) 
	{
		Debug.Log ("CallAdmob : onRewardedVideoEvent---" + eventName + "  rewarded: " + msg);
		if(eventName == AdmobEvent.onAdFailedToLoad)
		{
		}
		// Whichever of close or reward arrives first consumes the one-shot listener, and the later
		// event finds it null.
		if(eventName == AdmobEvent.onAdClosed)
		{
			DoAdmobCallback(AdmobType.Interstitial);
			// Reloads after close so the next showRewardedVideo has an ad ready.
			_ad.loadRewardedVideo (_rewarded_video_id);
		}
		if(eventName == AdmobEvent.onRewarded)
		{
			DoAdmobCallback(AdmobType.RewardedVideo);
		}
	}

    private void onNativeBannerEvent(string eventName, string msg)
    {
        Debug.Log("CallAdmob : onAdmobNativeBannerEvent---" + eventName + "   " + msg);
    }

    private void DoAdmobCallback(AdmobType type)
	{
		// The listener is cleared right after it is invoked, so repeated events for one ad reach
		// it only once.
		if(_admob_callback != null)
		{
			_admob_callback(type);
			_admob_callback = null;
		}
	}
}
