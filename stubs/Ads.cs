// Stand-in for the game's ad wrappers, not an ad network: loading marks the interstitial loaded,
// and each ad that would show prints one line.
using System;
using System.Collections;

public static class AdsManager
{
	static bool interstitialLoaded;

	public static bool isAdmobInterstitialLoaded() => interstitialLoaded;
	public static void loadAdmobIntrestitial() => interstitialLoaded = true;
	public static void showHeyzapIntrestitial() => Console.WriteLine("ad: an interstitial would show");
}

public static class AdNetwork_Unity
{
	public static IEnumerator ShowUnityVideo()
	{
		Console.WriteLine("ad: a video would show");
		yield break;
	}
}
