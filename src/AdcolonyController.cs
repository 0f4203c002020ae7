/*
 * Wraps the AdColony plugin behind AdsInterface and offers only video ads: interstitials always
 * report unavailable and do nothing. Awake routes the finish callback to Plugins.instance and
 * configures the SDK with one zone.
 */
using UnityEngine;
using System.Collections;
using AssemblyCSharp;

public class AdcolonyController : MonoBehaviour, AdsInterface
{

	public bool isVideoAvilable
	{
		get
		{
			return AdColony.IsVideoAvailable(PluginsConfiguration.adColonyZoneID);
		}
	}

	public bool isInterstitialAvilable
	{
		get{
			return false;
		}
	}

	public void PlayVideo()
	{
		Debug.Log("adcolony test");
		if (isVideoAvilable)
		{

			Debug.Log("adcolony reklama");
			AdColony.ShowVideoAd(PluginsConfiguration.adColonyZoneID);
		}
	}

	public void PlayInterstitial()
	{

	}

	// Use this for initialization
	void Awake() {
		AdColony.OnVideoFinished = OnVideoFinished; 
		AdColony.Configure(PluginsConfiguration.appVersion, PluginsConfiguration.adColonyAppID, new string[] { PluginsConfiguration.adColonyZoneID });
		StartCoroutine(chech());
	}

	private void OnVideoFinished(bool adWasShown)
	{
		Plugins.instance.VideoFinished(adWasShown);
	}

	/// <summary>
	/// Logs video availability once a second. Each run starts the next run before it ends.
	/// </summary>
	private IEnumerator chech()
	{
		yield return new WaitForSeconds (1f);
		Debug.Log (isVideoAvilable + gameObject.name);
		StartCoroutine(chech());
	}
}
