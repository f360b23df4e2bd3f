using UnityEngine;

public class WaterWavesShader : MonoBehaviour
{
	
	private Material mat;

	//perlin noise variables
	public float scale = 7f; // smaller the more subdivided noise
	public float heightScale = 1f;
	public float speed = 1f;

	//wave trig variables
	public Vector3 waveSource1 = new Vector3(2f, 2f, 2f);
	public float waveFrequency1 = .3f; //period is the inverse of frequency, waves per second
	public float waveAmplitude1 = .2f; //height of wave
	public float waveLength1 = .01f; //distance along x axis

	[Range(0f, 1f)]
	public float attenuation; // larger in shallow water
	[Range(0f, 2f)]
	public float ambientAdjustment; // mask based on viewRayDotNormal, higher is brighter

	//if wave frequncy is .25, the the wave completes a cycle every 4 seconds
	//if amplitude was less than 1, the wave would flatten out
	//if wave length was less than 2*pi, the wave would be stretch out at intervals of 2*pi
	//ie with wave length 6*pi, there is approximately 3 waves 

	void Start()
	{
		// Renderer.material gives this renderer its own copy, so these settings leave other
		// objects alone.
		mat = GetComponent<Renderer>().material;
	}

	void Update()
	{
		// Sent every frame so Inspector changes show while playing.
		mat.SetFloat("_Scale", scale);
		mat.SetFloat("_HeightScale", heightScale);
		mat.SetFloat("_Speed", speed);
		mat.SetVector("_WaveSource", waveSource1);
		mat.SetFloat("_WaveFrequency", waveFrequency1);
		mat.SetFloat("_WaveAmplitude", waveAmplitude1);
		mat.SetFloat("_WaveLength", waveLength1);

		mat.SetFloat("_Attenuation", attenuation);
		mat.SetFloat("_AmbientAdjustment", ambientAdjustment);

		//this stuff is for occasion view frustm culling issues
		var currCam = Camera.main;
		Vector3 camPos = currCam.transform.position; // get camera position
		Vector3 camForward = Vector3.Normalize(currCam.transform.forward); // get norm camera forward
		// Example: near .3, far 1000 gives 999.7 / 2 + .3 = 500.15 units ahead.
		float camClipRange = (currCam.farClipPlane - currCam.nearClipPlane) / 2f + currCam.nearClipPlane; // farClip - nearClip = distance covered in frustum, so half that and add nearClip to get middle of camera frustum
		Vector3 camShift = camPos + (camForward * camClipRange); // shift the camera position by normalized forward and clipRange far to get the center of the frustum
		// Bounds are in local space, so the point is converted before use.
		Vector3 objectShift = transform.InverseTransformPoint(camShift); // transform the shifted pos into the objects local space

		var meshy = GetComponent<MeshFilter>().mesh; // get mesh object
		// Replaced every frame with a unit box at the frustum's centre, so culling always finds
		// the surface in view as the camera moves.
		meshy.bounds = new Bounds(objectShift, Vector3.one); // add bounds to the object ith object bounds at camera center and local size 1 box
	}
}
