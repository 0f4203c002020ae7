// Stand-in for the AdColony SDK (video ad network): a configured zone has a video; showing it plays it to the
// end and reports it through OnVideoFinished.
using System;
using System.Collections.Generic;

public static class AdColony
{
	public static Action<bool> OnVideoFinished;
	static readonly HashSet<string> zones = new HashSet<string>();

	public static void Configure(string appVersion, string appId, string[] zoneIds) => zones.UnionWith(zoneIds);
	public static bool IsVideoAvailable(string zoneId) => zones.Contains(zoneId);

	public static bool ShowVideoAd(string zoneId)
	{
		bool shown = IsVideoAvailable(zoneId);
		UnityEngine.Debug.Log("AdColony video " + (shown ? "played" : "not available"));
		OnVideoFinished?.Invoke(shown);
		return shown;
	}

	internal static void Reset() { zones.Clear(); OnVideoFinished = null; }
}
