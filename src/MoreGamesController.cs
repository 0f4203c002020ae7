using UnityEngine;
using System.Collections;

/// <summary>
/// Downloads the more-games feed (the game's link and icon) from url; one lives across scene reloads.
/// </summary>
public class MoreGamesController : SingletonBehaviour<MoreGamesController>
{
	[System.Serializable]
	class Feed
	{
		public string link;
		public string icon;
	}

	public string url;
	public string link;
	public Texture2D gameIcon;

	public System.Action OnMoreGamesDownloaded = delegate {};

	void Awake()
	{
		KeepAcrossLoads();
	}

	public void FetchMoreGamesData()
	{
		StartCoroutine(Fetch());
	}

	IEnumerator Fetch()
	{
		WWW feed = new WWW(url);
		yield return feed;
		if (feed.error != null)
		{
			Debug.Log("More games feed failed: " + feed.error);
			yield break;
		}
		Feed game = JsonUtility.FromJson<Feed>(feed.text);
		// The icon's address may be relative to the feed's.
		WWW icon = new WWW(new System.Uri(new System.Uri(url), game.icon).ToString());
		yield return icon;
		if (icon.error != null)
		{
			Debug.Log("More games icon failed: " + icon.error);
			yield break;
		}
		link = game.link;
		gameIcon = icon.texture;
		OnMoreGamesDownloaded();
	}
}
