using UnityEngine;
using AssemblyCSharp;

/// <summary>
/// The ad networks are the AdsInterface components on this object; the first one that has an ad shows it.
/// Lives across scene reloads and counts the game's sessions in "GameSession".
/// </summary>
public class Plugins : SingletonBehaviour<Plugins>
{
	public static System.Action OnVideoFinished = delegate {};

	private AdsInterface[] networks;

	void Awake()
	{
		if (!KeepAcrossLoads())
			return;
		networks = GetComponents<AdsInterface>();
		PlayerPrefs.SetInt("GameSession", PlayerPrefs.GetInt("GameSession", 0) + 1);
	}

	public void ShowVideo()
	{
		foreach (AdsInterface network in networks)
		{
			if (network.isVideoAvilable)
			{
				network.PlayVideo();
				return;
			}
		}
	}

	public void ShowInterstitial()
	{
		foreach (AdsInterface network in networks)
		{
			if (network.isInterstitialAvilable)
			{
				network.PlayInterstitial();
				return;
			}
		}
	}

	public void VideoFinished(bool adWasShown)
	{
		if (adWasShown)
		{
			OnVideoFinished();
		}
	}
}
