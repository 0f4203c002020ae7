using UnityEngine;

/// <summary>
/// The link button of a skin unlocked by a link: ButtonScript hands it the url and the skin's name.
/// </summary>
public class UnlockableManager : SingletonBehaviour<UnlockableManager>
{
	public string url;
	public string urlreward;

	// ButtonScript reaches this button while it is hidden, where the scene lookup finds nothing.
	void Awake()
	{
		_instance = this;
	}

	void OnClick()
	{
		Application.OpenURL(url);
		PlayerPrefs.SetInt(urlreward, 1);
		PlayerPrefs.Save();
		DrawScript.OnJellyUnlocked(urlreward);
	}
}
