using UnityEngine;

public class ShowMoney : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        // Reads PlayerPrefs every frame; a missing key shows 0$.
        GetComponent<UILabel>().text = PlayerPrefs.GetInt("Coins").ToString()+"$";
	}
}
