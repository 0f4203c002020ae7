/*
 * Starts a Flurry analytics session in Awake, tagged with the device's unique identifier, and
 * offers static helpers that log plain or timed events and end timed ones.
 */
using UnityEngine;
using AssemblyCSharp;

public class FlurryController : MonoBehaviour
{
	void Awake()
	{
		Prime31.FlurryAnalytics.startSession(PluginsConfiguration.flurryAppID, false);
		Prime31.FlurryAnalytics.setUserID(SystemInfo.deviceUniqueIdentifier);
	}

	public static void LogEvent(string eventName, bool timed = false)
	{
		Prime31.FlurryAnalytics.logEvent(eventName, timed);
		Debug.Log("Send: " + eventName);
	}

	public static void EndEvent(string eventName)
	{
		Prime31.FlurryAnalytics.endTimedEvent (eventName);
		Debug.Log ("End: " + eventName);
	}

}
