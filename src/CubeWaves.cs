/*
 * Moves each child of this object up and down in a sine wave: Start stores each child and its
 * starting world Y, and every frame CalculateWave rebuilds Y from that stored value plus an offset
 * based on time and distance.
 */
using UnityEngine;

public class CubeWaves : MonoBehaviour
{
	private Transform[] cubes;
	private float[] dirs;

	private int count;
	private int i;

	private float[] originalPosY;

	public Vector3 waveSource1 = new Vector3(5, 0, 5);
	public float waveFrequency1 = 0.3f;
	public float waveAmplitude1 = 0.2f;
	public float waveLength1 = 0.01f;

	private Vector3 pos = Vector3.zero;

	// Start is called before the first frame update
	void Start()
	{
		count = transform.childCount;
		cubes = new Transform[count];
		dirs = new float[count];
		originalPosY = new float[count];

		// It will run for each child
		foreach (Transform child in transform)
		{
			cubes[i] = child;
			dirs[i] = 1f;
			originalPosY[i] = cubes[i].transform.position.y;

			i++;
		}
    }

    private void Update()
    {
		CalculateWave();
    }

    void CalculateWave()
	{
		for(int i = 0; i < count; i++)
		{
			// Current position
			pos = cubes[i].position;

			// Init as original
			pos.y = originalPosY[i];

			// Wave 1
			float distance1 = Vector3.Distance(pos, waveSource1);
			// Keeps only the fraction of one wavelength, in [0,1); e.g. distance 0.025 with
			// waveLength1 0.01 gives 0.5, a half-turn phase shift.
			distance1 = (distance1 % waveLength1) / waveLength1;
			pos.y += waveAmplitude1 * Mathf.Sin((Time.time * Mathf.PI * 2 * waveFrequency1) + (2 * Mathf.PI * distance1));

			cubes[i].position = pos;
		}
	}
}
