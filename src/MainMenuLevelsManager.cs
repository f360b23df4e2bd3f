using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes behind a screen and audio fade; activation of the new scene is held back until the
/// fade out finishes.
/// </summary>
public class MainMenuLevelsManager : MonoBehaviour {
	public int loadedLevelIndex;

	public Image fader;
	public float fadeSpeed = 1.5f;
	public Color fadeColor = Color.white;

	public AudioSource sceneAudio;


	AsyncOperation asyncOp;
	bool fadingScreen;
	float startVol;

	
	IEnumerator LoadScene(string level) {
		asyncOp = SceneManager.LoadSceneAsync(level);																				// load a new scene asynchronously
		// Held false immediately so the new scene cannot swap in before the fade has started.
		asyncOp.allowSceneActivation = false;																						// deactivate it as soon as its done loading
		
		// fadeColor stays black for all later loads, because it is never reset.
		if (level == "Level 01 - Birth") fadeColor = Color.black;																	// black, if moving to level 1
		
		StartCoroutine(FadeScreenToColor(fadeColor, 0));																			// fade out, and finish fading on the first frame for the newly loaded scene

		while (!asyncOp.isDone) {																									// while still loading the level,
			// Re-evaluated every frame: the scene may activate only once fadingScreen is false.
			if (fadingScreen)	asyncOp.allowSceneActivation = false;																// check to see if still fading, and not allow the scene to be activated
			else				asyncOp.allowSceneActivation = true;																// otherwise, allow the scene to be activated

			yield return null;
		}
	}
	IEnumerator LoadScene(int levelIndex) {
		asyncOp = SceneManager.LoadSceneAsync(levelIndex);																			// load a new scene asynchronously
		asyncOp.allowSceneActivation = false;																						// deactivate it as soon as its done loading

		if (levelIndex == (int)LevelsManager.SceneNames.MainMenu) fadeColor = Color.black;
		
		StartCoroutine(FadeScreenToColor(fadeColor, 0));																			// fade out, and finish fading on the first frame for the newly loaded scene

		while (!asyncOp.isDone) {																									// while still loading the level,
			if (fadingScreen)	asyncOp.allowSceneActivation = false;																// check to see if still fading, and not allow the scene to be activated
			else				asyncOp.allowSceneActivation = true;																// otherwise, allow the scene to be activated

			yield return null;
		}
	}

	IEnumerator StartScene() {
		Color newColor = man.currentSceneSetup.fadeColor;
		StartCoroutine(FadeScreenToColor(newColor, startVol));																		// fade in the scene, and bring the audio back to its starting volume

		while (fadingScreen) yield return null;
	}
	IEnumerator FadeScreenToColor(Color c, float v) {
		fadingScreen = true;																										// start fading

		float t = 0.0f;																												// set the amount of time that has elapsed since the start to 0
		Color originalFaderColor = fader.color;																						// get the original color of the fader and audiosource's main audio volume
		float originalVolume = sceneAudio.volume;

		// t advances at fadeSpeed/5 per second, so the default 1.5 gives about 3.3 seconds per
		// fade.
		while (t <= 1.0f) {
			fader.color = Color.Lerp(originalFaderColor, c, t);
			sceneAudio.volume = Mathf.Lerp(originalVolume, v, t);

			t += fadeSpeed/5 * Time.deltaTime;																						// add the time elapsed over t, and assign this to the fader, and volume
			yield return null;
		}

		// Snaps to the exact target, since t can stop short of or pass 1 before the loop ends.
		fader.color = c;																											// end result sets the volume and color to the variables passed in
		sceneAudio.volume = v;

		fadingScreen = false;																										// done fading in
	}
	
	public void LoadLevelFunction(string level) {
		StartCoroutine(LoadScene(level));
		// Resets time scale so a paused game does not freeze the fade, which uses scaled
		// deltaTime.
		Time.timeScale = 1f;
	}
	public void LoadLastLevel() {
		StartCoroutine(LoadScene(man.gameDataManager.GetSavedScene()));
		Time.timeScale = 1f;
	}

	public void QuitGame() {
		if (!Application.isEditor)	Application.Quit();
	}

	void OnEnable() {
		SceneManager.sceneLoaded += OnSceneIsLoadedFunction;
	}
	void OnDisable() {
		SceneManager.sceneLoaded -= OnSceneIsLoadedFunction;
	}
	void OnSceneIsLoadedFunction(Scene scene, LoadSceneMode mode) {
		loadedLevelIndex = scene.buildIndex;
	}

	void Start () {
		if (!fader) {
			GameObject faderGO = GameObject.Find("Screen Fader");
			if (faderGO)	fader = faderGO.GetComponent<Image>();
		}

		// Remembers the designed volume, then starts silent so StartScene fades the audio up to
		// it.
		startVol = sceneAudio.volume;
		sceneAudio.volume = 0;
		StartCoroutine(StartScene());
	}
}
