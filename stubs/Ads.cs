// Stand-in for the ad service's SDK: ConsoliAds holds the app's bundle identifier and builds the
// store and publisher page URLs from it; ConsoliPELDERIXUtills prints the ads it would show, until
// removeAds() is called, and the screens it would log.
using System;
using UnityEngine;

public class ConsoliAds {
	public static readonly ConsoliAds Instance = new ConsoliAds ();
	public string bundleIdentifier;

	public string RateUsURL () {
		return "market://details?id=" + bundleIdentifier;
	}

	public string MoreFunURL () {
		return "market://search?q=pub:" + bundleIdentifier.Split ('.')[1];
	}
}

namespace IGSS {
	public static class ConsoliPELDERIXUtills {
		// Kept in PlayerPrefs, as the service keeps the purchase between launches.
		const string AdsRemoved = "ConsoliAds.AdsRemoved";

		public static void showAd (int n) {
			if (PlayerPrefs.GetInt (AdsRemoved) == 0)
				Console.WriteLine ("Ad: interstitial " + n);
		}

		public static void showBanner () {
			if (PlayerPrefs.GetInt (AdsRemoved) == 0)
				Console.WriteLine ("Ad: banner");
		}

		public static void removeAds () {
			PlayerPrefs.SetInt (AdsRemoved, 1);
		}

		public static void logScreen (string name) {
			Console.WriteLine ("Screen: " + name);
		}
	}
}
