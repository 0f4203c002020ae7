using UnityEngine;
using UnityEngine.UI;

public class ShowScore : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        // Missing keys show as 0.
        GetComponent<Text>().text = "Money: "+ PlayerPrefs.GetInt("Coins").ToString()+"\nHigh Score: "+ PlayerPrefs.GetInt("Score").ToString();
	}
}
