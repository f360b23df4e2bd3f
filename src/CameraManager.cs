/*
 * Keeps track of the scene's camera object and its Camera, CameraMovement and MainMenuCamera
 * components, and finds them lazily: AssignCam only raises a flag, and Update then calls
 * AssignCameraOnUpdate each frame until all three references are set. User options (axis
 * inversion, speed) are passed on to CameraMovement. The debug toggles choose which of
 * CameraMovement, OrbitalDebugCamera and FreeDebugCamera is enabled and set the cursor lock. It
 * also holds values that other code stores and reads back through paired Save/Set and Get methods
 * across camera changes, and ResetCameraMovementSavedParameters clears most of them whenever a
 * different camera object is linked.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CameraManager : MonoBehaviour {

	[Header("AUTO-SEARCHED BY SCRIPT")]
	public GameObject cam;
	public Camera cameraComponent;
	public MainMenuCamera camMainMenuCamera;
	public CameraMovement cameraMovementComponent;
	/// <summary>
	/// Set by SetCameraMode to 0 for normal movement, 1 for the orbital debug camera or 2 for the
	/// free debug camera, and returned unchanged by GetCameraType.
	/// </summary>
	private int debugCameraType;

	/// <summary>
	/// The toggle methods keep these two flags so that both are never true together, and
	/// SetCameraMode clears both when the game mode is 0.
	/// </summary>
	private bool orbitalCameraMode, freeCameraMode;

	private CursorLockMode cursorWantedMode;

	/// <summary>
	/// -1 means no volume has been saved; ResetCameraMovementSavedParameters puts it back to -1.
	/// </summary>
	private int currentCameraMovementVolume = -1;
	private int newVolumeOverride = -1;
	/// <summary>
	/// -1 means no distance has been set; ResetCameraMovementSavedParameters does not reset this
	/// field or setCameraTargetObjectToVolume.
	/// </summary>
	private float newTargetDistanceFromCamera = -1f;

	/// <summary>
	/// While true, Update calls AssignCameraOnUpdate every frame; it is cleared only once all three
	/// component references are filled.
	/// </summary>
	private bool assignCamera;

	private bool cameraMovementInitialPositionIsSetValue;

	private bool cameraWasInALerpCoroutine;

	private bool setCameraToRenderCamera;

	private bool setCameraTargetObjectToVolume;

	private bool resetCameraZoomOut;

	void Awake()
	{
		LinkSceneSpecificGameobjects();
		debugCameraType = 0;
		orbitalCameraMode = false;
		freeCameraMode = false;
	}

	void Update()
	{
		if (assignCamera)
		{
			AssignCameraOnUpdate();
		}
	}

	/// <summary>
	/// A lookup is always queued unless a camera object is passed in while the YellowRoom scene is
	/// active. A passed object that differs from cam is adopted, any missing components are taken
	/// from it, and the saved movement values are reset because they belonged to the previous
	/// camera. Passing the current cam changes nothing except the queued lookup.
	/// </summary>
	public void LinkSceneSpecificGameobjects(GameObject cameraGO = null)
	{
		// assign this on scenes other than pixelcoinmap
		// kinda hardcoded

		if (cameraGO == null || man.levelsManager.GetActiveSceneIndex().Equals((int)LevelsManager.SceneNames.LevelXTheYellowRoom) == false)
		{
			AssignCam();
		}

		if (cameraGO != null)
		{
			if (cam != cameraGO)
			{
				cam = cameraGO;

				if (cam != null)
				{
					if(cameraComponent == null)
						cameraComponent = cam.GetComponent<Camera>();

					if (camMainMenuCamera == null)
					{
						if (man.levelsManager.GetActiveSceneIndex().Equals((int)LevelsManager.SceneNames.MainMenu))
						{
							camMainMenuCamera = cam.GetComponent<MainMenuCamera>();
						}
					}

					// The assignment inside the condition uses Unity's implicit bool on the
					// component, so options are reapplied only when a CameraMovement is newly
					// found.
					if (cameraMovementComponent == null && (cameraMovementComponent = cam.GetComponent<CameraMovement>()))
						ReassignCameraMovementParameters();


					ResetCameraMovementSavedParameters();
				}
			}
		}
	}

	/// <summary>
	/// The current scene setup's camera, when it has one, replaces cam first. The if/else chain
	/// fills at most one component per call, in the order CameraMovement, MainMenuCamera, Camera.
	/// For a camera carrying all three, frame 1 finds CameraMovement, frame 2 MainMenuCamera and
	/// frame 3 Camera, and only then is the flag cleared.
	/// </summary>
	public void AssignCameraOnUpdate()
	{
		if (man.currentSceneSetup != null)
		{
			if (man.currentSceneSetup.cam != null)
			{
				cam = man.currentSceneSetup.cam;
			}
		}

		if (cam != null)
		{
			if (cameraMovementComponent == null && (cameraMovementComponent = cam.GetComponent<CameraMovement>()))
			{
				ReassignCameraMovementParameters();
			}
			else
			{
				if (camMainMenuCamera == null && (camMainMenuCamera = cam.GetComponent<MainMenuCamera>()))
				{

				}
				else
				{
					if (cameraComponent == null)
						cameraComponent = cam.GetComponent<Camera>();
				}
			}

			if (cameraComponent != null && cameraMovementComponent != null && camMainMenuCamera != null )
			{
				assignCamera = false;
			}
		}
	}

	public void AssignCam()
	{
		assignCamera = true;
	}

	/// <summary>
	/// Raises the lookup flag again once per frame until cam exists together with a CameraMovement
	/// or a MainMenuCamera. It stops at once if the scene index is -1 or one of the listed scenes.
	/// The scene index is read once, before the loop.
	/// </summary>
	IEnumerator AssignCamRetry()
	{
		int activeScene = man.levelsManager.GetActiveSceneIndex();
		while (cam == null || (cameraMovementComponent == null && camMainMenuCamera == null))
		{
			if (activeScene.Equals(-1) || activeScene.Equals((int)LevelsManager.SceneNames.GlobalScene) || activeScene.Equals((int)LevelsManager.SceneNames.SplashScreen) || activeScene.Equals((int)LevelsManager.SceneNames.LevelXEnding) || activeScene.Equals((int)LevelsManager.SceneNames.LevelXCredits))
			{
				yield break;
			}
			else
			{
				yield return null;
				AssignCam();
			}
		}
	}

	/// <summary>
	/// Copies the stored user options onto the movement component so that a newly found camera
	/// starts with the user's settings.
	/// </summary>
	void ReassignCameraMovementParameters()
	{
		if (cameraMovementComponent != null)
		{
			cameraMovementComponent.SetInvertedXAxis(man.optionsManager.invertX);
			cameraMovementComponent.SetInvertedYAxis(man.optionsManager.invertY);
			cameraMovementComponent.SetUserSpeedMultiplier(man.optionsManager.cameraSpeed);
		}
	}

	/// <summary>
	/// When no camera is linked, this only queues a lookup; the mode reaches CameraMovement only if
	/// that component is already known on this call.
	/// </summary>
	public void ChangeCameraMode(int newMode)
	{
		if (!cam)
		{
			LinkSceneSpecificGameobjects(cam);
		}

		if (cameraMovementComponent != null)
		{
			cameraMovementComponent.ChangeCameraType(newMode);
		}
		else
		{
			AssignCam();
		}
	}

	/// <summary>
	/// Turning orbital on turns free off. Turning it off leaves both off, so SetCameraMode falls
	/// back to normal movement.
	/// </summary>
	public void SetDebugOrbitalCamera()
	{
		orbitalCameraMode = !orbitalCameraMode;
		if (orbitalCameraMode)
		{
			freeCameraMode = false;
		}
		SetCameraMode();
	}

	public void SetDebugFreeCamera()
	{
		freeCameraMode = !freeCameraMode;
		if (freeCameraMode)
		{
			orbitalCameraMode = false;
		}
		SetCameraMode();
	}

	public int GetCameraType()
	{
		return debugCameraType;
	}

	/// <summary>
	/// Does nothing while this component is disabled. Game mode 0 always forces normal movement.
	/// Game mode 1 picks orbital, then free, then normal, from the flags. Only the free camera
	/// locks the cursor. For any other game mode, the last wanted cursor mode is applied again.
	/// </summary>
	public void SetCameraMode()
	{
		if (enabled)
		{
			if (man.gameDataManager.gameMode == 0)
			{
				orbitalCameraMode = false;
				freeCameraMode = false;
				debugCameraType = 0;

				if (cam)
				{
					if (cam.GetComponent<CameraMovement>())
						cam.GetComponent<CameraMovement>().enabled = true;

					if (cam.GetComponent<OrbitalDebugCamera>())
						cam.GetComponent<OrbitalDebugCamera>().enabled = false;

					if (cam.GetComponent<FreeDebugCamera>())
						cam.GetComponent<FreeDebugCamera>().enabled = false;
				}

				cursorWantedMode = CursorLockMode.None;
			}
			else if (man.gameDataManager.gameMode == 1)
			{
				if (orbitalCameraMode)
				{
					debugCameraType = 1;

					if (cam)
					{
						if (cam.GetComponent<CameraMovement>())
							cam.GetComponent<CameraMovement>().enabled = false;

						if (cam.GetComponent<OrbitalDebugCamera>())
							cam.GetComponent<OrbitalDebugCamera>().enabled = true;

						if (cam.GetComponent<FreeDebugCamera>())
							cam.GetComponent<FreeDebugCamera>().enabled = false;
					}

					cursorWantedMode = CursorLockMode.None;
				}
				else if (freeCameraMode)
				{
					debugCameraType = 2;

					if (cam)
					{
						if (cam.GetComponent<CameraMovement>())
							cam.GetComponent<CameraMovement>().enabled = false;

						if (cam.GetComponent<OrbitalDebugCamera>())
							cam.GetComponent<OrbitalDebugCamera>().enabled = false;

						if (cam.GetComponent<FreeDebugCamera>())
							cam.GetComponent<FreeDebugCamera>().enabled = true;
					}

					cursorWantedMode = CursorLockMode.Locked;
				}
				else
				{
					debugCameraType = 0;

					if (cam)
					{
						if (cam.GetComponent<CameraMovement>())
							cam.GetComponent<CameraMovement>().enabled = true;

						if (cam.GetComponent<OrbitalDebugCamera>())
							cam.GetComponent<OrbitalDebugCamera>().enabled = false;

						if (cam.GetComponent<FreeDebugCamera>())
							cam.GetComponent<FreeDebugCamera>().enabled = false;
					}

					cursorWantedMode = CursorLockMode.None;
				}
			}

			InputManager.SetMouseCursorState(cursorWantedMode);
		}
	}

	/// <summary>
	/// Adds the change and clamps the result to the range 5 to 175; for example, 170 plus 10 gives
	/// 180, which is stored as 175.
	/// </summary>
	public void ChangeFOV(float changeValue)
	{
		if (cameraComponent)
		{
			cameraComponent.fieldOfView += changeValue;
			if (cameraComponent.fieldOfView < 5)
			{
				cameraComponent.fieldOfView = 5;
			}
			else if (cameraComponent.fieldOfView > 175)
			{
				cameraComponent.fieldOfView = 175;
			}
		}
	}

	/// <summary>
	/// Relinks first so that a camera found since the last call gets the new value. Without a
	/// CameraMovement the value is not applied here, but ReassignCameraMovementParameters reads the
	/// options when one is found.
	/// </summary>
	public void SetCameraUserSpeed(float newMultiplier)
	{
		LinkSceneSpecificGameobjects(cam);
		if (cameraMovementComponent != null)
		{
			cameraMovementComponent.SetUserSpeedMultiplier(newMultiplier);
		}
	}

	public void SetCameraUserInvertX(bool newValue)
	{
		LinkSceneSpecificGameobjects(cam);
		if (cameraMovementComponent != null)
		{
			cameraMovementComponent.SetInvertedXAxis(newValue);
		}
	}

	public void SetCameraUserInvertY(bool newValue)
	{
		LinkSceneSpecificGameobjects(cam);
		if (cameraMovementComponent != null)
		{
			cameraMovementComponent.SetInvertedYAxis(newValue);
		}
	}

	public void SaveCameraInitialPositionIsSetValue(bool c)
	{
		cameraMovementInitialPositionIsSetValue = c;
	}
	public bool GetCameraInitialPositionIsSetValue()
	{
		return cameraMovementInitialPositionIsSetValue;
	}

	public void SaveLastCameraMovementVolume(int c)
	{
		currentCameraMovementVolume = c;
	}
	public int GetCurrentCameraMovementVolume()
	{
		return currentCameraMovementVolume;
	}

	public void SaveCameraWasInALerpCoroutine(bool c)
	{
		cameraWasInALerpCoroutine = c;
	}

	public bool GetCameraWasInALerpCoroutine()
	{
		return cameraWasInALerpCoroutine;
	}

	public void SetResetCameraZoomOut(bool b)
	{
		resetCameraZoomOut = b;
	}

	public bool GetResetCameraZoomOut()
	{
		return resetCameraZoomOut;
	}

	/// <summary>
	/// Called when a different camera object is linked, so that values saved for the old camera do
	/// not carry over.
	/// </summary>
	public void ResetCameraMovementSavedParameters()
	{
		cameraMovementInitialPositionIsSetValue = false;
		cameraWasInALerpCoroutine = false;
		currentCameraMovementVolume = -1;
		setCameraToRenderCamera = false;
		newVolumeOverride = -1;
		resetCameraZoomOut = false;
	}



	/*
	 * NewSystem
	 */
	public void SaveSetCameraToRenderCamera(bool setCamera)
	{
		setCameraToRenderCamera = setCamera;
	}

	public bool GetSetCameraToRenderCamera()
	{
		return setCameraToRenderCamera;
	}

	public void SaveNewVolumeOverride(int newVol)
	{
		newVolumeOverride = newVol;
	}

	public int GetNewVolumeOverride()
	{
		return newVolumeOverride;
	}

	public void SetCameraTargetObjectToVolume(bool b)
	{
		setCameraTargetObjectToVolume = b;
	}

	public bool GetSetCameraTargetObjectToVolume()
	{
		return setCameraTargetObjectToVolume;
	}

	public void SetNewTargetDistanceFromCamera(float d)
	{
		newTargetDistanceFromCamera = d;
	}

	public float GetNewTargetDistanceFromCamera()
	{
		return newTargetDistanceFromCamera;
	}

	/*
	 * Prepares values and objects for a camera change state in the middle of a level,
	 * for example for a scene change.
	 */
	public void PrepareCamera()
	{
		if (cameraMovementComponent != null)
		{
			cameraMovementComponent.SetCameraInitialPositionIsSet(false);
		}
	}
}
