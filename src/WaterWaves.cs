using UnityEngine;

public class WaterWaves : MonoBehaviour
{
	
	private MeshFilter mf;
	private Vector3[] vertices;

	//perlin noise variables
	public float scale = 7f; // smaller the more subdivided noise
	public float heightScale = 1f;
	public float speed = 1f;

	//wave trig variables
	public Vector3 waveSource1 = new Vector3(2f, 2f, 2f);
	public float waveFrequency1 = .3f; //period is the inverse of frequency, waves per second
	public float waveAmplitude1 = .2f; //height of wave
	public float waveLength1 = .01f; //distance along x axis
	//if wave frequncy is .25, the the wave completes a cycle every 4 seconds
	//if amplitude was less than 1, the wave would flatten out
	//if wave length was less than 2*pi, the wave would be stretch out at intervals of 2*pi
	//ie with wave length 6*pi, there is approximately 3 waves 

	void Start()
	{
		mf = GetComponent<MeshFilter>();
		vertices = mf.mesh.vertices;
	}

	void Update()
	{
		for(int i = 0; i < vertices.Length; i++)
		{
			var vertex = vertices[i];

			// Zeroed first because vertices holds last frame's heights; otherwise the old
			// displacement would shift the distance.
			vertex.y = 0;
			float distance = Vector3.Distance(vertex, waveSource1);
			// Fraction of a wavelength: distance 2.345 with waveLength1 .01 gives .5, a phase
			// offset of pi.
			distance = (distance % waveLength1) / waveLength1;
			vertex.y = waveAmplitude1 * Mathf.Sin((Time.time * Mathf.PI * 2 * waveFrequency1) + (Mathf.PI * 2 * distance));
			vertex.y += heightScale * Mathf.PerlinNoise(speed * Time.time + vertex.x * scale, speed * Time.time + vertex.z * scale);

			vertices[i] = vertex;
		}

		// Normals are recomputed after moving vertices so lighting follows the waves.
		mf.mesh.vertices = vertices;
		NormalSolver.RecalculateNormals(mf.mesh, 0);
	}
}
