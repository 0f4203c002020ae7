/*
 * Controls the menus and the run. Awake resets input, applies the saved mute, shows the stored
 * score, may show an interstitial, and seeds default PlayerPrefs. If a "restart" key is present,
 * Awake skips the menus and starts the run at once. PlayGame and that restart path both set
 * AwesomeGenerator.started and record startPoint, after which Update turns distance from
 * startPoint into the score. Reload and Restart reset timeScale and reload scene 0, passing their
 * intent through PlayerPrefs keys that the next Awake reads and clears.
 */
using UnityEngine;

public class GameManager : SingletonBehaviour<GameManager> {
	
	[Header("GUI Interfaces")]
	public GameObject mainMenuInterface;
	public GameObject menuInterface;
	public GameObject shopInterface;
	public GameObject scoreInterface;
	public GameObject pauseInterface;
	public GameObject gameInterface;
	public GameObject firstGameInterface;
	[Header("Gameplay")]
	public GameObject player;
	public Vector3 startPoint;
	public GameObject currentScore;
	
	[Header("Sound Settings")]
	
	private bool muted;
	
	/// buttons
	
	public UIAtlas atlas;
	
	public GameObject menuMute;
	public GameObject pauseMute;
	
	public GameObject ppQuit;

	public UILabel score;
	
	public GameObject tap;
	
	void Awake()
	{
		InputScript.paused = false;	
		/// mute check
		if(PlayerPrefs.GetInt("Mute", 0) == 1){
			AudioListener.volume = 0;
			muted = true;
		}
		score.text = PlayerPrefs.GetInt("Score").ToString();
		// Reload sets this flag. The ad shows only when "Bought" is 0, and the flag is cleared
		// either way.
		if(PlayerPrefs.GetInt("Interstitial", 0) == 1){
			if(PlayerPrefs.GetInt("Bought", 0) == 0)
			{
				Plugins.instance.ShowInterstitial();
			}
			Debug.LogError("reklama");
			PlayerPrefs.SetInt("Interstitial",0);
		}
		InputScript.started = false;
		SoundManager.instance.gameObject.GetComponent<AudioLowPassFilter>().enabled = false;
		PlayerPrefs.SetInt("Main0  1", 1);
		if(!PlayerPrefs.HasKey("Coins"))
		{
			PlayerPrefs.SetInt("Coins", 0);
		}
		if(!PlayerPrefs.HasKey("Skin"))
		{
			PlayerPrefs.SetInt("Skin", 0);
		}
		if(!PlayerPrefs.HasKey("World"))
		{
			PlayerPrefs.SetInt("World", 0);
		}
		
		PlayerPrefs.SetInt("JellySkin_01", 1);
		// Restart sets this key before reloading, and deleting it here means only the next load
		// skips the menu.
		if(PlayerPrefs.HasKey("restart"))
		{
			GameObject.Find("99 - Static").SetActive(false);
				InputScript.started = true;
				UIPlayAnimation[] uias = mainMenuInterface.GetComponents<UIPlayAnimation>();
				firstGameInterface.SetActive(false);
				menuInterface.SetActive(false);
				gameInterface.SetActive(true);
				foreach(UIPlayAnimation _uia in uias) {
					_uia.Play(true);
				}
				// This requires an AwesomeGenerator on the same GameObject.
				GetComponent<AwesomeGenerator>().started = true;
				startPoint = player.transform.position;
			PlayerPrefs.DeleteKey("restart");
		}
	}
	
	public void PlayGame()
	{
		FlurryController.LogEvent("Game Length", true);
		FlurryController.LogEvent(player.GetComponent<SkinChanger>().NamesList[player.GetComponent<SkinChanger>().i], false);
		InputScript.started = true;
		startPoint = player.transform.position;
		GetComponent<AwesomeGenerator>().started = true;

    }
	
	public void Mute()
	{
        if (muted)
        {
            muted = false;
            AudioListener.volume = 1;
            PlayerPrefs.SetInt("Mute", 0);
		}
		else{
			muted = true;
			AudioListener.volume = 0.0f;
			PlayerPrefs.SetInt("Mute", 1);
		}
		// Saving immediately keeps the setting if the app is quit.
		PlayerPrefs.Save();
	}
	
	public void LowPassOn()
	{
		SoundManager.instance.gameObject.GetComponent<AudioLowPassFilter>().enabled = true;
	}

    public void LowPassOff(){
    	SoundManager.instance.gameObject.GetComponent<AudioLowPassFilter>().enabled = false;
	}

    public void Reload()
    {
		Time.timeScale = 1;
		PlayerPrefs.SetInt("Interstitial", 1);
		Application.LoadLevel(0);
	}
	
	public void Restart(){
		// As in Reload: a restart from the pause menu must not leave the new run at timeScale 0.
		Time.timeScale = 1;
		PlayerPrefs.SetInt("restart", 1);
		Application.LoadLevel(0);
	}
	
	public void Pause(){
		InputScript.paused = true;
		// This freezes scaled time. Resume, Reload, Restart and Escape during a run set it back to
		// 1.
		Time.timeScale = 0;
	}
	
	public void Resume(){
		InputScript.paused = false;

		Time.timeScale = 1;
	}
	
	public void ShowLeaderboard()
	{
	}
	
    public void Quit()
    {
		Application.Quit();
	}
	
	void Update () {
		
		// Escape before a run shows the quit prompt, and during a run it reloads the scene.
		// Nothing between the two checks changes started, so one press takes only one path.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(!InputScript.started)
			{
				tap.SetActive(false);
				ppQuit.SetActive(true);
			}
		}
 		if(Input.GetKeyDown(KeyCode.Escape))
        {
			if(InputScript.started)
			{
				Time.timeScale = 1;
				Application.LoadLevel(0);
			}
		}		
		if(GetComponent<AwesomeGenerator>().started)
		{
			if(player != null) {
				// The score is a quarter of the straight-line distance. At 103.9 units the field
				// gets 25.975, while the label truncates first and shows 103 / 4 = 25.
				player.GetComponent<MovementV2>().distance = Vector3.Distance(player.transform.position, startPoint)/4;
				
				currentScore.GetComponent<UILabel>().text = ((int)Vector3.Distance(player.transform.position, startPoint)/4).ToString();
			}
		}
	}
	
	void OnApplicationPause()
	{
		// "FirstGame" is cleared on both pause and quit.
		PlayerPrefs.DeleteKey("FirstGame");
	}
	void OnApplicationQuit()
	{
		PlayerPrefs.DeleteKey("FirstGame");
	}

	public void HideQuit()
	{
		ppQuit.SetActive(false);
		tap.SetActive(true);
	}
}
