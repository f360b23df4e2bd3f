/*
 * Drives the in-game menus under one canvas: pause panel, options window, levels panel, a
 * confirmation dialogue and a game-plus message. Opening a menu toggles its panel, its own outline
 * object and the shared outline canvas, camera and image effect, and starts a fade of the
 * background image that Update animates in unscaled time. PauseMenu stops time, swaps input to
 * menu controls and disables the player; unpausing reverses this through HidePausePanel.
 * IsInPause, IsInOptions and IsInLevels record which menu is open, so GoBack and GoToMainMenu know
 * what to close first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using EventSystems = UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Object that PauseMenu selects when the pause panel opens, or hands to the EventSystem when
    /// the panel was already showing.
    /// </summary>
    public GameObject selectedGameObject;

    public GameObject pausePanel;
    public GameObject pauseBackground;
    public GameObject overworldGameObject;
    public OnSelectPointerClear levelsPanelButton;
    public OnSelectPointerClear optionsPauseButton;

    public GameObject canvasGameObject;
    [SerializeField] GraphicRaycaster canvasGraphicRaycaster;

    public OptionsWindowManager optionsComp;

    public GameObject UIOutlineCanvas; // Used to apply the silhouette shader from the postprocess camera
    public GameObject optionsOutlineGameObject;
    public GameObject pauseOutlineGameObject;
    public GameObject levelsOutlineGameObject;
    public GameObject gamePlusOutlineGameObject;
    public GameObject dialogOutlineGameObject;
    [Space]
    public GameObject UIOutlineCamera; // The one actually applying this effect
    public ReplaceImageEffect UIOutlineScript;

    [Space]
    public GameObject gamePlusMessageCanvas;
    public GameObject gamePlusMessagePanel;
    public Selectable gamePlusMessageOKButton;

    public Text buildVersionText;

    /// <summary>
    /// True while Update is stepping the background color toward endColor; cleared once the timer
    /// reaches zero.
    /// </summary>
    private bool fadePauseBackgroundColor;

    /// <summary>
    /// Set through AllowPause; when false, PauseMenu(true) does nothing, but PauseMenu(false) still
    /// runs.
    /// </summary>
    private bool pauseAllowed = true;

    protected int loadedLevel;

    public EBDialoguePanel dialoguePanel;
    /// <summary>
    /// One-shot flag: the next Category sound request is swallowed and the flag cleared, see
    /// PlayMenuSound.
    /// </summary>
    private bool cancelNextCategorySound;
    /// <summary>
    /// Selectable remembered by ShowDialogue and selected again when the dialogue is hidden.
    /// </summary>
    private Selectable selectOnReturnFromDialogue;

    /// <summary>
    /// Direction of the running fade; when false, the background object is deactivated at the end
    /// of the fade.
    /// </summary>
    private bool fadeIn;

    private Material pauseBackgroundMat;
    private Color originalColor;
    private Color startColor;
    private Color endColor;
    private Color c;
    /// <summary>
    /// Remaining fade time in seconds, counting down from the timer passed to
    /// FadePauseBackgroundColor.
    /// </summary>
    private float t_fadePauseBgColor;

    private static int count;

    /// <summary>
    /// Ease-in-out curve from 0 to 1 that shapes the fade; the countdown value is passed in
    /// directly as its input.
    /// </summary>
    private AnimationCurve curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    /// <summary>
    /// IsInPause, IsInOptions and IsInLevels are only written inside this class, so they stay in
    /// step with the panels it toggles.
    /// </summary>
    public bool IsInPause { get; private set; }
    public bool IsInOptions { get; private set; }
    public bool IsInLevels { get; private set; }

    /// <summary>
    /// Raised by SetIsInOptions and lowered one frame later by RevertJustChanged.
    /// </summary>
    public static bool justChanged = false;

    public enum MenuSoundType
    {
        None = 0, Pause, OK, Cancel, Category, Move
    }

    /// <summary>
    /// Starts with the options window, its outline, the pause outline and the outline camera and
    /// effect all off, so nothing is outlined until a menu opens.
    /// </summary>
    void Awake()
    {
        optionsComp.gameObject.SetActive(false);
        optionsOutlineGameObject.SetActive(false);
        pauseOutlineGameObject.SetActive(false);
        UIOutlineCamera.SetActive(false);
        UIOutlineScript.enabled = false;
    }

    /// <summary>
    /// Each time the component is enabled, clears the build version text and hides it with its
    /// parent and grandparent, and hides the pause panel.
    /// </summary>
    void OnEnable()
    {
        buildVersionText.text = string.Empty;
        buildVersionText.transform.parent.parent.gameObject.SetActive(false);
        buildVersionText.transform.parent.gameObject.SetActive(false);
        buildVersionText.gameObject.SetActive(false);
        pausePanel.SetActive(false);
    }

    void Update()
    {
        // Time.unscaledDeltaTime is used because the fade mostly runs while Time.timeScale is 0
        // during pause.
        if(fadePauseBackgroundColor)
        {
            if(t_fadePauseBgColor > 0)
            {
                // The countdown value goes straight into the curve, so with a timer of 0.65 the
                // first frame evaluates the curve at 0.65; the color starts between the two ends,
                // nearer startColor, and moves to endColor as the timer falls to 0.
                c = Color.Lerp(endColor, startColor, curve.Evaluate(t_fadePauseBgColor));
                pauseBackgroundMat.SetColor(Shader.PropertyToID("_Color"), c);
                t_fadePauseBgColor -= Time.unscaledDeltaTime;
            }
            else
            {
                // Snaps to the exact end color so the final alpha is 0.703 or 0 regardless of
                // frame timing.
                c = endColor;
                pauseBackgroundMat.SetColor(Shader.PropertyToID("_Color"), c);

                if(!fadeIn)
                {
                    pauseBackground.SetActive(false);
                }
                fadePauseBackgroundColor = false;
            }
        }
    }

    public void ShowOptions(bool v)
    {
        // Any open dialogue is closed first so it cannot remain over the options window.
        man.menuManager.HideDialogue();

        // Options open either over the pause menu or from the main menu; in any other state the
        // else branch below forces them closed.
        if (IsInPause || man.levelsManager.WeAreInMainMenu())
        {
            if (man.levelsManager.WeAreInMainMenu())
            {
                if (v)
                {
                    // The canvas is activated before the main menu is hidden, so the options
                    // window has a live parent when it is shown.
                    canvasGameObject.SetActive(v);
                    
                    optionsComp.goBackMenu = man.mainMenuManager.menuPanel;
                    optionsComp.optionsButton = man.mainMenuManager.optionsButtonSelectable;

                    man.mainMenuManager.SetMainMenuVisible(!v);


                }
                else
                {
                    optionsComp.goBackMenu = man.mainMenuManager.menuPanel;
                    optionsComp.optionsButton = man.mainMenuManager.optionsButtonSelectable;

                    man.mainMenuManager.SetMainMenuVisible(!v);
                    canvasGameObject.SetActive(v);

                    // Closing from the main menu puts the selection back on the main menu's
                    // options button.
                    if(man.mainMenuManager != null)
                    {
                        man.preventNullUISelection.SelectWhenAllowed(man.mainMenuManager.optionsButtonSelectable);
                    }
                }

                FadePauseBackground(v, 0.65f);

                // Outlining effect part
                UIOutlineCanvas.SetActive(v);
                UIOutlineCamera.SetActive(v);
                UIOutlineScript.enabled = v;
            }
            else
            {
                // In pause, the pause panel and options window swap places, each with its own
                // outline.
                pausePanel.SetActive(!v);
                pauseOutlineGameObject.SetActive(!v);
                optionsComp.gameObject.SetActive(v);
                optionsOutlineGameObject.SetActive(v);
                IsInOptions = v;

                // On return to the pause panel in the Level00TheEndlessTree scene, the levels
                // button's interactable mode is refreshed for any running story cutscene.
                if (!v && man.levelsManager.GetActiveSceneIndex() == (int)LevelsManager.SceneNames.Level00TheEndlessTree)
                {
                    SetButtonInteractableStateOnCutscene(levelsPanelButton.gameObject);
                }

                man.audioManager.SetVolumeToMenuVolume(true);
            }

            // After either branch, the options object, its outline and IsInOptions all follow v.
            optionsComp.gameObject.SetActive(v);
            optionsOutlineGameObject.SetActive(v);
            IsInOptions = v;
        }
        else
        {
            // Neither paused nor in the main menu: the outline effect and options window are shut
            // down, the cancel sound plays, the menu recorded in goBackMenu is reactivated and its
            // options button selected.
            UIOutlineCanvas.SetActive(false);
            UIOutlineCamera.SetActive(false);
            UIOutlineScript.enabled = false;

            optionsOutlineGameObject.SetActive(false);
            IsInOptions = false;

            PlayCancelSound();

            optionsComp.goBackMenu.SetActive(true);
            optionsComp.gameObject.SetActive(false);
            man.preventNullUISelection.SelectWhenAllowed(optionsComp.optionsButton);
        } 
    }

    public void SetIsInOptions(bool v)
    {
        // Unity's bool conversion on this is false once the component has been destroyed, so no
        // coroutine is started on a dead object.
        if(this)
        {
            IsInOptions = v;

            justChanged = true;
            StartCoroutine(RevertJustChanged());
        }
    }

    // Corroutine so that it waits 1 frame before running (we need to do that for the pause input action to work properly)
    IEnumerator RevertJustChanged()
    {
        if(gameObject != null)
        {
            // Waits exactly one frame, so justChanged is true for the rest of the frame in which
            // IsInOptions changed.
            yield return null;

            justChanged = false;
        }
    }

    /// <summary>
    /// RightCategory and LeftCategory only forward to the options window.
    /// </summary>
    public void RightCategory()
    {
        optionsComp.RightCategory();
    }

    public void LeftCategory()
    {
        optionsComp.LeftCategory();
    }

    // Pauses the game by setting timescale to 0 when active
    public void PauseMenu(bool setPause)
    {
        // Opening needs no scene load in progress and pauseAllowed set; closing is allowed in
        // every state so the game can always resume.
        if((!LevelsManager.loadingScene && pauseAllowed) || !setPause)
        {
            // Canvas activated, pause game, disable character movement 
            if (setPause)
            {
                canvasGameObject.SetActive(true);

                // Outlining effect
                UIOutlineCanvas.SetActive(true);
                UIOutlineCamera.SetActive(true);
                UIOutlineScript.enabled = true;

                FadePauseBackground(true, 0.65f);

                IsInPause = true;
                // A timeScale of 0 freezes scaled-time gameplay while the unscaled background fade
                // keeps running.
                Time.timeScale = 0f;

                PlayPauseSound();

                man.audioManager.SetVolumeToMenuVolume(true);
                man.fmodEventsManager.SetPausedOnSFXInstancesList(true);

                // If the player reference is missing, GlobalManagers.CheckPlayerVariables is
                // called before the player is disabled.
                if (man.playerManager == null)
                {
                    GlobalManagers.CheckPlayerVariables();
                }

                if (man.playerManager)
                {
                    man.playerManager.enabled = false;
                }

                man.inputManager.SetMenuControlsOnly();

                if (man.currentSceneSetup != null && man.cutsceneManager != null)
                {
                    man.cutsceneManager.PauseCutscene();
                }

                bool isOverworldActive = false;
                // The overworld object shows only in scenes whose index is above
                // Level00TheEndlessTree, excluding LevelXTheYellowRoom.
                isOverworldActive = man.levelsManager.GetActiveSceneIndex() > (int)LevelsManager.SceneNames.Level00TheEndlessTree;
                isOverworldActive = isOverworldActive && !(man.levelsManager.GetActiveSceneIndex() == (int)LevelsManager.SceneNames.LevelXTheYellowRoom);
                overworldGameObject.SetActive(isOverworldActive);

                // The levels button is shown only while in the Level00TheEndlessTree scene itself.
                levelsPanelButton.gameObject.SetActive(man.levelsManager.GetActiveSceneIndex() == (int)LevelsManager.SceneNames.Level00TheEndlessTree);

                // If the pause panel is already up, the call closes it instead and hands the
                // selection to selectedGameObject; otherwise it opens the panel and selects that
                // object.
                if (pausePanel.activeSelf)
                {
                    EventSystems.EventSystem.current.SetSelectedGameObject(selectedGameObject);

                    pausePanel.SetActive(false);
                    pauseOutlineGameObject.SetActive(false);
                }
                else
                {
                    pausePanel.SetActive(true);
                    pauseOutlineGameObject.SetActive(true);
                    selectedGameObject.GetComponent<Selectable>().Select();
                }

                if (man.levelsManager.GetActiveSceneIndex() == (int)LevelsManager.SceneNames.Level00TheEndlessTree)
                {
                    // If a story cutscene is playing, disable the interactable mode while keeping the visual appearance of non-interactable button
                    SetButtonInteractableStateOnCutscene(levelsPanelButton.gameObject);
                }
            }

            // Canvas deactivated, continue game, enable character movement 
            else
            {
                IsInPause = false;
                Time.timeScale = 1f;

                // Restore the gameplay volume
                man.audioManager.SetVolumeToMenuVolume(false);
                man.fmodEventsManager.SetPausedOnSFXInstancesList(false);

                if (man.playerManager != null)
                {
                    // A player entering a portal stays disabled after unpausing.
                    if (!man.playerManager.States.isEnteringPortal)
                    {
                        man.playerManager.enabled = true;

                        // Cancel jump input since if the user pauses, releases the jump button, and then unpauses, the player doesn't know
                        // the player has released the jump button
                        man.playerManager.CancelJumpInput();
                    }
                }

                man.inputManager.SetGameplayControlsOnly();

                // Hide options screen
                optionsComp.gameObject.SetActive(false);

                if(man.currentSceneSetup != null && man.cutsceneManager != null)
                {
                    man.cutsceneManager.PauseCutscene();
                }

                // Background fades out over 0.55 seconds; HidePausePanel then removes the panels
                // and the outline effect.
                FadePauseBackground(false, 0.55f);
                HidePausePanel();
            }
        }
    }

    public void HidePausePanel()
    {
        // Options are closed through ShowOptions only when they are actually visible in the
        // hierarchy, not just active on their own object.
        if (optionsComp.gameObject.activeSelf && optionsComp.gameObject.activeInHierarchy)
        {
            ShowOptions(false);
        }

        if (man.playerManager != null)
        {
            if (!man.playerManager.States.isEnteringPortal)
            {
                man.playerManager.enabled = true;

                man.playerManager.CancelJumpInput();
            }
        }

        pausePanel.SetActive(false);
        pauseOutlineGameObject.SetActive(false);

        UIOutlineCanvas.SetActive(false);
        UIOutlineCamera.SetActive(false);
        UIOutlineScript.enabled = false;

        // The canvas is turned off only if none of its children is still active, so a dialogue or
        // other panel keeps it up.
        if (!CheckIfAnyChildIsEnabled(canvasGameObject))
        {
            canvasGameObject.SetActive(false);
        }

        man.inputManager.SetGameplayControlsOnly();

        man.preventNullUISelection.AllowNullSelection();
    }

    public void HidePauseBackground()
    {
        FadePauseBackground(false, 0.55f);
    }

    public void SetPanelVisible(GameObject panel, bool visible)
    {
        // The pause panel is routed through PauseMenu so time, input and player state change with
        // it.
        if (panel.Equals(pausePanel))
        {
            PauseMenu(visible);
        }
        if (visible)
        {
            canvasGameObject.SetActive(true);
        }

        panel.SetActive(visible);

        if (!visible)
        {
            // The empty-canvas check is delayed one frame by the coroutine, letting other panels
            // activated in the same frame count as children.
            StartCoroutine(CheckIfAnyChildIsEnabledAndDisableParent(canvasGameObject));
        }

        // The levels panel is recognised by its object name "Levels Panel" and swaps places with
        // the pause panel, each with its outline.
        if (panel.name.Equals("Levels Panel"))
        {
            IsInLevels = visible;
            levelsOutlineGameObject.SetActive(visible);

            pausePanel.SetActive(!visible);
            pauseOutlineGameObject.SetActive(!visible);

            if (!visible && man.levelsManager.GetActiveSceneIndex() == (int)LevelsManager.SceneNames.Level00TheEndlessTree)
            {
                SetButtonInteractableStateOnCutscene(levelsPanelButton.gameObject);
            }
        }

        // Closing or opening the panel linked to the levels button gives the selection to that
        // button.
        if (panel.Equals(levelsPanelButton.linkedPanel))
        {
            man.preventNullUISelection.SelectWhenAllowed(levelsPanelButton);
        }
    }


    /// <summary>
    /// Will change the Color of the pauseBackground image with a curve transition, fading in or out depending on fadeIn
    /// </summary>
    /// <param name="fadeIn"></param>
    /// <param name="timer"></param>
    public void FadePauseBackground(bool fadeIn, float timer = 1f)
    {
        // The background object must be active before fading in; when fading out it stays active
        // until Update finishes the fade.
        if (fadeIn)
        {
            if (!pauseBackground.activeSelf)
            {
                pauseBackground.SetActive(true);
            }
        }

        FadePauseBackgroundColor(fadeIn, timer);
    }

    private void FadePauseBackgroundColor(bool fadeIn,float timer)
    {
        // The fade always starts from the material's current color, so a fade that interrupts
        // another continues from where that one stopped.
        pauseBackgroundMat = pauseBackground.GetComponent<Image>().material;
        originalColor = pauseBackgroundMat.color;
        startColor = originalColor;
        endColor = originalColor;

        if(fadeIn) 
        {
            // Fading in aims at alpha 0.703 with the same RGB; fading out aims at alpha 0.
            endColor.a = 0.703f;
        }
        else 
        {
            endColor.a = 0;
        }
        
        this.fadeIn = fadeIn;
        t_fadePauseBgColor = timer;

        // A negative timer is clamped to 0, so the next Update applies endColor at once.
        if (timer < 0) t_fadePauseBgColor = 0;

        fadePauseBackgroundColor = true;
    }

    /// <summary>
    /// Parameterless overload; C# picks it over GoToMainMenu(bool save = true) for a call with no
    /// arguments, and it saves.
    /// </summary>
    public void GoToMainMenu()
    {
        GoToMainMenu(true);
    }

    public void GoToMainMenu(bool save = true)
    {
        // With doNotSave set, game data is reinitialised before leaving.
        if(man.gameDataManager.doNotSave)
        {
            man.gameDataManager.InitializeGameData();
        }

        // Nothing happens while a scene is loading; otherwise any dialogue, levels panel or
        // options window is closed before the main menu scene is loaded.
        if (!LevelsManager.loadingScene)
        {
            if (save)
            {
                man.platformManager.Save();
            }

            if (OptionsWindowManager.ShowingDialog)
            {
                man.menuManager.HideDialogue();
            }

            if (man.menuManager.IsInLevels)
            {
                man.menuManager.SetPanelVisible(levelsPanelButton.linkedPanel, false);
            }

            if (man.menuManager.IsInOptions)
            {
                man.menuManager.ShowOptions(false);
            }

            man.levelsManager.UnloadActiveSceneAndLoadScene((int)LevelsManager.SceneNames.MainMenu, man.levelsManager.GetActiveSceneIndex(), false, false);

            man.cutsceneManager.ManageCutsceneMode(false);

            FadePauseBackground(false, 0.55f);
        }
    }

    public void GoToOverworld()
    {
        if (!LevelsManager.loadingScene)
        {
            // Level game state is reset only when the active scene index is above GlobalScene.
            if (man.levelsManager.GetActiveSceneIndex() > (int)LevelsManager.SceneNames.GlobalScene)
            {
                man.gameDataManager.gameData.ResetLevelGameState(man.levelsManager.GetCurrentLevel());
            }

            man.levelsManager.UnloadActiveSceneAndLoadScene((int)LevelsManager.SceneNames.Level00TheEndlessTree, man.levelsManager.GetActiveSceneIndex(), true, false);
            man.cutsceneManager.ManageCutsceneMode(false);

            FadePauseBackground(false, 0.55f);
        }
    }

    /// <summary>
    /// Registers the panel as the options window's active panel, then picks a selection in order:
    /// the panel's own active Selectable unless it is a NullPreventionImage, else the first
    /// Selectable in its children, else the first active Selectable on this component's object or
    /// its parents.
    /// </summary>
    public void SelectPanel(GameObject panel)
    {
        if (panel != null)
        {
            OptionsWindowManager.ActivePanel = panel;
            Selectable sel = panel.GetComponent<Selectable>();

            if (sel && sel.IsActive() && !(sel is NullPreventionImage))
            {
                EventSystems.EventSystem.current.SetSelectedGameObject(panel);
            }
            else
            {
                sel = panel.GetComponentInChildren<Selectable>();

                if (sel && sel.IsActive())
                {
                    EventSystems.EventSystem.current.SetSelectedGameObject(sel.gameObject);
                    sel.Select();

                    // A selected level button is also told to highlight only itself.
                    if (sel.GetComponent<LevelButton>())
                    {
                        sel.GetComponent<LevelButton>().HighlightOnlyThis();
                    }
                }
                else
                {
                    Selectable[] array = transform.GetComponentsInParent<Selectable>();

                    // Go back until you find one active Selectable component
                    for (int i = 0; i < array.Length; i++)
                    {
                        if(array[i].IsActive())
                        {
                            EventSystems.EventSystem.current.SetSelectedGameObject(array[i].gameObject);
                            sel = array[i];
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks direct children only; activeInHierarchy makes every child count as inactive when the
    /// parent itself is inactive.
    /// </summary>
    public bool CheckIfAnyChildIsEnabled(GameObject parent)
    {
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            if (parent.transform.GetChild(i).gameObject.activeInHierarchy)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same test as CheckIfAnyChildIsEnabled, run one frame later, then deactivates the parent if
    /// nothing under it is active.
    /// </summary>
    private IEnumerator CheckIfAnyChildIsEnabledAndDisableParent(GameObject parent)
    {
        yield return null;

        bool activeChild = false;

        for (int i = 0; i < parent.transform.childCount; i++)
        {
            if (parent.transform.GetChild(i).gameObject.activeInHierarchy)
            {
                activeChild = true;
                break;
            }
        }

        if (!activeChild)
        {
            parent.SetActive(false);
        }
    }

    public void AllowPause(bool newState)
    {
        pauseAllowed = newState;
    }

    public void ResetCurrentCategoryToDefaultValues()
    {
        optionsComp.ResetCurrentCategoryToDefaults();
    }

    /// <summary>
    /// Hides dialogue and takes it out of the flow of Selectables
    /// </summary>
    public void HideDialogue()
    {
        ShowDialogue(false, null, -1, null);
    }

    /// <summary>
    /// Shows the levels panel in place of the pause panel, turns every level child on, then hides
    /// the level buttons the player may not use yet.
    /// </summary>
    public void LoadAndShowLevelsPanel()
    {
        pausePanel.SetActive(false);
        levelsPanelButton.linkedPanel.SetActive(true);
        IsInLevels = true;
        levelsOutlineGameObject.SetActive(true);
        pauseOutlineGameObject.SetActive(false);

        // Children are activated first so that GetComponentsInChildren, which here also returns
        // inactive ones, sees every button in a known state.
        SetEnabledAllLevels(true);

        LevelButton[] levelButtons = levelsPanelButton.linkedPanel.GetComponentsInChildren<LevelButton>(true);

        // The start at 1 excludes the tutorial
        // We can safely exclude that bc if we're in the pause menu, we're not in any main menu scene
        for (int i = 1; i < levelButtons.Length; i++)
        {
            LevelButton levelButton = levelButtons[i];
            if (levelButton != null)
            {
                if(man.gameDataManager.doNotSave)
                {
                    levelButton.gameObject.SetActive(levelButton.enabled);
                }
                else 
                {
                    // A button stays visible only if it is enabled and its scene index is at most
                    // the highest scene visited; with 5 visited, a button loading index 7 is
                    // hidden.
                    levelButton.gameObject.SetActive(levelButton.levelIndexToLoad <= man.gameDataManager.GetHigherSceneVisited() && levelButton.enabled);
                }
            }
        }

        SelectPanel(levelsPanelButton.linkedPanel);
    }

    /// <summary>
    /// Sets the active state of every child of the levels panel, keeping the panel's own active state
    /// </summary>
    /// <param name="newState"></param>
    public void SetEnabledAllLevels(bool newState)
    {
        // Remembers the panel's own state, activates it so its children can be changed, then
        // restores that state afterwards.
        bool currentPanelState = levelsPanelButton.linkedPanel.activeSelf;
        if (levelsPanelButton.linkedPanel != null)
        {
            levelsPanelButton.linkedPanel.SetActive(true);

            for (int i = 0; i < levelsPanelButton.linkedPanel.transform.childCount; i++)
            {
                levelsPanelButton.linkedPanel.transform.GetChild(i).gameObject.SetActive(newState);
            }

            levelsPanelButton.linkedPanel.SetActive(currentPanelState);
        }
    }

    /// <summary>
    /// If a story cutscene is playing, this blocks the interactable mode for the button
    /// </summary>
    /// <param name="button"></param>
    private void SetButtonInteractableStateOnCutscene(GameObject button)
    {
        // A playing story cutscene turns the button's interactable mode off; otherwise it is
        // turned back on.
        if (man.cutsceneManager.GetAStoryCutsceneIsPlaying())
        {
            button.GetComponent<OnSelectPointerClear>().SetInteractableModeForButton(false);
        }
        else
        {
            button.GetComponent<OnSelectPointerClear>().SetInteractableModeForButton(true);
        }
    }

    // Check if levels menu is up, and if options, as they are part of the same choice
    // Not part of main menu
    public void GoBack()
    {
        
        // Options are checked first, so when both flags are set only options close on this call.
        if (IsInOptions)
        {
            ShowOptions(false);
        }
        else if (IsInLevels)
        {
            SetPanelVisible(levelsPanelButton.linkedPanel, false);
        }
    }

    public void ShowGamePlusMessage(bool show, bool showBackground = true)
    {
        // With showBackground, the canvas and the background fade, which uses the 1 second
        // default, follow show; without it only the message and outline objects change.
        if(showBackground)
        {
            canvasGameObject.SetActive(show);
            FadePauseBackground(show);
        }

        gamePlusMessageCanvas.SetActive(show);
        gamePlusOutlineGameObject.SetActive(show);
        UIOutlineCamera.SetActive(show);
        UIOutlineCanvas.SetActive(show);
        UIOutlineScript.enabled = show;

        if (show)
        {
            gamePlusMessagePanel.SetActive(show);

            // Needed for GUI not blinking after closing a pop up
            man.inputManager.SetMenuControlsOnly();

            // Selection is set directly and also queued through SelectWhenAllowed so the OK button
            // ends up selected.
            EventSystems.EventSystem.current.SetSelectedGameObject(gamePlusMessageOKButton.gameObject);
            man.preventNullUISelection.SelectWhenAllowed(gamePlusMessageOKButton);
        }
    }

    public void PlayPauseSound()
    {
        PlayMenuSound(MenuSoundType.Pause);
    }

    public void PlayHighlightSound()
    {
        PlayMenuSound(MenuSoundType.Move);
    }

    public void PlayCategorySound()
    {
        PlayMenuSound(MenuSoundType.Category);
    }

    public void PlayOKSound()
    {
        PlayMenuSound(MenuSoundType.OK);
    }

    public void PlayCancelSound()
    {
        PlayMenuSound(MenuSoundType.Cancel);
    }

    private void PlayMenuSound(MenuSoundType type)
    {
        // An empty string means no sound: None plays nothing and neither does a Category request
        // swallowed by the flag.
        string soundToPlay = string.Empty;
        switch(type)
        {
            case MenuSoundType.None:
                break;
            case MenuSoundType.Pause:
                soundToPlay = man.fmodEventsManager.menus.pause;
                break;
            case MenuSoundType.OK:
                soundToPlay = man.fmodEventsManager.menus.OK;
                break;
            case MenuSoundType.Cancel:
                soundToPlay = man.fmodEventsManager.menus.cancel;
                break;
            case MenuSoundType.Category:
                if (!cancelNextCategorySound)
                {
                    // Every Category request plays categoryMoveLeft, whichever direction was
                    // moved.
                    soundToPlay = man.fmodEventsManager.menus.categoryMoveLeft;
                }
                cancelNextCategorySound = false;
                break;
            case MenuSoundType.Move:
                soundToPlay = man.fmodEventsManager.menus.moveUp;
                break;
        }

        if(!string.IsNullOrEmpty(soundToPlay))
        {
            // Played as a one-shot at the world origin.
            man.fmodEventsManager.PlayOneShotEvent(soundToPlay, Vector3.zero);
        }
    }

    public void ShowDialogue(bool visible, UnityEvent actionToDo = null, int indexForAcceptOptionText = -1, Selectable onReturnSelectable = null, string messageKey = "", bool redAcceptButton = false)
    {
        if (visible)
        {
            // The dialogue's parent object is passed to SetPanelVisible, so the canvas is
            // activated with it and re-checked when it closes.
            SetPanelVisible(dialoguePanel.transform.parent.gameObject, true);
            dialoguePanel.PrepareDialogue(actionToDo, indexForAcceptOptionText, messageKey, redAcceptButton);

            OnlyShowDialogOutlinePanel(true);
        }
        else if (!visible)
        {
            SetPanelVisible(dialoguePanel.transform.parent.gameObject, false);
            OnlyShowDialogOutlinePanel(false);

            // The Selectable stored by the previous call is selected before being overwritten, so
            // the one passed when showing is the one restored on hide; HideDialogue passes null
            // and clears it.
            if (selectOnReturnFromDialogue != null)
            {
                selectOnReturnFromDialogue.Select();
            }
        }
        selectOnReturnFromDialogue = onReturnSelectable;
        // ShowingDialog is a static flag that GoToMainMenu reads to decide whether to hide the
        // dialogue.
        OptionsWindowManager.ShowingDialog = visible;
    }

    /// <summary>
    /// The dialogue outline replaces the pause or options outline, but only for panels that are
    /// currently active.
    /// </summary>
    private void OnlyShowDialogOutlinePanel(bool b)
    {
        dialogOutlineGameObject.SetActive(b);

        if (pausePanel.activeSelf)
        {
            pauseOutlineGameObject.SetActive(!b);
        }

        if (optionsComp.gameObject.activeSelf)
        {
            optionsOutlineGameObject.SetActive(!b);
        }
    }

    public bool ControlsCategoryIsSelected()
    {
        // True only while options are open with the Control category current.
        if (IsInOptions && optionsComp.GetCurrentCategory().category.Equals(OptionsCategories.Control))
        {
            return true;
        }

        return false;
    }

    public void SelectOptionsCategory(int newCategory)
    {
        // Both the options window and the category's own Selectable are updated; newCategory must
        // be a valid index into categories.
        optionsComp.SelectCategory(newCategory);
        optionsComp.categories[newCategory].Select();
    }

    public void SetCurrentCategory(int newcategory)
    {
        optionsComp.SetCurrentCategory(newcategory);
    }

    public void EnableCanvasGraphicRaycaster(bool enable)
    {
        if (canvasGraphicRaycaster != null)
        {
            canvasGraphicRaycaster.enabled = enable;
        }

        // In the main menu, the main menu's raycaster is toggled too, so pointer input is blocked
        // or restored on both canvases.
        if (man.levelsManager.WeAreInMainMenu() && man.mainMenuManager != null)
        {
            man.mainMenuManager.SetGraphicRaycaster(enable);
        }
    }

    /// <summary>
    /// Method required to NOT to call the category slide sound when you enter the menu
    /// </summary>
    public void CancelNextCategorySound()
    {
        cancelNextCategorySound = true;
    }
}
