/*
 * Moves every child of this object along world x, setting its direction to -1 once x exceeds 15
 * and back to 1 below -15, so cubes wander around that band.
 */
using UnityEngine;

public class RandomMovementFocus : MonoBehaviour {
    public Transform[] cubes;
    private float[] dirs;

    private int count;
    private int i;

    private Vector3 pos = Vector3.zero;

    public float cubeSpeed = 10.0f;

	// Use this for initialization
	void Start () {
        count = transform.childCount;
        cubes = new Transform[count];
        dirs = new float[count];
        // Overwrites any inspector-assigned cubes array with this object's children, in hierarchy
        // order.
        foreach (Transform child in transform)
        {
            cubes[i] = child;
            dirs[i] = 1;
            ++i;
        }
    }
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < count; ++i)
        {
            if (cubes[i].position.x > 15)
            {
                dirs[i] = -1;
            }else if (cubes[i].position.x < -15)
            {
                dirs[i] = 1;
            }

            // The speed factor is redrawn each frame, so motion jitters; cubeSpeed 10 gives 1 to
            // 20 units per second.
            pos = new Vector3(Random.Range(.1f, 2f) * dirs[i], 0.0f, 0.0f);
            cubes[i].position += pos * cubeSpeed * Time.deltaTime;
        }
	}
}
