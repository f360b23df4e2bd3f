/*
 * Spins three cubes every frame at different speeds and directions, all scaled from one shared
 * rotation vector, only while build index 2 is loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuAnimation : MonoBehaviour {
	public Vector3 rotation;
	public GameObject cubeBig;
	public GameObject cubeMedium;
	public GameObject cubeSmall;

	MainMenuLevelsManager mainMenuLevelMan;


	void Start () {
		mainMenuLevelMan = GameObject.Find("Managers").GetComponent<MainMenuLevelsManager>();
	}
	
	void Update () {
		if (mainMenuLevelMan.loadedLevelIndex == 2) {
			// Rotation is applied per frame without Time.deltaTime, so spin speed follows the
			// frame rate.
			cubeBig.transform.Rotate(rotation * -0.05f);
			cubeMedium.transform.Rotate(rotation * 0.8f);
			cubeSmall.transform.Rotate(rotation * -0.5f);
		}
	}
}
