/*
 * Plays each sound as a one-shot on this object's AudioSource, so overlapping sounds mix instead
 * of cutting each other off. The source is fetched in Awake, so no Play call may come before Awake
 * has run.
 */
using UnityEngine;

public class SoundEffectsScript : SingletonBehaviour<SoundEffectsScript>
{
	public AudioClip[] selectClips;
	public AudioClip coin, draw, celebration, dead, unStick, jelly, stick;

	private AudioSource source;

	void Awake()
	{
		source = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Each skin has its own select sound, indexed by the skin's number.
	/// </summary>
	public void PlaySelect(int number)
	{
		// number is zero-based; Scene supplies 40 clips, so valid numbers are 0 to 39, and skin 1
		// plays "Select 1".
		source.PlayOneShot(selectClips[number]);
	}

	public void PlayCoin() { source.PlayOneShot(coin); }

	public void PlayDraw() { source.PlayOneShot(draw); }

	public void PlayCelebration() { source.PlayOneShot(celebration); }

	public void PlayDead() { source.PlayOneShot(dead); }

	public void PlayUnStick() { source.PlayOneShot(unStick); }

	public void PlayJelly() { source.PlayOneShot(jelly); }

	public void PlayStick() { source.PlayOneShot(stick); }
}
