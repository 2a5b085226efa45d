// Stand-in for the game's ad layer (banners and interstitials of an ad network that can't be had here):
// each call prints which ad it shows or removes.
using System.Runtime.CompilerServices;
using UnityEngine;

public static class AdsScript
{
	static void Say ([CallerMemberName] string call = "")
	{
		Engine.Say ("ads " + call);
	}

	public static void ShowTopLeftBanner () => Say ();
	public static void ShowTopRightBanner () => Say ();
	public static void ShowBottomLeftBanner () => Say ();
	public static void ShowBottomRightBanner () => Say ();
	public static void ShowCenterBanner () => Say ();
	public static void ShowAdmob () => Say ();
	public static void LevelFailCall () => Say ();
	public static void LevelCompleteCall () => Say ();
	public static void RemoveTopLeftBanner () => Say ();
	public static void RemoveTopRightBanner () => Say ();
	public static void RemoveBottomLeftBanner () => Say ();
	public static void RemoveBottomRightBanner () => Say ();
	public static void RemoveCenterBanner () => Say ();
	public static void RemoveCenterNativeAd () => Say ();
	public static void RemoveAllAds () => Say ();
}
