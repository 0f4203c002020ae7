/*
 * Scrolls a texture horizontally at speed units per second. Tiling is repeat10 by repeat2 in edit
 * mode and 1 by 1 in play. Since it edits sharedMaterial, every renderer using that material
 * scrolls too.
 */
using UnityEngine;
 [ExecuteInEditMode]
public class FlipTexture : MonoBehaviour
{
    private float offset;
    public float speed = 0.125f;
    public float repeat10 = 10;
    public float repeat2 = 2;
    public Vector2 of = new Vector2(0,0);

    void LateUpdate()
    {
        if (!Application.isPlaying)
             GetComponent<Renderer>().sharedMaterial.mainTextureScale = new Vector2(repeat10, repeat2);
        else
            GetComponent<Renderer>().sharedMaterial.mainTextureScale = new Vector2(1, 1);

        // For example, speed 0.125 gives an offset of 1 after 8 seconds.
        offset =  Time.fixedTime  * speed  + of.x; 
        GetComponent<Renderer>().sharedMaterial.mainTextureOffset = new Vector2(offset, 0);
        
        if(offset == 1)
        {
            of.x += 1;
        }
    }
 
}
