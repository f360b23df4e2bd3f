/*
 * Scrolls a waterfall material's main and normal-map textures together, recomputing both offsets
 * every frame from total elapsed time.
 */
using UnityEngine;

// Class that updates the scrolling speed of a waterfall texture
public class ScrollingWaterfallTexture : MonoBehaviour
{
    private Material mat;
    public float scrollSpeed1 = 1.0f,
                scrollSpeed2 = 1.0f;

    void Start()
    {
        mat = GetComponent<MeshRenderer>().material;
    }
    void Update()
    {
        // Offsets come from elapsed time rather than being accumulated, so speed 1.0 at ten
        // seconds gives an offset of 10.
        float offset1 = scrollSpeed1 * Time.time;
        float offset2 = scrollSpeed2 * Time.time;
        // scrollSpeed2 drives the horizontal offset and scrollSpeed1 the vertical one, negated so
        // that a positive speed scrolls toward negative V.
        mat.mainTextureOffset = new Vector2(offset2, -offset1);
        mat.SetTextureOffset("_BumpMap", new Vector2(offset2, -offset1));
    }
}
