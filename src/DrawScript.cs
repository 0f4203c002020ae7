/*
 * Spends 100 saved coins on a random unlock. It sets the drawn entry's PlayerPrefs key to 1, shows
 * that skin under "New Jelly" on layer 5, and raises OnJellyUnlocked so buttons update.
 * PlaySelected then applies the drawn skin through SkinChanger.
 */
using UnityEngine;

public class DrawScript : SingletonBehaviour<DrawScript> {
	
	public GameObject player;
	
	public string[] visibleNames;

	/// <summary>
	/// The empty default lets Draw invoke the event with no subscribers.
	/// </summary>
	public static System.Action<string> OnJellyUnlocked = (name) => {};

	public GameObject label;
	public string[] Unlockable;
	public int random;
	
	public GameObject shownJelly;
	
	public void Draw(){
		if(PlayerPrefs.GetInt("Coins")>=100)
		{
			SoundEffectsScript.instance.PlayDraw();
			PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") - 100);			
			
				random = Random.Range(0, Unlockable.Length);
				
				var name = Unlockable[random];
				
				PlayerPrefs.SetInt(name, 1);

				Debug.Log(name);
				
				// visibleNames and Skins are indexed 13 past Unlockable, so random 2 shows
				// visibleNames[15] and Skins[15].
				label.GetComponent<UILabel>().text = visibleNames[random + 13];
				
				if(shownJelly)
				{
					Destroy(shownJelly); 
				}
				
				shownJelly = Instantiate(player.GetComponent<SkinChanger>().Skins[random + 13], new Vector3(transform.position.x, 99.6f, -1f), Quaternion.identity) as GameObject;
				shownJelly.transform.SetParent(GameObject.Find("New Jelly").transform);
				shownJelly.transform.localScale = Vector3.one * 60;

				shownJelly.layer = 5;
				
				shownJelly.GetComponent<Animator>().SetTrigger("Select");
				shownJelly.transform.position = new Vector3(shownJelly.transform.position.x, shownJelly.transform.position.y - 50, shownJelly.transform.position.z - 5);
				// GetComponentsInChildren includes the root, so the whole preview hierarchy ends
				// up on layer 5.
				Transform[] T = shownJelly.GetComponentsInChildren<Transform>();
				foreach(Transform tr in T)
				{
					tr.gameObject.layer = 5;
				}

				OnJellyUnlocked(name);
		}
	}
	
	[ContextMenu("wykonaj")]
	public void test(){
		for (int i = 0; i < 44; i++)
		{
			PlayerPrefs.SetInt(Unlockable[i], 1);
		}	
	}
	
	public void PlaySelected(){
		player.GetComponent<SkinChanger>().i = random + 13;
		player.GetComponent<SkinChanger>().Submit();
		player.GetComponent<SkinChanger>().SkinChange();
	}
	// Use this for initialization
	void Start () {
		// This refers to the same array as SkinChanger.visibleNames, not a copy.
		visibleNames = player.GetComponent<SkinChanger>().visibleNames;
	}
}
