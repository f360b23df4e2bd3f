/*
 * Starts every child particle system after its own random delay, so the splashes are staggered
 * instead of firing together.
 */
using UnityEngine;

public class WaterSplashes : MonoBehaviour {
	public float minDelay = .2f;
	public float maxDelay = 1.5f;

	private Transform[] particles;

	//Assign random start time for each particle on awake
	void Awake () {
		particles = new Transform[transform.childCount];
		for (int i = 0; i < transform.childCount; i++) {
			particles[i] = transform.GetChild(i);
		}
		
		// Each child must have a ParticleSystem. Its delay is drawn between minDelay and maxDelay,
		// which by default is 0.2 to 1.5 seconds.
		for (int i = 0; i < particles.Length; i++) {
			float rand = Random.Range(minDelay, maxDelay); 
			particles[i].GetComponent<ParticleSystem>().startDelay = rand;
			particles[i].GetComponent<ParticleSystem>().Play();
		}
	}
}
