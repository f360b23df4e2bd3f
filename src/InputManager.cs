/*
 * Reads one Rewired player's actions each frame and routes them through man to the game's
 * managers: movement, camera, sprint and jump go to the player, zoom-out goes to the camera's zoom
 * component, skip goes to cutscenes, and pause or shoulder presses go to the menus. Update first
 * records the last active controller, then GetRewiredInputs fills private fields that both the
 * routing code and the public getters read, so the getters report what the latest Update saw. Each
 * scene load switches which Rewired map categories are enabled. Cursor visibility follows mouse
 * movement and hides after a short delay.
 */
using UnityEngine;
using System.Collections;
using Rewired;
using System;
using Rewired.Integration.UnityUI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using SonicBloom.Koreo.Demos;
using SonicBloom.Koreo;
using UnityEngine.UI;

public class InputManager : MonoBehaviour {
 
    private bool effectsEnabled = true;
    

    //References
    public Player rewiredInput { get; private set; }
    /// <summary>
    /// Updated only while inputs are being listened to, whereas lastController is refreshed every
    /// frame.
    /// </summary>
    public ControllerType LastControllerType { get; private set; }
    /// <summary>
    /// Never assigned here, so it stays 0 and Awake fetches Rewired player 0.
    /// </summary>
    private int playerId;
    private FreeDebugCamera freeDebugCamera;
    private OrbitalDebugCamera orbitalDebugCamera;
    /// <summary>
    /// The zoom-out block in Update runs only when this component was found on the camera and its
    /// object is active.
    /// </summary>
    private CameraZoomOutManager cameraZoomOutMan;
    //Private
    private float axisRawMoveHorizontal;
    private float axisRawMoveVertical;
    private float mouseAxisRawHorizontal;
    private float mouseAxisRawVertical;
    private bool jumpButton;
    private bool jumpButtonDown;
    private bool jumpButtonUp;
    private bool sprintButton;
    private bool sprintButtonDown;
    private bool sprintAltButton;
    /// <summary>
    /// Static, so every instance shares one value, and the last instance to call GetRewiredInputs
    /// sets it.
    /// </summary>
    private static bool pauseButtonDown;
    private bool okButtonDown;
    private bool cancelButtonDown;
    private float cameraHorizontal;
    private float cameraVertical;
    private bool zoomOutButton;
    /// <summary>
    /// Records that the release call to SetZoomOutButtons has been sent, so it goes out once per
    /// release instead of every frame.
    /// </summary>
    private bool resetedZoomOutInput;
    private bool orthographicButtonDown;
    private Vector2 inputs;
    private Vector2 mouseInputs;
    /// <summary>
    /// When false, Update skips reading and routing inputs, but the cursor countdown and the
    /// graphic raycaster still update.
    /// </summary>
    private bool listenInputs = true;
    private bool showCursor;
    
    /// <summary>
    /// Countdown in unscaled seconds from the moment the mouse stops until the cursor hides; it is
    /// reset to 1.5 after each hide.
    /// </summary>
    private float timer = 1.5f;
    private float comboTimer;
    private bool debugModeLeftShoulder;
    private bool debugModeRightShoulder;
    private bool debugModeBottomFaceBtn;
    private bool debugModeLeftFaceBtn;
    private bool debugModeTopFaceBtn;
    private bool debugModeRightFaceBtn;
    private bool APressed;
    private bool BPressed;
    private bool XPressed;
    private bool YPressed;
    private bool actionButtonDown;

    private Coroutine resetCoroutine;
    private Coroutine resetGameCoroutine;
    private Coroutine demoModeCoroutine;
    private Coroutine cursorCoroutine;
    /// <summary>
    /// Reused by GetCameraInputs to avoid building a new vector; Vector2 is a struct, so callers
    /// receive a copy.
    /// </summary>
    private Vector2 tmpVector = new Vector2();
    

