using UnityEngine;
using StartApp;

/// <summary>
/// The scene's StartApp banner and interstitials, reached as AdsManager.Instance.
/// </summary>
public class AdsManager : MonoBehaviour
{
	public static AdsManager Instance;

	private void Awake()
	{
		Instance = this;
		StartAppWrapper.loadAd();
	}

	public void ShowSmartBannerAtTop()
	{
		StartAppWrapper.addBanner(StartAppWrapper.BannerPosition.TOP);
	}

	/// <summary>
	/// Shows StartApp's interstitial, then loads the next one.
	/// </summary>
	public void ShowStartApp()
	{
		StartAppWrapper.showAd();
		StartAppWrapper.loadAd();
	}

	public void ShowInterstitial()
	{
		ShowStartApp();
	}
}
