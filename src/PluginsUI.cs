/*
 * Wires the results screen's buttons to video ads, leaderboards, purchase restore, reward
 * dismissal and score sharing, and reacts to events from the plugin controllers. A finished video
 * shows the reward panel, a taken screenshot becomes the shared texture, and a finished more-games
 * download reveals a clickable icon. Handlers on events that outlive this scene are stored so
 * OnDestroy removes exactly those delegates.
 */
using UnityEngine;

public class PluginsUI : SingletonBehaviour<PluginsUI>
{
    public GameObject leaderboards, ads, share, moreGames, restore,reward,rewardOk;

    public UITexture sharedTexture;

    // Kept so OnDestroy can remove them from the events that outlive this scene.
    System.Action videoFinished, screenshotTaken, moreGamesDownloaded;

    // Use this for initialization
    void Awake()
    {
       
        // The assignment inside += keeps the very delegate that is subscribed, which is what lets
        // -= in OnDestroy match it.
        Plugins.OnVideoFinished += videoFinished = delegate
        {
            reward.SetActive(true);

        };

        FacebookController.ScreenshotTaken += screenshotTaken = delegate
        {
            Debug.Log(2143);
            sharedTexture.mainTexture = FacebookController.instance.sharetex;
        
    };

        UIEventListener.Get(ads).onClick = delegate (GameObject b)
        {

            Plugins.instance.ShowVideo();


        };


        UIEventListener.Get(leaderboards).onClick = delegate (GameObject b)
        {
            GooglePlayController.instance.ShowLeaderboards();

        };

        UIEventListener.Get(restore).onClick = delegate (GameObject b)
        {
            ShopController.instance.RestorePuchases();

        };

        UIEventListener.Get(rewardOk).onClick = delegate (GameObject b)
        {
            reward.SetActive(false);

        };



        UIEventListener.Get(share).onClick = delegate (GameObject b)
        {

            FacebookController.instance.PostScore(null);


        };
        // Fetches when the session count is a multiple of five, including 0 when the key is
        // absent: 0, 5, 10 and so on.
        if (PlayerPrefs.GetInt("GameSession", 0)%5==0)
        {
            print("Moar Games time");
            MoreGamesController.instance.FetchMoreGamesData();

        }


        // Subscribed on every Awake and removed in OnDestroy, so reloads of this scene do not
        // stack handlers on the same controller instance.
        MoreGamesController.instance.OnMoreGamesDownloaded += moreGamesDownloaded = delegate
        {

            // Unity's bool check is false for an unassigned or destroyed object, so each step is
            // skipped then.
            if (moreGames)
                moreGames.SetActive(true);

            if (moreGames)
                moreGames.GetComponent<UITexture>().mainTexture = MoreGamesController.instance.gameIcon;


            if (moreGames)
                UIEventListener.Get(moreGames).onClick = delegate (GameObject b)
                {

                    Application.OpenURL(MoreGamesController.instance.link);


                };



        };

    }




    void OnDestroy()
    {
        Plugins.OnVideoFinished -= videoFinished;
        FacebookController.ScreenshotTaken -= screenshotTaken;
        // Without this check, a missing controller would make instance search the scene during
        // teardown.
        if (MoreGamesController.instance)
            MoreGamesController.instance.OnMoreGamesDownloaded -= moreGamesDownloaded;
    }
}