    //Getter and Setters
    public Controller lastController { get; private set; }
    /// <summary>
    /// Set when the mouse stops moving while the cursor is shown, which starts the countdown in
    /// Update.
    /// </summary>
    public bool hideCursor { get; private set; }
    /// <summary>
    /// Chooses between the "MenuInverted" and "Menu" maps, and only takes effect at the next
    /// SetMenuControlsOnly or SetMenuControls call.
    /// </summary>
    public bool invertedCrossCircle;
    private bool leftShoulderDown;
    private bool rightShoulderDown;

    /// <summary>
    /// Paired with the unsubscribe in OnDisable, so a disabled instance no longer switches maps
    /// when a scene loads.
    /// </summary>
    void OnEnable() {
        SceneManager.sceneLoaded += OnSceneIsLoadedFunction;
    }


    void OnDisable() {
        SceneManager.sceneLoaded -= OnSceneIsLoadedFunction;
    }


    void Awake(){
        // Fetched in Awake so the player exists before Update and before any Start that reads
        // rewiredInput.
        rewiredInput = ReInput.players.GetPlayer(playerId);
    }


    /// <summary>
    /// Caches debug and zoom components from the current camera; LinkSceneSpecificGameobjects
    /// repeats this when the camera changes.
    /// </summary>
    void Start() {
        if (man.cameraManager.cam != null) {
            freeDebugCamera = man.cameraManager.cam.GetComponent<FreeDebugCamera>();
            orbitalDebugCamera = man.cameraManager.cam.GetComponent<OrbitalDebugCamera>();
            cameraZoomOutMan = man.cameraManager.cam.GetComponent<CameraZoomOutManager>();
        }
    }

