// Stand-in for the Google Mobile Ads SDK (AdMob): an interstitial is there once loaded, and showing it uses it up.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class InterstitialAd
	{
		readonly string unitId;
		bool loaded;
		public InterstitialAd(string adUnitId) { unitId = adUnitId; }
		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() => loaded;

		public void Show()
		{
			UnityEngine.Debug.Log("AdMob interstitial shown: " + unitId);
			loaded = false;
		}
	}
}
