/*
 * Singleton holding an authentication flag; setting dontAuthenticateOnStart also stores it in
 * PlayerPrefs as 1 or 0.
 */
using UnityEngine;
using AssemblyCSharp;

public class GameCenterController : SingletonBehaviour<GameCenterController>
{
	bool _dontAuthenticateOnStart;

	bool dontAuthenticateOnStart
	{
		get{ return _dontAuthenticateOnStart; }
		set
		{
			_dontAuthenticateOnStart = value;
			PlayerPrefs.SetInt("GPGDontAuthenticate", (value ? 1 : 0));
		}
	}

	private bool authenticating = false;
}
