/*
 * Each LateUpdate eases the camera toward 8 units ahead of the player at y 0, and moves the
 * particles onto the player.
 */
using UnityEngine;

public class CamFollow : MonoBehaviour {
	
	public Transform player;
	public Transform particles;
	
	private Vector3 velocity = Vector3.zero;
	
	void LateUpdate () {
		
		if (player != null) {
			transform.position = Vector3.SmoothDamp(transform.position, new Vector3(player.position.x + 8f, 0, transform.position.z), ref velocity, 0.001f);
			particles.position = player.position;
		}
	
	}
}
