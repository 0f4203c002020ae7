using UnityEngine;
using GoogleMobileAds.Api;
using AssemblyCSharp;

public class AdmobController : MonoBehaviour, AdsInterface
{
	private InterstitialAd ad;

	private AdRequest request;

	/// <summary>
	/// Video is never offered here, so PlayVideo does nothing.
	/// </summary>
	public bool isVideoAvilable { 
		get {
			return false;
		}
	}

	public bool isInterstitialAvilable
	{
		get{ 
			return ad.IsLoaded ();
		}
	}

	public void PlayInterstitial()
	{
		if(isInterstitialAvilable)
		{
			ad.Show ();
			// An interstitial is shown once; the next one is created and loaded for the next call.
			ad = new InterstitialAd(PluginsConfiguration.adMobUnitID);
			ad.LoadAd (request);
		}
	}

	public void PlayVideo()
	{

	}

	void Awake()
	{
		// The first is created and loaded in Awake; isInterstitialAvilable reads ad, so it must not be
		// used before Awake.
		ad = new InterstitialAd(PluginsConfiguration.adMobUnitID);
		request = new AdRequest.Builder ()
			.Build();
		ad.LoadAd (request);
	}

	private void OnVideoFinished(bool adWasShown)
	{
		Plugins.instance.VideoFinished(adWasShown);
	}
}