    void Update() {
        //VISUALIZATION OF CURSOR
        if (hideCursor) {
            // Unscaled time keeps the countdown running while time scale is 0, for example in the
            // pause menu; from 1.5 it hides the cursor about 1.5 real seconds after the mouse
            // stops.
            if (timer > 0) timer -= Time.unscaledDeltaTime;
            else {
                showCursor = false;
                hideCursor = false;
                timer = 1.5f;
            } 
        }

        //GET CONTROLLER & GET INPUTS
        lastController = rewiredInput.controllers.GetLastActiveController();
        if (lastController != null) {   
            SetGraphicRaycaster(lastController.type);
        }
        if (listenInputs && ReInput.controllers != null && lastController != null) {
            LastControllerType = lastController.type;
            GetRewiredInputs();
            inputs.Set(axisRawMoveHorizontal, axisRawMoveVertical);
            mouseInputs.Set(mouseAxisRawHorizontal, mouseAxisRawVertical);

            //MOVEMENT
            if (man.playerManager != null && !man.menuManager.IsInPause) {
                bool blockMovement = false;
                if (!blockMovement) {
                    man.playerManager.SetInput(inputs.x, inputs.y);
                } else {
                    man.playerManager.SetInput(0, 0);
                }
                man.playerManager.SetCameraInput(cameraHorizontal, cameraVertical);
                // In mode 0, holding sprint calls Sprint(true) and releasing calls Sprint(false);
                // any other mode inverts both arguments, so the button's meaning flips.
                bool standard = man.optionsManager.myPlayerMovementMode.Equals(0);
                if (sprintButton || sprintAltButton) {
                    man.playerManager.Sprint(standard);
                } else {
                    man.playerManager.Sprint(!standard);
                }
                // A press calls Jump and starts the hold, and a release ends it, so the player
                // side sees how long jump is held.
                if (jumpButtonDown) {
                    man.playerManager.Jump();
                    man.playerManager.JumpHold(true);
                }
                if (jumpButtonUp) {
                    man.playerManager.JumpHold(false);
                }
            }


            //ZOOM OUT
            if (cameraZoomOutMan != null && cameraZoomOutMan.gameObject.activeSelf) {
                if (man.cameraManager.GetCameraType().Equals(0)) {
                    // While zoom is held and allowed, (true, false, false) is sent every frame; on
                    // the first frame after release or refusal, (false, true, true) is sent once.
                    if (zoomOutButton && cameraZoomOutMan.CanZoomOut()) {
                        cameraZoomOutMan.SetZoomOutButtons(true, false, false);
                        resetedZoomOutInput = false;
                    } else if (!zoomOutButton || !cameraZoomOutMan.CanZoomOut()) {
                        if (!resetedZoomOutInput) {
                            cameraZoomOutMan.SetZoomOutButtons(false, true, true);
                            resetedZoomOutInput = true;
                        }
                    }
                }
            }

            //SKIP CUTSCENE
            if (man.cutsceneManager != null && man.cutsceneManager.GetPlayingCutscene()) {
                // Skip is signalled every frame the jump button is held; release, or the pause
                // menu being open, signals its end.
                if (jumpButton) {
                    man.cutsceneManager.SkipButtonPressed();
                } else if (jumpButtonUp || man.menuManager.IsInPause) {
                    man.cutsceneManager.SkipButtonReleased();
                }
            }

            //SHOW CURSOR
            if (Cursor.lockState != CursorLockMode.Locked) {
                if (!mouseInputs.Equals(Vector2.zero)) {
                    if (cursorCoroutine != null) {
                        StopCoroutine(cursorCoroutine);
                        cursorCoroutine = null;
                    }
                    showCursor = true;
                } else if (showCursor){
                    hideCursor = true;
                }
            } else {
                showCursor = false;
            }
            Cursor.visible = showCursor;


            //MENU & CONTROLS
            if (pauseButtonDown) {
                if (OptionsWindowManager.ShowingDialog) {
                    man.menuManager.PlayCancelSound();
                    man.menuManager.HideDialogue();
                    man.menuManager.optionsComp.HideSubPanels();
                }
                else if (man.menuManager.IsInLevels) {
                    man.menuManager.PlayCancelSound();
                    man.menuManager.GoBack();
                }
                else if (man.menuManager.IsInOptions) {
                    // While a key binding is waiting for input, pause cancels the rebinding and
                    // restores the last UI selection instead of leaving options.
                    if (KeyBindingOption.listeningKey != null && KeyBindingOption.listeningKey.IsListening()) {
                        man.menuManager.PlayCancelSound();
                        KeyBindingOption.ForceStopListening();
                        man.preventNullUISelection.SelectWhenAllowed(man.preventNullUISelection.lastSelected);
                    } else {
                        man.menuManager.PlayCancelSound();
                        man.menuManager.GoBack();
                    }
                }
                else if (man.menuManager.IsInPause) {
                    if (MenuManager.justChanged == false) {
                        man.menuManager.PauseMenu(false);
                    }
                }
                else if (man.levelsManager.IsInPlayableScene())  {
                    man.menuManager.PauseMenu(true);
                }
            }

            else {
                if (man.menuManager != null) {
                    if (man.menuManager.IsInPause || man.levelsManager.WeAreInMainMenu() || man.menuManager.IsInLevels) {
                        if (man.menuManager.IsInOptions && !OptionsWindowManager.ShowingDialog && !man.platformManager.listening) {
                            if (leftShoulderDown) {
                                man.menuManager.LeftCategory();
                            }
                            if (rightShoulderDown) {
                                man.menuManager.RightCategory();
                            }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Disables and enables the UI CanvasGraphicRaycaster
    /// </summary>
    private void SetGraphicRaycaster(ControllerType lastUsedControllerType) {
        // The raycaster is enabled only when the mouse is the last active controller, so pointer
        // hits on the canvas come only from the mouse.
        man.menuManager.EnableCanvasGraphicRaycaster(lastUsedControllerType.Equals(ControllerType.Mouse));
    }

    private void OnSceneIsLoadedFunction(Scene scene, LoadSceneMode loadMode) {
        // Menu maps are used up to the main menu and on the credits scene; every other scene gets
        // gameplay maps.
        if (man.levelsManager.WeAreInOrBeforeMainMenu() || scene.buildIndex.Equals((int)LevelsManager.SceneNames.LevelXCredits)) {
            SetMenuControlsOnly();
        }
        else {
            SetGameplayControlsOnly();
        }
    }

    public void GetRewiredInputs() {
        // Each movement axis prefers the first action and falls back to the second when the first
        // reads exactly 0; first 0 and second 0.7 gives 0.7.
        axisRawMoveHorizontal = rewiredInput.GetAxisRaw(87) != 0 ? rewiredInput.GetAxisRaw(87) : rewiredInput.GetAxisRaw(0);
        axisRawMoveVertical = rewiredInput.GetAxisRaw(88) != 0 ? rewiredInput.GetAxisRaw(88) : rewiredInput.GetAxisRaw(1);
        sprintButton = rewiredInput.GetButton(5);
        sprintButtonDown = rewiredInput.GetButtonDown(5);
        okButtonDown = rewiredInput.GetButtonDown(53);
        sprintAltButton = rewiredInput.GetButton(55);

        actionButtonDown = rewiredInput.GetButtonDown(48);
        cancelButtonDown = rewiredInput.GetButtonDown(14);

        jumpButton = rewiredInput.GetButton(4);
        jumpButtonDown = rewiredInput.GetButtonDown(4);
        jumpButtonUp = rewiredInput.GetButtonUp(4);
        // Either of two actions counts as a pause press.
        pauseButtonDown = rewiredInput.GetButtonDown(54) || rewiredInput.GetButtonDown( 6);
        leftShoulderDown = rewiredInput.GetButtonDown(79);
        rightShoulderDown = rewiredInput.GetButtonDown(80);

        // Camera axes use GetAxis, not GetAxisRaw, so Rewired's axis processing applies to them,
        // unlike the raw movement and mouse axes.
        cameraHorizontal = rewiredInput.GetAxis( 3);
        cameraVertical = rewiredInput.GetAxis( 2);
        zoomOutButton = rewiredInput.GetButton( 45);

        // These mouse axes only feed the cursor-visibility logic in Update.
        mouseAxisRawHorizontal = rewiredInput.GetAxisRaw(43);
        mouseAxisRawVertical = rewiredInput.GetAxisRaw(42);
    }

    public Vector2 GetInputs() {
        return inputs;
    }

    public Vector2 GetMouseInputs() {
        return mouseInputs;
    }

    public IList<Joystick> GetJoysticks() {
        return rewiredInput.controllers.Joysticks;
    }

    public Controller GetLastControllerUsed() {
        // Looks only at joysticks, unlike the lastController property, which covers every
        // controller type.
        Controller lastController = rewiredInput.controllers.GetLastActiveController(ControllerType.Joystick);
        return lastController;
    }

    public bool GetActionButtonDown() {
        return actionButtonDown;
    }
    public bool GetItemButtonDown() {
        return debugModeRightFaceBtn;
    }
    public Vector2 GetCameraInputs() {
        tmpVector.Set(cameraHorizontal, cameraVertical);
        return tmpVector;
    }
    public bool GetRunButton() {
        return sprintButton;
    }
    public bool GetRunButtonDown() {
        return sprintButtonDown;
    }
    public bool GetJumpButton() {
        return jumpButton;
    }
    public bool GetJumpButtonDown() {
        return jumpButtonDown;
    }

    public bool GetPauseButtonDown() { 
        return pauseButtonDown;
    }
    public bool GetMenuOKButtonDown() {
        return okButtonDown;
    }
    public bool GetCancelButtonDown() {
        return cancelButtonDown;
    }

    /// <summary>
    /// Waits 1.5 seconds of scaled time, so it stalls while time scale is 0, then either resets the
    /// level or deletes game data; the local timer hides the cursor field of the same name.
    /// </summary>
    IEnumerator HoldReset(bool resetLevel = false) {
        float timer = 1.5f;
        while (timer > 0) {
            timer -= Time.deltaTime;
            yield return null;
        }
        if (resetLevel) {
            man.levelsManager.ResetLevel();
        } else {
            man.gameDataManager.Delete();
        }
    }

    /// <summary>
    /// Static and defaulting to None, so a call with no argument unlocks the cursor.
    /// </summary>
    public static void SetMouseCursorState(CursorLockMode mode = CursorLockMode.None) {
        Cursor.lockState = mode;
    }

    /// <summary>
    /// Turns gameplay maps off, turns on exactly one of the two menu variants and keeps "Debug
    /// Start" on.
    /// </summary>
    public void SetMenuControlsOnly() {
        rewiredInput.controllers.maps.SetMapsEnabled(false, "Default");
        if (invertedCrossCircle) {
            rewiredInput.controllers.maps.SetMapsEnabled(true, "MenuInverted");
            rewiredInput.controllers.maps.SetMapsEnabled(false, "Menu");
        } else {
            rewiredInput.controllers.maps.SetMapsEnabled(true, "Menu");
            rewiredInput.controllers.maps.SetMapsEnabled(false, "MenuInverted");
        }        
        rewiredInput.controllers.maps.SetMapsEnabled(true, "Debug Start");
    }
    /// <summary>
    /// Both menu variants are turned off so neither stays active next to "Default".
    /// </summary>
    public void SetGameplayControlsOnly() {
        rewiredInput.controllers.maps.SetMapsEnabled(false, "MenuInverted");
        rewiredInput.controllers.maps.SetMapsEnabled(false, "Menu");
        rewiredInput.controllers.maps.SetMapsEnabled(true, "Default");
        rewiredInput.controllers.maps.SetMapsEnabled(true, "Debug Start");
    }
    /// <summary>
    /// "Debug Start" is forced on whatever state is passed; only "Debug" follows state.
    /// </summary>
    public void SetDebugControls(bool state) {
        rewiredInput.controllers.maps.SetMapsEnabled(true, "Debug Start");
        rewiredInput.controllers.maps.SetMapsEnabled(state, "Debug");
    }
    /// <summary>
    /// Leaves "Default" untouched; the variant not chosen is turned off even when enable is true.
    /// </summary>
    public void SetMenuControls(bool enable) {
        if (invertedCrossCircle) {
            rewiredInput.controllers.maps.SetMapsEnabled(enable, "MenuInverted");
            rewiredInput.controllers.maps.SetMapsEnabled(false, "Menu");
        } else {
            rewiredInput.controllers.maps.SetMapsEnabled(enable, "Menu");
            rewiredInput.controllers.maps.SetMapsEnabled(false, "MenuInverted");
        }
    }
    public void SetDefaultControls(bool enable) {
        rewiredInput.controllers.maps.SetMapsEnabled(enable, "Default");
    }
   
    /// <summary>
    /// If the camera is null, the previously cached references are kept.
    /// </summary>
    public void LinkSceneSpecificGameobjects() {
        if (man.cameraManager.cam != null) {
            freeDebugCamera = man.cameraManager.cam.GetComponent<FreeDebugCamera>();
            orbitalDebugCamera = man.cameraManager.cam.GetComponent<OrbitalDebugCamera>();
            cameraZoomOutMan = man.cameraManager.cam.GetComponent<CameraZoomOutManager>();
        }
    }
    public void SetListenInputs(bool b) {
        listenInputs = b;
    }
    /// <summary>
    /// Toggles every enabled or disabled component of three effect types found on active objects in
    /// the loaded scenes; FindObjectsOfType skips inactive objects by default.
    /// </summary>
    private void EnableGraphicalEffects(bool g) {
        UnityEngine.Rendering.PostProcessing.PostProcessLayer[] postProcessLayers = GameObject.FindObjectsOfType<UnityEngine.Rendering.PostProcessing.PostProcessLayer>();
        if (postProcessLayers != null) {
            for (int i = 0; i < postProcessLayers.Length; i++) {
                postProcessLayers[i].enabled = g;
            }
        }
        UnityStandardAssets.ImageEffects.SunShafts[] sunShafts = GameObject.FindObjectsOfType<UnityStandardAssets.ImageEffects.SunShafts>();
        if (sunShafts != null) {
            for (int i = 0; i < sunShafts.Length; i++) {
                sunShafts[i].enabled = g;
            }
        }
        ColorfulFog[] colorfulFogEffects = GameObject.FindObjectsOfType<ColorfulFog>();
        if (colorfulFogEffects != null) {
            for (int i = 0; i < colorfulFogEffects.Length; i++) {
                colorfulFogEffects[i].enabled = g;
            }
        }

    }
}
