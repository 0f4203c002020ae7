/*
 * Holds two sprite object references and does nothing at runtime.
 */
using UnityEngine;

public class ButtonChanger : MonoBehaviour {

	public GameObject googleSprite;
	public GameObject iosSprite;

	void Awake(){
	}
}
