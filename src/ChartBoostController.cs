/*
 * Exposes Chartboost rewarded videos and interstitials through AdsInterface, all at the default
 * location. Awake subscribes to the SDK events and sets app IDs and secrets for Android, iOS and
 * Amazon. Start then asks the SDK to cache the first video and interstitial. The show calls run
 * only when something is cached. Each completed or dismissed video caches the next one and reports
 * the outcome to Plugins.instance.
 */
using UnityEngine;
using System.Collections;
using ChartboostSDK;
using AssemblyCSharp;

public class ChartBoostController : MonoBehaviour, AdsInterface
{
	private void OnVideoFinished(CBLocation location, int reward)
	{
		Chartboost.cacheRewardedVideo (CBLocation.Default);
		Plugins.instance.VideoFinished(true);
	}

	/// <summary>
	/// Subscribed to didDismissRewardedVideo in Awake. It reports false to Plugins.instance.
	/// </summary>
	private void OnVideoFailed(CBLocation location)
	{
		Chartboost.cacheRewardedVideo (CBLocation.Default);
		Plugins.instance.VideoFinished (false);
	}

	/// <summary>
	/// Bound to didDisplayInterstitial, so the next interstitial is requested as soon as one is
	/// displayed.
	/// </summary>
	private void OnInterstitialFinished(CBLocation location)
	{
		Chartboost.cacheInterstitial (CBLocation.Default);
	}

	public bool isVideoAvilable {
		get {
			return Chartboost.hasRewardedVideo (CBLocation.Default);
		}
	}

	public bool isInterstitialAvilable {
		get {
			return Chartboost.hasInterstitial (CBLocation.Default);
		}
	}

	public void PlayVideo()
	{
		if (isVideoAvilable) {
			Chartboost.showRewardedVideo (CBLocation.Default);
		}
	}

	public void PlayInterstitial()
	{
		if (isInterstitialAvilable) {
			Chartboost.showInterstitial (CBLocation.Default);
		}
	}

	void Awake()
	{
		Chartboost.didCompleteRewardedVideo += OnVideoFinished;
		Chartboost.didDisplayInterstitial += OnInterstitialFinished;
		Chartboost.didDismissRewardedVideo += OnVideoFailed;
		CBSettings.Instance.SetAndroidAppId (PluginsConfiguration.chartboostAndroidAppID);
		CBSettings.Instance.SetAndroidAppSecret (PluginsConfiguration.chartboostAndroidSignature);
		CBSettings.Instance.SetIOSAppId (PluginsConfiguration.chartboostiosAppID);
		CBSettings.Instance.SetIOSAppSecret (PluginsConfiguration.chartboostiosSignature);
		CBSettings.Instance.SetAmazonAppId (PluginsConfiguration.chartboostAmazonAppID);
		CBSettings.Instance.SetAmazonAppSecret (PluginsConfiguration.chartboostAmazonSignature);
	}

	void Start()
	{
		Chartboost.cacheRewardedVideo (CBLocation.Default);
		Chartboost.cacheInterstitial (CBLocation.Default);
		StartCoroutine(chech());
	}

	/// <summary>
	/// Logs video availability every second. Each run starts its successor.
	/// </summary>
	private IEnumerator chech()
	{
		yield return new WaitForSeconds (1f);
		Debug.Log (isVideoAvilable + gameObject.name);
		StartCoroutine(chech());
	}

}
