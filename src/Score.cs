/*
 * Adds one point per Coin-tagged trigger touched and deactivates that coin.
 */
using UnityEngine;

public class Score : MonoBehaviour {

    public int points=0;

    void OnTriggerEnter2D(Collider2D other)
    {

        if(other.transform.tag == "Coin")
        {
            points++;
            other.gameObject.SetActive(false);
        }
    }
}
