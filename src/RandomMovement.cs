/*
 * Moves every child of this object back and forth along world x at a jittering speed, turning each
 * one back once it passes x 50 or drops below x -30.
 */
using UnityEngine;
public class RandomMovement : MonoBehaviour {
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
        // Replaces any inspector-assigned cubes array with the children in hierarchy order,
        // indexed by the field i.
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
            if (cubes[i].position.x > 50)
            {
                dirs[i] = -1;
            }else if (cubes[i].position.x < -30)
            {
                dirs[i] = 1;
            }

            // The factor between 0.1 and 2 is redrawn every frame; with cubeSpeed 10 a cube moves
            // 1 to 20 units per second.
            pos = new Vector3(Random.Range(0.1f, 2.0f), 0.0f, 0.0f) * dirs[i];

            cubes[i].position += pos * cubeSpeed * Time.deltaTime;
        }
	}
}
