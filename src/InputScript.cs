/*
 * Reports a first-touch start or a Space press as a click, but only while started is true and
 * paused is false.
 */
using UnityEngine;

public static class InputScript
{

    public static bool started = false, paused = false;

    public static bool Clicked()

    {
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began || Input.GetKeyDown(KeyCode.Space))
        {

            if (started&&!paused)
            {
                return true;
            }


        }

        return false;

    }



}
