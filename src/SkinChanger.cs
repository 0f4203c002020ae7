/*
 * Applies the saved skin and world from PlayerPrefs at Start. It replaces the player's skin child
 * with the chosen prefab, copies that skin's photo sprite and colour into ScorePhotto and into
 * every Particle-tagged particle system, and gives MovementV2 the new Animator. Submit saves the
 * skin index and the generator's pending world, and ShowUnlockedNumber counts the names that have
 * a PlayerPrefs key.
 */
using UnityEngine;
using System;

public class SkinChanger : MonoBehaviour
{


    public GameObject numberLabel;

    public int unlockedNumber, i, j;

    [Header("Skins")]
    //player Skins
    public GameObject[] Skins;
    GameObject[] segments;
    GameObject prefab;

    public string[] NamesList;

    [Header("Worlds")]
    public WorldList[] Worlds;

    [Header("Obstacles")]
    public Material[] Obstacles;

    [Header("Colors")]
    public Color[] Colors;


    [Header("Visible Names")]
    public string[] visibleNames;

    [HideInInspector]

    public GameObject currentButton;

    // Use this for initialization
    void Start()
    {
        SkinChange();
    }

    public void Submit()
    {
        PlayerPrefs.SetInt("Skin", i);
        PlayerPrefs.SetInt("World", (int)AwesomeGenerator.instance.pendingWorld);

        PlayerPrefs.Save();
    }



    public void ShowUnlockedNumber()
    {

        unlockedNumber = 0;


        for (var count = 0; count < NamesList.Length; count++)
        {
            
                if(PlayerPrefs.HasKey(NamesList[count]))
                unlockedNumber++;
            
        }


        // The total shown is the constant 40, not NamesList.Length, so seven names with keys shows
        // 7/40.
        numberLabel.GetComponent<UILabel>().text = (unlockedNumber + "/40");


    }




    public void SkinChange()
    {


        // One index selects entries in Skins, sprites and Colors, so they must line up; a missing
        // key gives 0, the first skin.
        i = PlayerPrefs.GetInt("Skin");

        AwesomeGenerator.instance.currentWorld = (AwesomeGenerator.Worlds)PlayerPrefs.GetInt("World");

        // Removing the previous instance leaves a single skin child after repeated calls.
        if (prefab != null)
        {
            Destroy(prefab);
        }

        prefab = Instantiate(Skins[i], new Vector3(transform.position.x, transform.position.y - 0.5f, transform.position.z), Quaternion.identity) as GameObject;

        //Parenting instantiamento
        prefab.transform.SetParent(gameObject.transform);
        prefab.transform.Rotate(0, 0, 0);

        //photo slo-mo color changer

        ScorePhotto.instance.current.mainTexture = ScorePhotto.instance.sprites[i];


        //particle system set color

        ScorePhotto.instance.particle.startColor = Colors[i];
        ScorePhotto.instance.particleSmall.startColor = Colors[i];

        ScorePhotto.instance.mesh1.material.SetColor("_TintColor", Colors[i]);
        ScorePhotto.instance.mesh2.material.SetColor("_TintColor", Colors[i]);

        //Animator get new

        GetComponent<MovementV2>().anim = prefab.GetComponent<Animator>();


        segments = GameObject.FindGameObjectsWithTag("Segment");

        GameObject[] PGO = GameObject.FindGameObjectsWithTag("Particle");

        // Only systems present at this moment are recoloured.
        foreach (GameObject G in PGO)
        {
            G.GetComponent<ParticleSystem>().startColor = Colors[i];

        }





    }


    /// <summary>
    /// Wrapping each world's materials in a class lets the inspector serialize Worlds as an array
    /// of arrays.
    /// </summary>
    [Serializable]
    public class WorldList
    {
        public Material[] World;

    }




}
