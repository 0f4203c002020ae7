/*
 * Rate opens url; Show displays the popup only while PlayerPrefs Rated is 0, then sets it to 1.
 */
using UnityEngine;

public class RateGame : MonoBehaviour
{

    public GameObject ratePopup;

    public string url;
    public string altUrl;


    public void Rate()
    {

        Application.OpenURL(url);

    }

    public void Show()
    {

        if (PlayerPrefs.GetInt("Rated", 0) == 0)
        {
            ratePopup.SetActive(true);
            PlayerPrefs.SetInt("Rated", 1);
        }

    }
}
