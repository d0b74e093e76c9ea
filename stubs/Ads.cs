// Stand-ins for the ad networks (Unity Ads, Heyzap, StartApp): not their SDKs and no network. Each prints one
// line for each ad it shows. Unity Ads and Heyzap have no ad ready unless a test's own call sets one.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool ready;

		public static bool IsReady() => ready;

		public static void Show()
		{
			Console.WriteLine("Unity Ads: video shown");
		}
	}
}

namespace Heyzap
{
	public static class HZInterstitialAd
	{
		public static bool available;

		public static bool IsAvailable() => available;

		public static void Show()
		{
			Console.WriteLine("Heyzap: interstitial shown");
		}
	}
}

namespace StartApp
{
	/// <summary>
	/// Holds one interstitial once loadAd has run; showing it uses it up.
	/// </summary>
	public static class StartAppWrapper
	{
		public enum BannerPosition
		{
			BOTTOM,
			TOP
		}

		static bool loaded;

		public static void loadAd()
		{
			loaded = true;
		}

		/// <summary>
		/// Shows the loaded interstitial; false when none is loaded.
		/// </summary>
		public static bool showAd()
		{
			if (!loaded)
			{
				return false;
			}
			loaded = false;
			Console.WriteLine("StartApp: interstitial shown");
			return true;
		}

		/// <summary>
		/// The back press: true only when it showed an ad.
		/// </summary>
		public static bool onBackPressed(string gameObjectName) => showAd();

		public static void addBanner(BannerPosition position)
		{
			Console.WriteLine("StartApp: banner at " + position);
		}
	}
}
