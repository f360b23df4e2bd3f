using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Slate;

/// <summary>
/// Manages in-game cutscenes, blackbars and skipping.
/// </summary>
public class CutsceneManager : MonoBehaviour
{
    // --------------------------------------------------------------------
    // Panels and elements
    // --------------------------------------------------------------------
    #region Panels and elements

    //BLACKBARS AND PANELS
    public GameObject cutsceneCanvas;
    [Header("Cutscene Panel")]
    public GameObject cutscenePanel;
    private GameObject topBlackbar, bottomBlackbar;
    private RectTransform topBlackbarRect, bottomBlackbarRect;
    private Vector2 topOriginalPosition, bottomOriginalPosition;
    private int state;                  // 0 no cutscene playing, 1 cutscene playing
    private bool animating;             // if the animation is being processed
    private bool initialized;           // initial awake
    private float barHeight;            // height of blackbars
    private const float BLACKBAR_COVERAGE = 0.1f;
    private Coroutine blackbarsCoroutine = null;

    //SKIP FEATURE
    [Header("Skip Functionality")]
    public GameObject skipPanel;
    private SkipEnableMode switchCutsceneCanBeSkipped;
    private SkipType skipType = SkipType.LongPress;
    private SkipEnableMode storyCutsceneCanBeSkipped = SkipEnableMode.Always;
    private Image skipCircleFill, skipCircleBackground;
    private Text skipText;
    private const float SKIP_PRESS_TIME = 1.5f;
    private float timer;                // skip timer
    private bool skip;                  // activate skip
    private bool skipAttractMode;       // return to title
    private Cutscene currentCutscene;   // current playing cutscene
    private bool aStoryCutsceneIsPlaying;
    private bool aSwitchCutsceneIsPlaying;
    private bool forceUnskipCurrentStoryCutscene;

    /// <summary>A level's story cutscenes by their index in the scene setup's list: the intro comes first.</summary>
    public enum Cutscenes
    {
        Intro = 0
    }

    private enum SkipEnableMode
    {
        Never = 0,
        OnGamePlus = 1,
        Always = 2
    }

    private enum SkipType
    {
        None = 0,
        SimplePress = 1,
        LongPress = 2,
        AttractMode = 3
    }

    #endregion

    // --------------------------------------------------------------------
    // Unity methods
    // --------------------------------------------------------------------
    #region Unity methods

    void Start()
    {
        // Cutscene events are static, so each handler is removed before it is added; Start can run
        // again from EnterCutsceneMode and must not register a second copy.
        Cutscene.OnCutsceneStarted -= Cutscene_OnCutsceneStarted;
        Cutscene.OnCutsceneStarted += Cutscene_OnCutsceneStarted;
        Cutscene.OnCutsceneStopped -= Cutscene_OnCutsceneStopped;
        Cutscene.OnCutsceneStopped += Cutscene_OnCutsceneStopped;

        // A repeated Start only rebinds the events; panel lookups and the hidden skip UI are set
        // up once.
        if (!initialized)
        {
            state = 0; //initial state is idle

            //blackbars and panels
            if (cutscenePanel == null)
            {
                cutscenePanel = man.cutsceneManager.cutscenePanel;
            }
            if (cutscenePanel != null)
            {
                // The panel's child 0 must be the top bar and child 1 the bottom bar.
                topBlackbar = cutscenePanel.transform.GetChild(0).gameObject;
                bottomBlackbar = cutscenePanel.transform.GetChild(1).gameObject;

                topBlackbarRect = topBlackbar.GetComponent<RectTransform>();
                bottomBlackbarRect = bottomBlackbar.GetComponent<RectTransform>();

                // The total coverage is split between the two bars, so each takes 0.05 of the
                // panel height in anchor units.
                barHeight = BLACKBAR_COVERAGE / 2;

                // Only the inner edges move: anchorMin of the top bar and anchorMax of the bottom
                // bar. These starting values are where the bars return on exit.
                topOriginalPosition = topBlackbarRect.anchorMin;
                bottomOriginalPosition = bottomBlackbarRect.anchorMax;
            }

            //skip functionality
            if (skipPanel == null)
            {
                skipPanel = GameObject.Find("Skip Panel");
            }
            if (skipPanel != null)
            {
                // Expected layout: the skip panel's child 0 is the circle background, whose child
                // 0 is the fill; the panel's child 1 is the text.
                skipCircleBackground = skipPanel.transform.GetChild(0).GetComponent<Image>();
                skipCircleFill = skipCircleBackground.transform.GetChild(0).GetComponent<Image>();
                skipText = skipPanel.transform.GetChild(1).GetComponent<Text>();

                // The skip UI starts empty and fully transparent until the button is held.
                skipCircleFill.fillAmount = 0;
                skipText.color = new Color(1f, 1f, 1f, 0);
                skipCircleBackground.color = new Color(1f, 1f, 1f, 0f);
            }

            initialized = true;
        }
    }

