using UnityEngine;

/// <summary>
/// Holds references to the shared services. AssignManagers copies them into the static man holder
/// so other scripts can reach them.
/// </summary>
public class GlobalManagers : MonoBehaviour
{
    static GlobalManagers _m;
    public static GlobalManagers Singleton;

    public OptionsManager optionsManager;
    public PlatformManager platformManager;
    public ControlsManager controlsManager;
    public LocalizationManager localizationManager;
    public GameDataManager gameDataManager;
    public ScreenshotManager screenshotManager;
    public CutsceneManager cutsceneManager;
    public RumbleManager rumbleManager;
    public SpawnManager spawnManager;
    public CameraManager cameraManager;
    public AudioManager audioManager;
    public FMODEventsManager fmodEventsManager;
    public MenuManager menuManager;
    public LevelsManager levelsManager;
    public InputManager inputManager;
    public QualityOptionsManager qualityOptionsManager;
    public PlatformButtonsManager platformButtonsManager;
    public DebugManager debugManager;
    public DemoManager demoManager;
    public PreventNullUISelection preventNullUISelection;

    public GlobalManagers() { }

    public void Awake()
    {
        if (Singleton == null) Singleton = this;
        AssignManagers();
    }

    /// <summary>
    /// Also runs in the editor when values change, so man stays filled while not in play mode.
    /// </summary>
    public void OnValidate()
    {
        AssignManagers();
    }

    //This function is to find dinamically the sceneminisetup only if it is needed. Because this script is in the root type prefab every time some script calls it it will not search for the current instance of miniScene searched but at least for the prefab one
    public static void FindSceneMiniSetup()
    {
        man.currentSceneSetup = FindObjectOfType<SceneMiniSetup>();
    }

    //Same as above
    public static void FindMainMenuManager()
    {
        man.mainMenuManager = FindObjectOfType<MainMenuManager>();
    }

    //Same as above
    public static void CheckPlayerVariables(bool forceUpdate = false)
    {
        // Scene index 10 is allowed even when it is not a playable scene.
        if (man.levelsManager.IsInPlayableScene() || forceUpdate || man.levelsManager.GetActiveSceneIndex().Equals((int)LevelsManager.SceneNames.LevelXEnding))
        {

            // The cached player is kept unless it is null or forceUpdate is true. The components
            // below are only looked up when they are still unset, so with forceUpdate they can
            // stay tied to the old player object.
            if (man.player == null || forceUpdate)
            {
                man.player = GameObject.Find("Player"); //This kind of search is harcoded performance proven with 1,2 miliseconds
            }


            if (man.playerManager == null && man.player != null)
            {
                man.playerManager = man.player.GetComponent<PlayerManager>();
            }


            if (man.playerDebugLinesManager == null && man.player != null)
            {
                man.playerDebugLinesManager = man.player.GetComponent<PlayerDebugLinesManager>();
            }
        }
    }

    public void AssignManagers()
    {
        // The first GlobalManagers to register stays in use. Later instances do not replace
        // man.globalManagers.
        if (man.globalManagers == null) { man.globalManagers = Singleton; }

        //Assign to the manager static holder the manager getted after the load of a scene
        if (man.globalManagers != null)
        {
            man.optionsManager = man.globalManagers.optionsManager;
            man.controlsManager = man.globalManagers.controlsManager;
            man.localizationManager = man.globalManagers.localizationManager;
            man.gameDataManager = man.globalManagers.gameDataManager;
            man.screenshotManager = man.globalManagers.screenshotManager;
            man.cutsceneManager = man.globalManagers.cutsceneManager;
            man.rumbleManager = man.globalManagers.rumbleManager;
            man.spawnManager = man.globalManagers.spawnManager;
            man.cameraManager = man.globalManagers.cameraManager;
            man.audioManager = man.globalManagers.audioManager;
            man.fmodEventsManager = man.globalManagers.fmodEventsManager;
            man.menuManager = man.globalManagers.menuManager;
            man.levelsManager = man.globalManagers.levelsManager;
            man.inputManager = man.globalManagers.inputManager;
            man.qualityOptionsManager = man.globalManagers.qualityOptionsManager;
            man.platformButtonsManager = man.globalManagers.platformButtonsManager;
            man.debugManager = man.globalManagers.debugManager;
            man.demoManager = man.globalManagers.demoManager;
            man.preventNullUISelection = man.globalManagers.preventNullUISelection;
            man.platformManager = man.globalManagers.platformManager;
        }
    }

    /// <summary>
    /// Finds an instance in the scene when Singleton is not set yet, then fills man from it. If
    /// none is found, nothing is assigned.
    /// </summary>
    public static void FindInstance() //This function is to compensate the error produced in the general class static
    {
        if (Singleton == null)
            Singleton = FindObjectOfType<GlobalManagers>();

        if (Singleton != null)
        {
            Singleton.AssignManagers();
        }
    }
}
