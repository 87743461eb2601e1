// Stand-in for Prime31's AdMob plug-in (ad service): no ads are fetched; the host shows the banner on its
// screen, and an interstitial that would show is printed.
public enum AdMobAndroidAd { smartBanner }

public enum AdMobAdPlacement { bottomCenter }

public static class AdMobAndroid {
	public static bool banner;
	static bool interstitialLoaded;

	public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement) => banner = true;
	public static void destroyBanner() => banner = false;
	public static void requestInterstital(string adUnitId) => interstitialLoaded = true;
	public static bool isInterstitalReady() => interstitialLoaded;

	public static void displayInterstital() {
		interstitialLoaded = false;
		UnityEngine.Debug.Log("interstitial ad shown");
	}
}
