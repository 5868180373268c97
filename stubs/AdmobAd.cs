// Stand-in for the AdMob ad plug-in: serves no ad, and prints what was asked.
using System;

public class AdmobAd {
	static readonly AdmobAd instance = new AdmobAd();

	public static AdmobAd Instance() {
		return instance;
	}

	public void LoadInterstitialAd(bool isHiddenOnLoad) {
		Console.WriteLine("ad: load interstitial");
	}

	public void ShowInterstitialAd() {
		Console.WriteLine("ad: show interstitial");
	}
}