    private void Cutscene_OnCutsceneStarted(Cutscene c)
    {
        SetPlayingCutscene(c);
    }

    private void Cutscene_OnCutsceneStopped(Cutscene c)
    {
        // Exit first, then clear the cutscene and its flags, then hide the skip progress.
        ManageCutsceneMode(false);
        SetPlayingCutscene(null);
        ResetButtonPressTimer();
    }

    #endregion

    // --------------------------------------------------------------------
    // Cutscene methods
    // --------------------------------------------------------------------
    #region Cutscene mode

    /// <summary>
    /// Activates and ends cutscene mode.
    /// Starts EnterCutsceneMode() and ExitCutsceneMode().
    /// </summary>
    public void ManageCutsceneMode(bool enter)
    {
        // Enter only from idle and exit only from playing, so repeated calls while already in that
        // mode do nothing.
        if (state == 0 && enter)
        {
            // This passes the field, LongPress by default, not the method's SimplePress default.
            EnterCutsceneMode(skipType);
        }
        else if (state == 1 && !enter)
        {
            ExitCutsceneMode();
        }
    }

    /// <summary>
    /// Starts cutscene mode.
    /// Starts AnimateCutscenePanels().
    /// </summary>
    private void EnterCutsceneMode(SkipType skipType = SkipType.SimplePress)
    {
        // Only one bar animation may run; two would lerp the same anchors toward different
        // targets.
        if (blackbarsCoroutine != null)
        {
            StopCoroutine(blackbarsCoroutine);
            blackbarsCoroutine = null;
        }
        
        // Covers a call that arrives before this component's own Start has run.
        if (topBlackbarRect == null || bottomBlackbarRect == null)
        {
            Start();
        }

        state = 1;

        cutsceneCanvas.SetActive(true);
        cutscenePanel.SetActive(true);
        if (skipType != SkipType.None)
        {
            skipPanel.gameObject.SetActive(true);
        }

        if (man.playerManager)
        {
            man.playerManager.SetIsInCutscene(true);
        }

        blackbarsCoroutine = StartCoroutine(AnimateCutscenePanels(0));
    }

    /// <summary>
    /// Ends cutscene mode.
    /// Starts AnimateCutscenePanels().
    /// </summary>
    private void ExitCutsceneMode()
    {
        if (blackbarsCoroutine != null)
        {
            StopCoroutine(blackbarsCoroutine);
            blackbarsCoroutine = null;
        }

        state = 0;

        if (cutsceneCanvas != null)
        {
            // Canvas and panel stay active so the bars can animate back; AnimateCutscenePanels
            // hides them once it ends with state 0.
            cutsceneCanvas.SetActive(true);
        }
        if (cutscenePanel != null)
        {
            cutscenePanel.SetActive(true);
        }
        if (skipPanel != null)
        {
            skipPanel.gameObject.SetActive(false);
        }

        if (man.playerManager)
        {
            man.playerManager.SetIsInCutscene(false);
        }

        blackbarsCoroutine = StartCoroutine(AnimateCutscenePanels(0));
    }

