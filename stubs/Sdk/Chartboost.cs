// Stand-in for the Chartboost SDK (ad network): a cached ad is there until shown; showing a rewarded video plays
// it to the end (didCompleteRewardedVideo, then didDismissRewardedVideo), showing an interstitial displays it.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
	public class CBLocation
	{
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public static readonly CBLocation Default = new CBLocation("Default");
		public override string ToString() => name;
	}

	public class CBSettings
	{
		public static readonly CBSettings Instance = new CBSettings();
		public readonly Dictionary<string, string> ids = new Dictionary<string, string>();
		public void SetAndroidAppId(string id) => ids["androidAppId"] = id;
		public void SetAndroidAppSecret(string secret) => ids["androidAppSecret"] = secret;
		public void SetIOSAppId(string id) => ids["iosAppId"] = id;
		public void SetIOSAppSecret(string secret) => ids["iosAppSecret"] = secret;
		public void SetAmazonAppId(string id) => ids["amazonAppId"] = id;
		public void SetAmazonAppSecret(string secret) => ids["amazonAppSecret"] = secret;
	}

	public static class Chartboost
	{
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didDisplayInterstitial;
		static readonly HashSet<CBLocation> videos = new HashSet<CBLocation>(), interstitials = new HashSet<CBLocation>();

		public static void cacheRewardedVideo(CBLocation location) => videos.Add(location);
		public static void cacheInterstitial(CBLocation location) => interstitials.Add(location);
		public static bool hasRewardedVideo(CBLocation location) => videos.Contains(location);
		public static bool hasInterstitial(CBLocation location) => interstitials.Contains(location);

		public static void showRewardedVideo(CBLocation location)
		{
			if (!videos.Remove(location)) return;
			UnityEngine.Debug.Log("Chartboost video played");
			didCompleteRewardedVideo?.Invoke(location, 1);
			didDismissRewardedVideo?.Invoke(location);
		}

		public static void showInterstitial(CBLocation location)
		{
			if (!interstitials.Remove(location)) return;
			UnityEngine.Debug.Log("Chartboost interstitial shown");
			didDisplayInterstitial?.Invoke(location);
		}

		internal static void Reset()
		{
			videos.Clear();
			interstitials.Clear();
			didCompleteRewardedVideo = null;
			didDismissRewardedVideo = null;
			didDisplayInterstitial = null;
		}
	}
}
