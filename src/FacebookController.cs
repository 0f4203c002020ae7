/*
 * Keeps a single instance across scene loads, and only that instance initialises the Facebook SDK.
 * Every public action first passes through LoggedIn, which asks for a log-in with publish
 * permission only when none is active. GetLeaderboards replaces leaderBoards with a sorted list
 * and then requests each player's picture. Its callback reports success before those pictures
 * arrive, so each entry announces its own picture through OnPictureDownloaded. PostScore waits for
 * the end of the frame, captures the screen, fires ScreenshotTaken, and only then uploads the
 * image with the best score stored under "Score".
 */
using Facebook.Unity;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Log-in, the friends' leaderboard, invites and the score photo; one lives across scene reloads.
/// </summary>
public class FacebookController : SingletonBehaviour<FacebookController>
{
	public class LeaderboardEntry
	{
		public string id;
		public string name;
		public int score;
		public Texture playerPicture;
		/// <summary>
		/// Starts as an empty delegate so it can be invoked with no subscriber and no null check;
		/// the same holds for ScreenshotTaken.
		/// </summary>
		public System.Action OnPictureDownloaded = delegate {};
	}

	public static System.Action ScreenshotTaken = delegate {};

	public List<LeaderboardEntry> leaderBoards = new List<LeaderboardEntry>();
	public Texture2D sharetex;
	public string inviteMessage = "Come and run with me!";

	void Awake()
	{
		if (KeepAcrossLoads())
			FB.Init();
	}

	/// <summary>
	/// Runs then at once when logged in, else after a log-in that worked; a failed one reports false.
	/// </summary>
	void LoggedIn(System.Action then, System.Action<bool> failed)
	{
		if (FB.IsLoggedIn)
		{
			then();
			return;
		}
		// A failed log-in only ever reports false, and when failed is null the failure passes
		// silently.
		FB.LogInWithPublishPermissions(new List<string> { "publish_actions" }, delegate (ILoginResult result)
		{
			if (FB.IsLoggedIn)
				then();
			else if (failed != null)
				failed(false);
		});
	}

	/// <summary>
	/// Fills leaderBoards with the app's scores, best first, and asks for each player's picture.
	/// </summary>
	public void GetLeaderboards(System.Action<bool> callback)
	{
		LoggedIn(delegate
		{
			FB.API("/app/scores?fields=score,user.limit(30)", HttpMethod.GET, delegate (IGraphResult result)
			{
				if (result.Error != null)
				{
					Debug.Log("Leaderboard download failed: " + result.Error);
					callback(false);
					return;
				}
				leaderBoards.Clear();
				foreach (object row in (List<object>)result.ResultDictionary["data"])
				{
					Dictionary<string, object> data = (Dictionary<string, object>)row;
					Dictionary<string, object> user = (Dictionary<string, object>)data["user"];
					leaderBoards.Add(new LeaderboardEntry { id = (string)user["id"], name = (string)user["name"], score = System.Convert.ToInt32(data["score"]) });
				}
				// Descending by score: entries scoring 30 and 120 end up in the order 120, 30.
				leaderBoards.Sort((a, b) => b.score.CompareTo(a.score));
				foreach (LeaderboardEntry player in leaderBoards)
				{
					// player is the foreach variable, so each picture callback writes into its own
					// entry.
					FB.API("/" + player.id + "/picture?type=square", HttpMethod.GET, delegate (IGraphResult picture)
					{
						if (picture.Texture != null)
						{
							player.playerPicture = picture.Texture;
							player.OnPictureDownloaded();
						}
					});
				}
				// Runs once the list is filled, before any picture has arrived.
				callback(true);
			});
		}, callback);
	}

	public void SubmitScore(int score)
	{
		LoggedIn(delegate
		{
			FB.API("/me/scores", HttpMethod.POST, delegate (IGraphResult result)
			{
				Debug.Log("Score submitted: " + (result.Error ?? score.ToString()));
			}, new Dictionary<string, string> { { "score", score.ToString() } });
		}, null);
	}

	public void SendInvite(FacebookDelegate<IAppRequestResult> callback)
	{
		LoggedIn(delegate
		{
			FB.AppRequest(inviteMessage, null, null, null, null, "", "Invite", callback);
		}, null);
	}

	public void PostScore(FacebookDelegate<IGraphResult> callback)
	{
		StartCoroutine(TakeScreenshot(callback));
	}

	/// <summary>
	/// Reads the finished frame into sharetex, then posts it with the best score.
	/// </summary>
	IEnumerator TakeScreenshot(FacebookDelegate<IGraphResult> callback)
	{
		yield return new WaitForEndOfFrame();
		// Frees the previous capture before replacing it, so repeated posts keep only one screen
		// texture.
		Destroy(sharetex);
		sharetex = new Texture2D(Screen.width, Screen.height);
		sharetex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		sharetex.Apply();
		ScreenshotTaken();
		WWWForm form = new WWWForm();
		form.AddBinaryData("image", sharetex.EncodeToPNG(), "score.png");
		form.AddField("message", "My best score: " + PlayerPrefs.GetInt("Score", 0));
		LoggedIn(delegate
		{
			FB.API("/me/photos", HttpMethod.POST, callback, form);
		}, null);
	}
}