    /// <summary>
    /// Animates blackbars and panels.
    /// </summary>
    private IEnumerator AnimateCutscenePanels(float initialT = 0)
    {
        animating = true;
        // Each frame moves the bars by fraction t of the remaining distance, and t grows by
        // deltaTime. From 0 the motion eases out over about one second; from 1 it snaps in a
        // single frame.
        float t = initialT;
        Vector2 finalPosTop = Vector2.zero;
        Vector2 finalPosBottom = Vector2.zero;

        //final position when finishing cutscene mode
        if (state == 0)
        {
            finalPosTop = topOriginalPosition;
            finalPosBottom = bottomOriginalPosition;
        }
        //final position when starting cutscene mode
        else if (state == 1)
        {
            finalPosTop = new Vector2(topOriginalPosition.x, topOriginalPosition.y - barHeight);
            finalPosBottom = new Vector2(bottomOriginalPosition.x, bottomOriginalPosition.y + barHeight);
        }

        //animation process
        while (t <= 1f)
        {
            if (topBlackbarRect != null)
            {
                topBlackbarRect.anchorMin = Vector2.Lerp(topBlackbarRect.anchorMin, finalPosTop, t);
            }
            if (bottomBlackbarRect != null)
            {
                bottomBlackbarRect.anchorMax = Vector2.Lerp(bottomBlackbarRect.anchorMax, finalPosBottom, t);
            }

            t += Time.deltaTime;

            yield return null;
        }
        // State is read again here, so if a new enter happens mid-exit, the canvas is not hidden.
        if (state == 0)
        {
            skipPanel.gameObject.SetActive(false);
            cutscenePanel.SetActive(false);
            cutsceneCanvas.SetActive(false);
        }

        animating = false;
    }

    /// <summary>
    /// Activates or deactivates cutscene mode instantly.
    /// </summary>
    /// <param name="newState"></param>
    public void InstantSetPanels(bool newState)
    {
        // Stops any bar animation before jumping straight to the new state.
        StopAllCoroutines();
        state = newState ? 1 : 0;
        cutscenePanel.SetActive(newState);
        cutsceneCanvas.SetActive(newState);
        if (man.playerManager)
        {
            man.playerManager.SetIsInCutscene(newState);
        }
        // Starting at t = 1 applies the final bar positions in one frame.
        StartCoroutine(AnimateCutscenePanels(1));
    }

    #endregion
    #region Cutscene utils

    /// <summary>
    /// Plays a cutscene.
    /// </summary>
    /// <param name="cutsceneToPlay">The cutscene to be played.</param>
    /// <param name="isInitialCuscene">If the cutscene is the initial one.</param>
    public void PlayCutscene(Cutscene cutsceneToPlay, bool isInitialCuscene = false)
    {
        // The scene setup must be present before SetPlayingCutscene sorts the cutscene into story
        // or switch.
        if (man.currentSceneSetup == null)
        {
            GlobalManagers.FindSceneMiniSetup();
        }

        // A null cutscene means none plays: give the camera and player input back.
        if (cutsceneToPlay == null)
        {
            //enable main camera
            if (man.cameraManager.cameraMovementComponent != null)
            {
                man.cameraManager.cameraMovementComponent.SetStartedInInitialCutscene(false);
                man.cameraManager.cameraMovementComponent.SetCameraInitialPositionIsSet(false);
            }

            //enable player inputs
            man.playerManager.SetIsInCutscene(false);
        }
        else
        {
            // Both the object and the component are enabled before Play.
            cutsceneToPlay.gameObject.SetActive(true);
            cutsceneToPlay.enabled = true;

            if (man.playerManager != null)
            {
                man.playerManager.SetIsInCutscene(true);
            }

            //disable main camera
            if (man.cameraManager.cameraMovementComponent != null)
            {
                man.cameraManager.cameraMovementComponent.SetStartedInInitialCutscene(isInitialCuscene);
            }

            // The cutscene is recorded before Play, so when the start event calls
            // SetPlayingCutscene again, that call is ignored because one is already current.
            ManageCutsceneMode(true);
            SetPlayingCutscene(cutsceneToPlay);

            //play cutscene
            cutsceneToPlay.Play();
        }
    }

