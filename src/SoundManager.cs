using UnityEngine;

/// <summary>
/// The music object, with the AudioLowPassFilter that GameManager and MovementV2 switch; one lives across
/// scene reloads.
/// </summary>
public class SoundManager : SingletonBehaviour<SoundManager>
{
	void Awake()
	{
		if (KeepAcrossLoads())
			GetComponent<AudioSource>().Play();
	}
}
