using UnityEngine;

// Class that updates the scrolling speed of a texture
public class ScrollingTexture : MonoBehaviour
{
	float offset1_X;
	float offset1_Y; //Standard texture offsets
	Renderer rend;
	public float scrollSpeedTex_1_X = 0.5f; //Horizontals speed 
	public float scrollSpeedTex_1_Y = 0.5f; //Verticals speed
	public float tiling_1 = 4f; //Info to loop the texture

	// Use this for initialization
	void Start()
	{
		rend = GetComponent<Renderer>();
		offset1_X = 0;
		offset1_Y = 0;
	}

	// Update is called once per frame
	void Update()
	{
		// Get increment offsets
		offset1_X += scrollSpeedTex_1_X * Time.deltaTime;
		offset1_Y += scrollSpeedTex_1_Y * Time.deltaTime;

		// Check tiling offsets or normal texture values
		if (offset1_X > tiling_1) offset1_X -= tiling_1;
		if (offset1_X < -1 * tiling_1) offset1_X += tiling_1;
		if (offset1_Y > 1 * tiling_1) offset1_Y -= 1 * tiling_1;
		if (offset1_Y < -1 * tiling_1) offset1_Y += 1 * tiling_1;

		//Apply Value
		Vector2 newOffset = new Vector2(offset1_X, offset1_Y);
		// The normal map shares the offset so bumps stay aligned with the colour. Reading
		// .material makes a per-renderer copy.
		rend.material.SetTextureOffset("_MainTex", newOffset);
		rend.material.SetTextureOffset("_BumpMap", newOffset);
	}
}
