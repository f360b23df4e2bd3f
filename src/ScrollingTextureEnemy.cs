using UnityEngine;

// Class that updates the scrolling speed of a double scrolling texture
public class ScrollingTextureEnemy : MonoBehaviour
{
    float offset1_X;
    float offset1_Y; //Standard texture offsets
    float offset2_X;
    float offset2_Y;
    Renderer rend;
    public float scrollSpeedTex_1_X = 0.5f; //First texture horizontals speed 
    public float scrollSpeedTex_1_Y = 0.5f; //First texture verticals speed
    public float tiling_1 = 4f; //Info to loop the first texture
    public float scrollSpeedTex_2_X = 0.5f; //Second texture horizontals speed
    public float scrollSpeedTex_2_Y = 0.5f; //Second texture verticals speed
    public float tiling_2 = 4f; //Info to loop the second texture

    // Use this for initialization
    void Start()
    {
        rend = GetComponent<Renderer>();
        offset1_X = 0;
        offset2_X = 0;
        offset1_Y = 0;
        offset2_Y = 0;

    }

    // Update is called once per frame
    void Update()
    {
        // Get increment offsets
        offset1_X += scrollSpeedTex_1_X * Time.deltaTime;
        offset1_Y += scrollSpeedTex_1_Y * Time.deltaTime;
        offset2_X += scrollSpeedTex_2_X * Time.deltaTime;
        offset2_Y += scrollSpeedTex_2_Y * Time.deltaTime;

        // Check tiling offsets or normal texture values
        if (offset1_X > tiling_1) offset1_X -= tiling_1;
        if (offset1_X < -1 * tiling_1) offset1_X += tiling_1;
        if (offset1_Y > 1 * tiling_1) offset1_Y -= 1 * tiling_1;
        if (offset1_Y < -1 * tiling_1) offset1_Y += 1 * tiling_1;
        if (offset2_X > tiling_2) offset2_X -= 1 * tiling_2;
        if (offset2_X < -1 * tiling_2) offset2_X += 1 * tiling_2;
        if (offset2_Y > 1 * tiling_2) offset2_Y -= 1 * tiling_2;
        if (offset2_Y < -1 * tiling_2) offset2_Y += 1 * tiling_2;

        //Apply Value
        rend.material.SetTextureOffset("_DisplaceTex_1", new Vector2(offset1_X, offset1_Y));
        rend.material.SetTextureOffset("_DisplaceTex_2", new Vector2(offset2_X, offset2_Y));
    }
}
