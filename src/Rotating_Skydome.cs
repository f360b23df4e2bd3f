using UnityEngine;

// Class that rotates a skybox in the sky
public class Rotating_Skydome : MonoBehaviour {
	
	// Update is called once per frame
	void Update () 
	{
		// Turns about one degree per second around world-relative up.
		transform.Rotate(Vector3.up, Time.deltaTime);
	}
}
