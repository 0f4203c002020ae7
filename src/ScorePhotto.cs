/*
 * Captures a share image from a dedicated camera. takePhoto shows the stored best score and starts
 * a coroutine that sizes the render texture to the screen, waits for the frame's end, renders the
 * camera and copies its pixels into a new Texture2D held by FacebookController, which PluginsUI
 * then displays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScorePhotto : SingletonBehaviour<ScorePhotto>
{
    public Camera cam;
    public RenderTexture sharetex;

    public UITexture current;
    public UILabel score;


    //Juice Effects
    public ParticleSystem particle,particleSmall ;
    public MeshRenderer mesh1, mesh2;


    public List<Texture2D> sprites = new List<Texture2D>();


    public void takePhoto()
    {
        StartCoroutine(DoPhoto());
        score.text = PlayerPrefs.GetInt("Score", 0).ToString();

    }



    IEnumerator DoPhoto()
    {
        sharetex.width = Screen.width;
        sharetex.height = Screen.height;
        // The last round's texture is freed before the new one replaces it.
        Destroy(FacebookController.instance.sharetex);
        FacebookController.instance.sharetex = new Texture2D(Screen.width, Screen.height);
        yield return new WaitForEndOfFrame();
        cam.Render();
        // ReadPixels reads from the active render texture, so it is set just before and cleared
        // after.
        RenderTexture.active = sharetex;
        FacebookController.instance.sharetex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        FacebookController.instance.sharetex.Apply();
        PluginsUI.instance.sharedTexture.mainTexture = FacebookController.instance.sharetex;
        RenderTexture.active = null;
    }

    void Start()
    {

    }

}
