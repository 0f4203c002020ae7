/*
 * Signs the local user in at Start and logs the outcome. Scores are reported to the board named by
 * PluginsConfiguration.leaderboardID. ShowLeaderboards opens the board at once when the user is
 * signed in; otherwise it tries to sign in again and opens the board only if that succeeds.
 */
using UnityEngine;

/// <summary>
/// The game's leaderboard through Unity's Social API, signed in at start.
/// </summary>
public class GooglePlayController : SingletonBehaviour<GooglePlayController>
{
	void Start()
	{
		Social.localUser.Authenticate(delegate (bool success)
		{
			Debug.Log("Signed in: " + success);
		});
	}

	public void SaveLeadboard(int score)
	{
		Social.ReportScore(score, PluginsConfiguration.leaderboardID, delegate (bool success)
		{
			Debug.Log("Score reported: " + success);
		});
	}

	public void ShowLeaderboards()
	{
		if (Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
			return;
		}
		Social.localUser.Authenticate(delegate (bool success)
		{
			if (success)
				Social.ShowLeaderboardUI();
		});
	}
}