    /// <summary>
    /// Makes the cutscene's pause match the menu pause. It can be called repeatedly because it only
    /// acts when the two differ.
    /// </summary>
    public void PauseCutscene()
    {
        if (currentCutscene != null)
        {
            if (man.menuManager.IsInPause)
            {
                if (!currentCutscene.isPaused)
                {
                    currentCutscene.Pause();
                }
            }
            else
            {
                if (currentCutscene.isPaused)
                {
                    currentCutscene.Resume();
                }
            }
        }
    }

    public Cutscene GetPlayingCutscene()
    {
        return currentCutscene;
    }

    //IF THIS FAILS, SOME CUTSCENE STORY COMPONENT MAY BE LINKED INCORRECTLY
    /// <summary>
    /// Sets the playing cutscene.
    /// </summary>
    /// <param name="c">Cutscene to be set as playing.</param>
    public void SetPlayingCutscene(Cutscene c)
    {
        //no current cutscene found
        if (c == null)
        {
            // A null argument clears the cutscene and every flag that describes it.
            currentCutscene = null;
            aStoryCutsceneIsPlaying = false;
            aSwitchCutsceneIsPlaying = false;
            forceUnskipCurrentStoryCutscene = false;
        }
        //new playing cutscene found
        else if (currentCutscene == null)
        {
            currentCutscene = c;

            aStoryCutsceneIsPlaying = false;
            aSwitchCutsceneIsPlaying = false;
            forceUnskipCurrentStoryCutscene = false;

            if (man.currentSceneSetup != null)
            {
                //if the cutscene is a story cutscene
                for (int storyIndex = 0; storyIndex < man.currentSceneSetup.storyCutscenes.Length; storyIndex++)
                {
                    if (currentCutscene.Equals(man.currentSceneSetup.storyCutscenes[storyIndex]))
                    {
                        aStoryCutsceneIsPlaying = true;

                        if(man.currentSceneSetup.forcedUnskippableStoryCutscenes != null && man.currentSceneSetup.forcedUnskippableStoryCutscenes.Length > 0)
                        {
                            if (man.currentSceneSetup.forcedUnskippableStoryCutscenes[storyIndex])
                            {
                                forceUnskipCurrentStoryCutscene = true;
                            }
                        }

                        break;
                    }
                }

                //else if the cutscene is a switch cutscene
                if (!aStoryCutsceneIsPlaying)
                {
                    for (int switchIndex = 0; switchIndex < man.currentSceneSetup.switchCutscenes.Length; switchIndex++)
                    {
                        if (currentCutscene.Equals(man.currentSceneSetup.switchCutscenes[switchIndex]))
                        {
                            aSwitchCutsceneIsPlaying = true;
                            break;
                        }
                    }
                }
            }
        }
    }

    public bool GetAStoryCutsceneIsPlaying()
    {
        return aStoryCutsceneIsPlaying;
    }

    public bool GetASwitchCutsceneIsPlaying()
    {
        return aSwitchCutsceneIsPlaying;
    }

    #endregion

    // --------------------------------------------------------------------
    // Skip methods
    // --------------------------------------------------------------------
    #region Skip methods

