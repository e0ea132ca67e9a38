/*
 * Bridges to Java methods on the current Android activity for banners, vibration and a second ad
 * type. Each call looks up UnityPlayer.currentActivity and invokes a named Java method on it.
 * Start requests the first load. CPBack fires the stored callback and then loads again.
 */
using UnityEngine;

public class CallGDT : MonoBehaviour
{
	public static CallGDT Instance;
	/// <summary>
	/// Unlike in CallAdmob, this callback isn't cleared after firing, so it stays until replaced.
	/// </summary>
	private GDTCallback _gdt_callback = null;
	
	void Awake ()
	{
        Instance = this;
		
		_gdt_callback = null;
	}
	
	void Start()
	{
		LoadCP();
	}
	
	public void SetCallback(GDTCallback call)
	{
		_gdt_callback = call;
	}

	/// <summary>
	/// Has no platform guard, so callers must use it only on Android.
	/// </summary>
	public void ShowBanner()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("showBannerAd");
	}
	
	/// <summary>
	/// The time string is passed through unchanged; any platform other than Android does nothing.
	/// </summary>
	public void SetVibrator(string vibratorTime)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("SetVibrator",vibratorTime);
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{

		}
	}

	public void HideBanner()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("hideBannerAd");
	}

	public void LoadCP()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("LoadCP");
		}
	}
	
	/// <summary>
	/// Returns the boolean from the Java method and has no platform guard.
	/// </summary>
	public bool IsHaveCP()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
	    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		return jo.Call<bool>("GetHaveCP");
	}

	public void ShowCP()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		// Passes this GameObject's name as the Java call's argument.
		jo.Call("ShowCP", this.gameObject.name);
	}

	/// <summary>
	/// The string argument isn't read; the callback fires if set, then the next ad is requested.
	/// </summary>
	public void CPBack(string str)
	{
        if (_gdt_callback != null)
        {
            _gdt_callback(GDTType.Interstitial);

        }
		LoadCP();
	}
}
