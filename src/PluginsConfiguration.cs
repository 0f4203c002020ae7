/// <summary>
/// The ids and keys of the SDKs. The real ones are not in the project: these placeholders are filled in for a
/// release.
/// </summary>
public static class PluginsConfiguration
{
	public static string appVersion = "1.0";
	public static string adColonyAppID = "ADCOLONY_APP_ID";
	public static string adColonyZoneID = "ADCOLONY_ZONE_ID";
	public static string adMobUnitID = "ADMOB_UNIT_ID";
	public static string chartboostAndroidAppID = "CHARTBOOST_ANDROID_APP_ID";
	public static string chartboostAndroidSignature = "CHARTBOOST_ANDROID_SIGNATURE";
	public static string chartboostiosAppID = "CHARTBOOST_IOS_APP_ID";
	public static string chartboostiosSignature = "CHARTBOOST_IOS_SIGNATURE";
	public static string chartboostAmazonAppID = "CHARTBOOST_AMAZON_APP_ID";
	public static string chartboostAmazonSignature = "CHARTBOOST_AMAZON_SIGNATURE";
	public static string flurryAppID = "FLURRY_APP_ID";
	public static string googlePublicKey = "GOOGLE_PUBLIC_KEY";
	public static string leaderboardID = "LEADERBOARD_ID";
}
