using UnityEngine;

/// <summary>
/// A hazard (spike or saw): the player running into its trigger dies.
/// </summary>
public class WorldElement : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Player")
		{
			other.GetComponent<MovementV2>().AppReload();
		}
	}
}
