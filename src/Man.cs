/*
 * Gathers static references to managers and scene objects under one type name so any script can
 * reach them without lookups. The struct holds no instance data; every member is static and is
 * read through the type itself.
 */
using UnityEngine;

/// <summary>
/// A struct of static fields to easily access e.g. managers from anywhere in the code. Use the prefix "man." and see all the singletons!
/// </summary>
public struct man
{
    /// <summary>
    /// Static reference fields start as null, so reading one before another script assigns it
    /// yields null.
    /// </summary>
    public static GlobalManagers globalManagers;
    public static OptionsManager optionsManager;
    public static LocalizationManager localizationManager;
    public static GameDataManager gameDataManager;
    public static ScreenshotManager screenshotManager;
    public static CutsceneManager cutsceneManager;
    public static RumbleManager rumbleManager;
    public static SpawnManager spawnManager;
    public static CameraManager cameraManager;
    public static AudioManager audioManager;
    public static FMODEventsManager fmodEventsManager;
    public static MenuManager menuManager;
    public static LevelsManager levelsManager;
    public static InputManager inputManager;
    public static QualityOptionsManager qualityOptionsManager;

    /// <summary>
    /// Scene-specific references follow; they can be reassigned when scenes change.
    /// </summary>
    public static GameObject player;
    public static PlayerManager playerManager;
    public static PlayerDebugLinesManager playerDebugLinesManager;
    public static PlatformManager platformManager;
    public static PlatformButtonsManager platformButtonsManager;
    public static ControlsManager controlsManager;
    public static DebugManager debugManager;
    public static SceneMiniSetup currentSceneSetup;
    public static DemoManager demoManager;
    public static MainMenuManager mainMenuManager;

    public static PreventNullUISelection preventNullUISelection;
}
