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
			ad.Show ();
	}

	public void PlayVideo()
	{

	}

	void Awake()
	{
		// Created and loaded once in Awake; isInterstitialAvilable reads ad, so it must not be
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
