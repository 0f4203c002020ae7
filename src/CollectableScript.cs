/*
 * Collects a coin when the player comes within 1.5 units. It plays a sound and particles, adds to
 * the saved and per-run coin counts, saves, and hides itself. If "JellySkin_03" is saved as 1,
 * each pickup counts 2.
 */
using UnityEngine;

public class CollectableScript : MonoBehaviour {

	public Transform player;
	private int multi = 1;


	// Use this for initialization
	void Start () {
		if(PlayerPrefs.GetInt("JellySkin_03", 0) == 1)
		{
			multi = 2;	
		}
		player = GameObject.Find("Player").transform;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (player != null) {
			if(Vector3.Distance(transform.position, player.position) < 1.5f)
			{
				SoundEffectsScript.instance.PlayCoin();
				// This needs a CoinSpawner on the parent, which is how CoinSpawner places its
				// clones.
				transform.parent.GetComponent<CoinSpawner>().PlayParticle();
				PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins")+ 1 * multi);
				gameObject.SetActive(false);
				player.GetComponent<MovementV2>().coinCountter += 1 * multi;
				PlayerPrefs.Save();
			}
		}
		
	}
}
