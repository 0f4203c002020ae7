using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Leaderboard panel: shows local placeholders until a Facebook leaderboard download succeeds, then
/// replaces them with one row per player.
/// </summary>
public class HighScore : SingletonBehaviour<HighScore>
{
    public GameObject hiscorePrefab;
    public GameObject loginButton,inviteButton;
    public GameObject myScore, defaultScore, altDefaultScore, dfs, adfs;
    public UILabel score;
    // Use this for initialization
    void Awake () {
        // Login reuses the leaderboard download; the callback result decides whether placeholders
        // are removed or restored.
        UIEventListener.Get(loginButton).onClick = delegate (GameObject b)
        {
            FacebookController.instance.GetLeaderboards(DownloadedLeaderboards);

        };

        UIEventListener.Get(inviteButton).onClick = delegate (GameObject b)
        {
            FacebookController.instance.SendInvite(null);

        };


    }

    void DownloadedLeaderboards(bool downloaded)
    {
        print("Downloaded Leaderboards: "+downloaded);

        if (downloaded)
        {

            // DestroyImmediate removes the placeholders this frame, so the grid reposition below
            // does not count them among its children.
            DestroyImmediate(myScore);
            DestroyImmediate(defaultScore);
            DestroyImmediate(altDefaultScore);
            DestroyImmediate(adfs);
            DestroyImmediate(dfs);
            DestroyImmediate(loginButton);
            // Rows from an earlier download go too, so each player is listed once when the panel
            // opens again.
            for (int i = transform.childCount - 1; i >= 0; i--)
                DestroyImmediate(transform.GetChild(i).gameObject);
            // The stored best distance is submitted, defaulting to 0 when no score has been saved
            // yet.
            FacebookController.instance.SubmitScore(PlayerPrefs.GetInt("Score",0));

            foreach (var player in FacebookController.instance.leaderBoards)
            {
                GameObject newPlayer = Instantiate(hiscorePrefab, transform.position, Quaternion.identity) as GameObject;
                newPlayer.transform.SetParent(transform);
                newPlayer.transform.GetChild(0).GetComponent<UILabel>().text = player.name;
                // Rank comes from sibling order, so it is only right if the leaderboard list is
                // already sorted and no other children remain under this grid.
                newPlayer.transform.GetChild(1).GetComponent<UILabel>().text = (newPlayer.transform.GetSiblingIndex()+1).ToString();
                newPlayer.transform.GetChild(2).GetComponent<UILabel>().text = player.score.ToString();

                // The picture arrives later; the closure keeps this row and this player so each
                // texture lands on its own row.
                player.OnPictureDownloaded += delegate
                {
                    newPlayer.transform.GetChild(3).GetComponent<UITexture>().mainTexture = player.playerPicture;

                };

                // Repositioning runs once per row; calling it once after the loop would give the
                // same layout.
                GetComponent<UIGrid>().Reposition();


            }

        }
        else if (myScore != null)
        {
            // On failure every placeholder must be visible again, because the success branch is
            // the only place that hides them; after a success they are destroyed and the rows stay.
            loginButton.SetActive(true);
            myScore.SetActive(true);
            altDefaultScore.SetActive(true);
            defaultScore.SetActive(true);
            dfs.SetActive(true);
            adfs.SetActive(true);
        }       

    }

    void DownloadLeaderboards()
    {
        if (FB.IsLoggedIn)
        {

            FacebookController.instance.GetLeaderboards(DownloadedLeaderboards);

        }
        else
        {
            loginButton.SetActive(true);
            myScore.SetActive(true);
            altDefaultScore.SetActive(true);
            defaultScore.SetActive(true);
            dfs.SetActive(true);
            adfs.SetActive(true);
        }
    }


    /// <summary>
    /// Runs each time the panel opens, so a logged-in player's rows are downloaded again on every
    /// open.
    /// </summary>
    void OnEnable()
    {
        DownloadLeaderboards();
    }
}