    /// <summary>
    /// Keeps skip button increasing.
    /// When skip timer is complete, skip.
    /// </summary>
    private void IncreaseButtonPressTimer()
    {
        // The button must be held this many seconds before the cutscene is skipped.
        float skipPressTime = SKIP_PRESS_TIME; //time that the player must maintain the button pressed in order to skip.

        if (skipPressTime > 0f)
        {
            // Progress only builds if this runs every frame while the button is held.
            timer += Time.deltaTime; //starts counting time
            if (timer >= skipPressTime) //the timer has already reached the skipPressTime
            {
                // Clamped so the fill stays at 1. For example, after 0.75 s the fill is 0.5, and
                // after 1.5 s it is 1.
                timer = skipPressTime; //timer fixed to the skipPressTime
                skip = true;
            }
            skipCircleFill.fillAmount = Mathf.Lerp(0f, 1f, timer / skipPressTime); //UI fill
        }
        else
        {
            skip = true;
            skipCircleFill.fillAmount = 1;
        }
        // While the button is held, the text becomes visible and the circle background becomes
        // faint.
        skipText.color = Color.white;
        skipCircleBackground.color = new Color(1f, 1f, 1f, .04f);
    }

    /// <summary>
    /// Resets the skip timer.
    /// </summary>
    private void ResetButtonPressTimer()
    {
        timer = 0;
        skipCircleFill.fillAmount = 0f;
        skipText.color = new Color(1f, 1f, 1f, 0);
        skipCircleBackground.color = new Color(1f, 1f, 1f, 0f);
        skip = false;
    }

    /// <summary>
    /// Performs needed skip actions after the skip button is pressed.
    /// </summary>
    public void SkipButtonPressed()
    {
        bool shouldSkip;
        // Outside story mode any current cutscene can be skipped. In story mode a story cutscene
        // needs no forced lock plus Always, or OnGamePlus during game plus. A switch cutscene
        // follows switchCutsceneCanBeSkipped, which keeps its default Never here. Any other
        // cutscene cannot be skipped.
        if (currentCutscene != null && (man.gameDataManager.gameMode != 0 ||
            (aStoryCutsceneIsPlaying && !forceUnskipCurrentStoryCutscene && (storyCutsceneCanBeSkipped.Equals(SkipEnableMode.Always) || (!forceUnskipCurrentStoryCutscene && storyCutsceneCanBeSkipped.Equals(SkipEnableMode.OnGamePlus) && man.gameDataManager.playingGamePlus))) ||
            (aSwitchCutsceneIsPlaying && (switchCutsceneCanBeSkipped.Equals(SkipEnableMode.Always) || (switchCutsceneCanBeSkipped.Equals(SkipEnableMode.OnGamePlus) && man.gameDataManager.playingGamePlus)))))
        {
            shouldSkip = true;
        }
        else
        {
            shouldSkip = false;
        }

        if (shouldSkip)
        {
            //skip not long pressed (just pressed).
            switch (skipType)
            {
                case SkipType.SimplePress:
                    skip = true;
                    break;
                //skip as long pressed (window animation).
                case SkipType.LongPress:
                    IncreaseButtonPressTimer();
                    break;
                //skip as attract mode (return to title).
                case SkipType.AttractMode:
                    skipAttractMode = true;
                    break;
            }

            //skip
            if (skip)
            {
                // Clear the progress UI and hide the panel before stopping, then hand input back
                // to the player.
                ResetButtonPressTimer();                //reset timer
                skipPanel.gameObject.SetActive(false);  //deactivate skip panel
                currentCutscene.Stop();                 //stop cutscene
                if (man.playerManager != null) man.playerManager.SetIsInCutscene(false);
            }

            //attract mode
            if (skipAttractMode)
            {
                // Attract mode loads the splash screen (scene index 1) instead of stopping the cutscene.
                man.levelsManager.LoadLevelFunction((int)LevelsManager.SceneNames.SplashScreen);
            }
        }
    }

    /// <summary>
    /// Performs needed skip actions after the skip button is released.
    /// </summary>
    public void SkipButtonReleased()
    {
        // Releasing the button cancels all progress, so the long press must not be interrupted.
        ResetButtonPressTimer();
    }

    #endregion
}
