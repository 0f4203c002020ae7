/*
 * At start, with a one-in-five chance (Random.Range(0,5) returns 0 to 4), clones the scene objects
 * named "Coin" and "CoinParticle" here. The coin is parented to this spawner so CollectableScript
 * can reach PlayParticle.
 */
using UnityEngine;

public class CoinSpawner : MonoBehaviour {

	public GameObject coin;
	public GameObject coinParticle;


	// Use this for initialization
	void Start () {
		
		coin = GameObject.Find("Coin");
		coinParticle = GameObject.Find("CoinParticle");
		
		if(Random.Range(0,5) == 0)
		{
			coin = Instantiate(coin, transform.position, Quaternion.identity) as GameObject;
			coin.transform.SetParent(transform);

			coinParticle = Instantiate(coinParticle, transform.position, Quaternion.identity) as GameObject;
		}
		
	}
	
	public void PlayParticle(){
		coinParticle.GetComponent<ParticleSystem>().Play();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
