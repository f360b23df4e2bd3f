using System.Collections;
using FMODUnity;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class LevelsManager : MonoBehaviour
{
    // FLAGS
    public bool LevelConfigurationIsReady { get; internal set; } = false;
    public enum SceneNames { None = -1,GlobalScene, SplashScreen, MainMenu,Level01Birth,Level00TheEndlessTree,Level02ShapesOfAMemory,
        Level03DesertOfTheMind,Level04StructuredThoughts,Level05TheLongingOfTheStones,
        LevelXTheYellowRoom,LevelXEnding,LevelXCredits}
    public enum FadeType { FadeToWhite, FadeToBlack }
    public UnityEngine.UI.RawImage fader;
    [SerializeField] private GameObject loadingPanel;
    public bool holdInitialFadeToScene = false;
    public bool fadeInVolume = false;
    public bool fadeOutVolume = false;
    private bool fadingScreen = false;
    private bool fadingVolume = false;
    private bool fading = false;
    private bool alwaysSave = false;
    AsyncOperation asyncOp = null;
    private bool startedLevelFromEditor;
    public bool StartedLevelFromEditor { get => startedLevelFromEditor; set => startedLevelFromEditor = value; }
    public static bool loadingScene = false;
    Coroutine endingLvlCoroutine = null;
    private bool hasToloadLevelGameState = false;
    //FADER
    private bool disableFaderOnFinish = false;
    private float t_fader;
    private Color originalFaderColor, finalFaderColor;
    public Color fadeColor = Color.white;
    private Color newColor;
    private int buildCount = -1;
    public int startedSceneIndex = -1;
    public int comesFromSceneIndex { get; private set; } = -1;
    private int loadingSceneIndex = -1;
    private LoadLevelCallParams loadLevelParams = new LevelsManager.LoadLevelCallParams();
    public bool startSceneWaitingFade { get; private set; }= false;
    private bool startSceneWaiting = false;
    private bool startedInOverworld = false;
    public bool StartedInOverworld { get => startedInOverworld; set => startedInOverworld = value; }
    public bool startScene { get; private set; } = false;
    public const int FIRST_PLUS_LEVEL_INDEX = 12;

    private void Awake()
    {
        LevelConfigurationIsReady = false;
        buildCount = SceneManager.sceneCountInBuildSettings;
        SceneManager.sceneLoaded -= PostLoadedScene;
        SceneManager.sceneLoaded += PostLoadedScene;


        int sceneIndex = SceneManager.GetActiveScene().buildIndex;
        if (GetActiveSceneIndex() == (int)SceneNames.GlobalScene || GetActiveSceneIndex() == -1)
        {
            loadLevelParams.AskForSceneLoad((int)SceneNames.SplashScreen);
        }
        else
        {
            if (sceneIndex.Equals((int)SceneNames.MainMenu))
                GlobalManagers.FindMainMenuManager();
            man.cameraManager.LinkSceneSpecificGameobjects(man.cameraManager.cam);
            man.inputManager.LinkSceneSpecificGameobjects();
            if (IsInPlayableScene(sceneIndex))
            {
                man.spawnManager.LinkSceneSpecificGameobjects();
            }
            GlobalManagers.CheckPlayerVariables();
            startedLevelFromEditor = true;

            ManageFMODBanks(-1, sceneIndex);
        }
    }

    #region UPDATE -----------------------------------------------------------

    private void Update()
    {
        fading = fadingScreen || fadingVolume;
        if (loadLevelParams.shouldLoadLevel)
        {
            loadLevelParams.Step();
        }
        if (fadingScreen)
        {
            DoFade();
        }

        if (startScene)
        {
            if (startSceneWaiting)
            {
                if ((man.gameDataManager != null && man.gameDataManager.loadingLevelGameState) || loadingScene)
                {
                    if (man.cameraManager == null)
                    {
                        GlobalManagers.FindSceneMiniSetup();
                    }
                    if (man.cameraManager != null)
                    {
                        man.cameraManager.LinkSceneSpecificGameobjects(man.cameraManager.cam);
                    }
                    if (man.playerManager == null)
                    {
                        GlobalManagers.CheckPlayerVariables();
                    }
                    if (GetActiveSceneIndex().Equals((int)SceneNames.LevelXTheYellowRoom) || (man.cameraManager != null && man.cameraManager.cam != null
                        && man.playerManager != null))
                    {
                        startSceneWaiting = false;
                    }
                }
                else
                    startSceneWaiting = false;
            }
            else if (startSceneWaitingFade)
            {
                if (!fadingScreen && !GetActiveSceneIndex().Equals((int)SceneNames.GlobalScene))
                {
                    FadeScreenToColor(newColor, true);
                }
                else
                {
                    startSceneWaitingFade = false;
                }
            }
            else
            {
                startScene = false;
            }
        }
    }

    private void DoFade()
    {
        if (t_fader <= 1)
        {
            fader.color = Color.Lerp(originalFaderColor, finalFaderColor, t_fader);
            t_fader += (Time.unscaledDeltaTime > Time.maximumDeltaTime) ? Time.maximumDeltaTime : Time.unscaledDeltaTime;
        }
        else
        {
            fader.color = finalFaderColor;
            fader.gameObject.SetActive(!disableFaderOnFinish);
            fadingScreen = false;
        }
    }

    #endregion ---------------------------- UPDATE

    #region LOAD SCENES AND LEVELS

    public void ResetLevel()
    {
        Time.timeScale = 1;
        man.gameDataManager.ResetLevelGameData(SceneManager.GetActiveScene().buildIndex);
        loadLevelParams.unloadActiveScene = true;
        loadLevelParams.AskForSceneLoad(SceneManager.GetActiveScene().buildIndex);
    }

    public void LoadLevelFunction(int levelIndex)
    {
        if (!fading)
        {
            if (Time.timeScale != 1)
            {
                Time.timeScale = 1;
            }
            if (!loadingScene)
                loadLevelParams.AskForSceneLoad(levelIndex);
        }
    }

    public void LoadLastLevel()
    {
        Time.timeScale = 1;
        loadLevelParams.AskForSceneLoad(man.gameDataManager.GetSavedScene());
    }

    //-- LOAD SCENES

    #region FADER

    public void FadeScreenToColor(Color c, bool disableFaderOnFinish, bool holdFader = false)
    {
        if (!fadingScreen)
        {
            fader.gameObject.SetActive(true);
            t_fader = 0;
            finalFaderColor = c;
            originalFaderColor = c;
            originalFaderColor.a = fader.color.a;
            this.disableFaderOnFinish = disableFaderOnFinish;

            if (holdFader)
            {
                fader.color = originalFaderColor;
            }
            else
            {
                fadingScreen = true;
            }
        }
    }

    public void FadeToClearRespawn(bool holdFader = false)
    {
        if (!fadingScreen)
        {
            originalFaderColor = fader.color;

            if (holdFader)
            {
                originalFaderColor = Color.black;
            }
            else
            {
                originalFaderColor.a = 1;
                finalFaderColor = fader.color;
                finalFaderColor.a = 0;
                t_fader = 0;
                disableFaderOnFinish = true;
                fadingScreen = true;
            }
            fader.gameObject.SetActive(true);
            fader.color = originalFaderColor;
        }
    }
    #endregion

    #endregion

    #region END LVLS

    public void EndSceneTrigger(int level, FadeType fade, bool loadGameState = false, int comesFromLevel = -1, float waitTime = 1)
    {
        if(endingLvlCoroutine == null)
            endingLvlCoroutine = StartCoroutine(EndSceneAsync(level, fade, loadGameState, comesFromLevel, waitTime));
    }

    public IEnumerator EndSceneAsync(int level, FadeType fade, bool loadGameState = false, int comesFromLevel = -1, float waitTime = 1)
    {
        hasToloadLevelGameState = loadGameState;
        loadingScene = true;

        Color c = (fade == FadeType.FadeToBlack)?Color.black:Color.white;
        PreLoadScene(level, comesFromLevel);

        if (!loadingPanel.activeSelf)
            loadingPanel.SetActive(true);
        if (!fadingScreen)
        {
            FadeScreenToColor(c, false);
            FadeOutMasterVolume(comesFromLevel, level);
            while (fadingScreen || (fadeOutVolume && fadingVolume))
            {
                yield return null;
            }
        }

        SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());

        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        ManageFMODBanks(comesFromLevel, level);

        if (asyncOp == null)
            asyncOp = SceneManager.LoadSceneAsync(level,LoadSceneMode.Additive);
        asyncOp.allowSceneActivation = false;
        while (!asyncOp.isDone)
        {
            if (fadingScreen || (fadeOutVolume && man.audioManager.LerpingMaster))
            {
                asyncOp.allowSceneActivation = false;
            }
            else
            {
                asyncOp.allowSceneActivation = true;
            }
            yield return null;
        }
        asyncOp = null;
        endingLvlCoroutine = null;
    }
    #endregion ---------------------------- END LVLS

    #region GENERAL PURPOSE SCENE MANAGING

    public void QuitGame()
    {
        Application.Quit();
    }

    private void LoadSceneAdditive(int levelIndex = -1, bool unloadActiveScene = false, bool loadLevelState = false, int comesFromLevel = -1)
    {
        loadLevelParams.unloadActiveScene = unloadActiveScene;
        loadLevelParams.loadLevelState = loadLevelState;
        man.levelsManager.comesFromSceneIndex = comesFromLevel;
        loadLevelParams.AskForSceneLoad(levelIndex);
    }
    #endregion ---------------------------- GENERAL PURPOSE SCENE MANAGING

    #region GENERAL PURPOSE SCENE MANAGING --> END LEVELS

    #region SCENE LOADING CALLBACKS

    internal void PreLoadScene(int goingToScene = (int)SceneNames.None, int comesFromScene = (int)SceneNames.None)
    {
        loadingSceneIndex = goingToScene;
        comesFromSceneIndex = comesFromScene;

        if (man.rumbleManager != null)
        {
            man.rumbleManager.StopVibration(false);
        }
        if (comesFromScene < (int)SceneNames.LevelXTheYellowRoom && comesFromScene > (int)SceneNames.MainMenu)
        {
            man.gameDataManager.SetLastPlayedLevel(comesFromScene);
        }
        man.inputManager.SetListenInputs(false);
    }

    public void PostLoadedScene(Scene scene, LoadSceneMode mode)
    {
        int prevLevel = GetCurrentLevel();

        loadingSceneIndex = -1;

        GlobalManagers.FindSceneMiniSetup();

        GetSceneMiniSetupParameters();
        
        if (man.cameraManager != null && man.currentSceneSetup != null)
        {
            man.cameraManager.LinkSceneSpecificGameobjects(man.currentSceneSetup.cam);
        }
        //in case we just started from the editor player has not yet abilities or gameData variables
        if (!man.gameDataManager.gameData.initialized
            || man.gameDataManager.gameData.levelGameStates == null)
        {
            man.gameDataManager.InitializeGameData();
        }
        Time.timeScale = 1;

        if (!scene.buildIndex.Equals((int)SceneNames.GlobalScene))
            SceneManager.SetActiveScene(scene);

        int activeScene = GetActiveSceneIndex();
        if (activeScene.Equals((int)SceneNames.MainMenu))
            GlobalManagers.FindMainMenuManager();
        if (IsInGameLevel() >= 0)
            man.currentSceneSetup.levelItemsManager.PrepareItems();

        FadeInMasterVolume(comesFromSceneIndex, activeScene);

        if (StartedLevelFromEditor && !activeScene.Equals((int)SceneNames.GlobalScene))
        {
            if (!activeScene.Equals((int)SceneNames.LevelXTheYellowRoom) 
                && !activeScene.Equals((int)SceneNames.Level00TheEndlessTree) 
                && man.currentSceneSetup != null
                && man.currentSceneSetup.playInitialCutscene 
                && man.currentSceneSetup.initialCutscene != null)
            {
                man.currentSceneSetup.initialCutscene.gameObject.SetActive(true);
                man.cutsceneManager.PlayCutscene(man.currentSceneSetup.initialCutscene, true);
            }
        }
        else
        {            
            if(man.levelsManager.IsInGameLevel() >= 0)
            {
                if (prevLevel >= man.gameDataManager.gameData.levelGameStates.Count
                    || !man.gameDataManager.gameData.levelGameStates[prevLevel].initialized)
                {
                    man.gameDataManager.InitializeCurrentLevel();
                }
            }
            if (IsInPlayableScene(activeScene))
            {
                man.gameDataManager.CurrentLevel();//--gets current level incrementing count
                man.spawnManager.LinkSceneSpecificGameobjects();
                
                if (man.cameraManager.cameraMovementComponent != null)
                    man.cameraManager.cameraMovementComponent.SetStartedInInitialCutscene(
                        man.currentSceneSetup.playInitialCutscene
                        && man.currentSceneSetup.initialCutscene != null
                        && !man.gameDataManager.SeenCutscene((int)CutsceneManager.Cutscenes.Intro, false)
                        || activeScene.Equals((int)SceneNames.LevelXTheYellowRoom));
            }
            bool saved = false;
            if (!activeScene.Equals((int)SceneNames.GlobalScene))
            {
                if (man.currentSceneSetup != null)
                    man.cameraManager.cam = man.currentSceneSetup.cam;
                if (man.gameDataManager.playingGamePlus)
                {
                    if (activeScene > man.gameDataManager.gameData.higherSceneVisitedPlus 
                        && activeScene < ((int)SceneNames.LevelXTheYellowRoom))
                        man.gameDataManager.gameData.higherSceneVisitedPlus = activeScene;
                }
                else
                {
                    if (activeScene > man.gameDataManager.gameData.higherSceneVisited 
                        && activeScene < ((int)SceneNames.LevelXTheYellowRoom))
                        man.gameDataManager.gameData.higherSceneVisited = activeScene;
                }

                //SET INPUT SCENE OBJECTS
                man.inputManager.LinkSceneSpecificGameobjects();
                
                if (!IsInPlayableScene(activeScene)
                    || activeScene.Equals((int)SceneNames.MainMenu))
                {
                    GlobalManagers.CheckPlayerVariables(true);
                }

                //SAVE AT LOADING SCENE
                if (!man.gameDataManager.doNotSave && IsInPlayableScene())
                {
                    man.gameDataManager.Save(true);
                    saved = true;
                }
                //--SAVE
            }
            else if (activeScene.Equals((int)SceneNames.MainMenu))
            {
                man.menuManager.HidePausePanel();
                man.cutsceneManager.InstantSetPanels(false);
            }

            if (man.levelsManager.IsInPlayableScene() 
                && man.gameDataManager.doNotSave
                && man.currentSceneSetup != null
                && man.currentSceneSetup.levelItemsManager != null
                && man.currentSceneSetup.levelItemsManager.itemPartsPlus != null
                && man.currentSceneSetup.levelItemsManager.itemPartsPlus.Length > 0)
            {
                for (int i = 0; i < man.currentSceneSetup.levelItemsManager.itemPartsPlus.Length; i++)
                {
                    man.currentSceneSetup.levelItemsManager.itemPartsPlus[i].gameObject.SetActive(false);
                }
            }

            man.cutsceneManager.SetPlayingCutscene(null);
            #region --  LOAD LEVEL STATE
            if (activeScene > (int)SceneNames.MainMenu)
            {
                if(!man.gameDataManager.doNotSave && alwaysSave && !saved
                    || hasToloadLevelGameState)
                {
                    man.gameDataManager.LoadLevelState();
                    hasToloadLevelGameState = false;
                }
                else
                {
                    if (activeScene.Equals((int)SceneNames.Level02ShapesOfAMemory) 
                        || activeScene.Equals((int)SceneNames.Level03DesertOfTheMind) 
                        || activeScene.Equals((int)SceneNames.Level04StructuredThoughts) 
                        || activeScene.Equals((int)SceneNames.Level05TheLongingOfTheStones))
                    {
                        if(!man.gameDataManager.ReinitializeLevel(prevLevel))
                        {
                            Debug.LogError("Error reinitializing level", this);
                        }
                    }

                    //PLAY CUTSCENE AT LOADING LEVEL
                    if (man.currentSceneSetup.playInitialCutscene && man.currentSceneSetup.initialCutscene != null)
                    {
                        man.cutsceneManager.PlayCutscene(man.currentSceneSetup.initialCutscene, true);
                    }
                    //--PLAY CUTSCENE
                }
            }
            #endregion -- LOAD LEVEL STATE
        }

        man.inputManager.SetListenInputs(true);
        hasToloadLevelGameState = false;

        if (man.menuManager != null && activeScene > (int)SceneNames.SplashScreen
            && man.menuManager.IsInPause)
            man.menuManager.PauseMenu(false);

        if (!holdInitialFadeToScene)
            TriggerStartScene();

        LevelConfigurationIsReady = true;
        GlobalManagers.CheckPlayerVariables();
        if(man.playerManager != null)
            man.playerManager.SetActivePlayer(true);

        loadingScene = false;
        loadingPanel.SetActive(false);
    }

    #endregion --------------------------- SCENE LOADING CALLBACKS

    private void FadeOutMasterVolume(int comesFromScene, int goesToScene)
    {
        bool useGameplayVolume = false;
        if ((comesFromScene.Equals((int)SceneNames.Level05TheLongingOfTheStones)
            && goesToScene.Equals((int)SceneNames.LevelXTheYellowRoom))
            || (comesFromScene.Equals((int)SceneNames.LevelXTheYellowRoom)
            && goesToScene.Equals((int)SceneNames.LevelXEnding)))
        {
            useGameplayVolume = true;
        }

        if (fadeOutVolume)
        {
            if (useGameplayVolume)
            {
                man.audioManager.ChangeGameplayVolume(0, 1, false);
            }
            else
            {
                man.audioManager.ChangeMasterVolume(0f, 1);
            }
        }
    }

    private void FadeInMasterVolume(int comesFromScene, int goesToScene)
    {
        float targetMasterVolume = man.optionsManager.GetSavedMasterVolume();
        bool useGameplayVolume = false;
        if ((comesFromScene.Equals((int)SceneNames.Level05TheLongingOfTheStones) 
            && goesToScene.Equals((int)SceneNames.LevelXTheYellowRoom)) 
            || (comesFromScene.Equals((int)SceneNames.LevelXTheYellowRoom)
            && goesToScene.Equals((int)SceneNames.LevelXEnding)))
        {
            useGameplayVolume = true;
        }

        if(man.audioManager != null && fadeInVolume)
        {
            if(useGameplayVolume)
            {
                man.audioManager.ChangeGameplayVolume(1, 1, true);
            }
            else
            {
                man.audioManager.SetMasterVolume(0);
                man.audioManager.ChangeMasterVolume(targetMasterVolume, 1);
            }
        }
        else if(man.audioManager != null)
        {
            man.audioManager.SetMasterVolume(targetMasterVolume);
        }
    }

    public void UnloadActiveSceneAndLoadScene(int levelIndex, int comesFromLevel = -1, 
                                              bool loadLevelGameState = false, bool forceGoToScene = false)
    {
        if (!fading || forceGoToScene)
        {
            if (man.menuManager.pausePanel.gameObject.activeSelf)
            {
                man.menuManager.HidePausePanel();
            }
            man.menuManager.HidePauseBackground();
            if (forceGoToScene)
            {
                loadLevelParams.unloadActiveScene = true;
                loadLevelParams.loadLevelState = loadLevelGameState;
                man.levelsManager.comesFromSceneIndex = comesFromLevel;
                loadLevelParams.AskForSceneLoad(levelIndex);
            }
            else if (!loadingScene)
            {
                loadLevelParams.unloadActiveScene = true;
                loadLevelParams.loadLevelState = loadLevelGameState;
                man.levelsManager.comesFromSceneIndex = comesFromLevel;
                loadLevelParams.AskForSceneLoad(levelIndex);
            }
        }
    }

    public static bool SceneExists(string sceneName)
    {
        return SceneManager.GetSceneByName(sceneName).IsValid();
    }

    #endregion ------------------------------ LOAD SCENES AND LEVELS
        

    #region GET SCENE SPECIFIC PARAMETERS

    private void GetSceneMiniSetupParameters()
    {
        if(man.currentSceneSetup != null)
        {
            fadeInVolume = man.currentSceneSetup.fadeInVolume;
            fadeOutVolume = man.currentSceneSetup.fadeOutVolume;
            alwaysSave = man.currentSceneSetup.progressAlwaysSaved;
            fadeColor = man.currentSceneSetup.fadeColor;
            holdInitialFadeToScene = man.currentSceneSetup.holdInitialFadeToScene;
        }
    }    

    public void TriggerStartScene()
    {
        newColor = fader.color;
        newColor.a = 0;
        startScene = true;
        startSceneWaiting = true;
        startSceneWaitingFade = true;
    }
    #endregion -------------------------- GET SCENE SPECIFIC PARAMETERS

    #region SCENE NAMING AND INDEXING

    public int GetActiveSceneIndex()
    {
        int sceneIndex = -1;
        if (SceneManager.sceneCount > 1)
        {
            try
            {
                sceneIndex = SceneManager.GetSceneAt(1).buildIndex;
            }
            catch(System.Exception) { };
        }
        return sceneIndex;
    }

    public bool IsInPlayableScene()
    {
        int sceneIndex = GetActiveSceneIndex();
        return !(sceneIndex.Equals((int)SceneNames.GlobalScene) || sceneIndex.Equals((int)SceneNames.SplashScreen)
            || sceneIndex.Equals((int)SceneNames.MainMenu) || sceneIndex.Equals((int)SceneNames.LevelXEnding)
            || sceneIndex.Equals((int)SceneNames.LevelXCredits) || sceneIndex.Equals(-1));
    }

    public bool IsInPlayableScene(int scene)
    {
        return !(scene.Equals((int)SceneNames.GlobalScene) || scene.Equals((int)SceneNames.SplashScreen)
            || scene.Equals((int)SceneNames.MainMenu) || scene.Equals((int)SceneNames.LevelXEnding)
            || scene.Equals((int)SceneNames.LevelXCredits) || scene.Equals(-1))
            || ((!scene.Equals((int)SceneNames.GlobalScene) && !scene.Equals((int)SceneNames.SplashScreen) 
            && !scene.Equals((int)SceneNames.MainMenu) && !scene.Equals((int)SceneNames.LevelXEnding)
            && !scene.Equals(-1) && !scene.Equals((int)SceneNames.LevelXCredits)) && man.gameDataManager.doNotSave);
    }

    public int IsInGameLevel(int scene)
    {
        if (scene.Equals((int)SceneNames.Level01Birth))
        {
            return (int)SceneNames.Level01Birth - (int)SceneNames.Level01Birth;
        }
        else if (scene.Equals((int)SceneNames.Level02ShapesOfAMemory))
        {
            return (int)SceneNames.Level02ShapesOfAMemory - (int)SceneNames.Level00TheEndlessTree;
        }
        else if (scene.Equals((int)SceneNames.Level03DesertOfTheMind))
        {
            return (int)SceneNames.Level03DesertOfTheMind - (int)SceneNames.Level00TheEndlessTree;
        }
        else if (scene.Equals((int)SceneNames.Level04StructuredThoughts))
        {
            return (int)SceneNames.Level04StructuredThoughts - (int)SceneNames.Level00TheEndlessTree;
        }
        else if (scene.Equals((int)SceneNames.Level05TheLongingOfTheStones))
        {
            return (int)SceneNames.Level05TheLongingOfTheStones - (int)SceneNames.Level00TheEndlessTree;
        }
        else
        {
            return -1;
        }
    }

    public int IsInGameLevel()
    {
        int scene = GetActiveSceneIndex();
        if (scene.Equals((int)SceneNames.Level01Birth))
        {
            return (int)SceneNames.Level01Birth - (int)SceneNames.Level01Birth;
        }
        else if (scene.Equals((int)SceneNames.Level02ShapesOfAMemory))
        {
            return (int)SceneNames.Level02ShapesOfAMemory - (int)SceneNames.Level00TheEndlessTree;
        }
        else if (scene.Equals((int)SceneNames.Level03DesertOfTheMind))
        {
            return (int)SceneNames.Level03DesertOfTheMind - (int)SceneNames.Level00TheEndlessTree;
        }
        else if (scene.Equals((int)SceneNames.Level04StructuredThoughts))
        {
            return (int)SceneNames.Level04StructuredThoughts - (int)SceneNames.Level00TheEndlessTree;
        }
        else if (scene.Equals((int)SceneNames.Level05TheLongingOfTheStones))
        {
            return (int)SceneNames.Level05TheLongingOfTheStones - (int)SceneNames.Level00TheEndlessTree;
        }
        else
        {
            return -1;
        }
    }

    public int BuildLevelCount()
    {
        if(buildCount == -1)
        {
            try { buildCount = SceneManager.sceneCountInBuildSettings; } catch(System.Exception){}
        }
        return buildCount;
    }

    public string GetLevelNameByIndex(int levelIndex)
    {
        return System.IO.Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(levelIndex));
    }

    public static string loadedLevelName = string.Empty;

    public int GetLevelIndexByName(string levelName)
    {
        Scene foundScene = SceneManager.GetSceneByName(levelName);
        if (foundScene.name != null && foundScene.name.Equals(levelName))
        {
            return foundScene.buildIndex;
        }
        else
        {
            //Try to find were it is in the build
            for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
            {
                string buildSceneName = System.IO.Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(i));
                if(buildSceneName != null && buildSceneName.Equals(levelName))
                {
                    return i;
                }
            }
        }
        return -1;
    }

    public int GetLastLevelPlayed()
    {
        if (man.gameDataManager.playingGamePlus)
        {
            return (man.gameDataManager.gameData.lastPlayedLevelPlus < ((int)SceneNames.Level00TheEndlessTree))? (int)SceneNames.Level00TheEndlessTree : man.gameDataManager.gameData.lastPlayedLevelPlus;
        }
        else
        {
            return (man.gameDataManager.gameData.lastPlayedLevel < ((int)SceneNames.Level00TheEndlessTree)) ? (int)SceneNames.Level00TheEndlessTree : man.gameDataManager.gameData.lastPlayedLevel;
        }
    }

    public bool WeAreBeforeMainMenu()
    {
        //we are before main menu, that is, we are in Global Scene or Splash Screen
        return SceneManager.sceneCount == 1 || 
            (SceneManager.sceneCount > 1 && SceneManager.GetSceneAt(1).buildIndex < (int)SceneNames.MainMenu);
    }

    public bool WeAreInOrBeforeMainMenu()
    {
        bool sceneCountOK = SceneManager.sceneCount > 1;
        bool buildIndexOK = false;
        if(sceneCountOK)
            buildIndexOK = (SceneManager.GetSceneAt(1).buildIndex <= (int)SceneNames.MainMenu);
        return sceneCountOK && buildIndexOK;
    }

    public bool WeAreInMainMenu()
    {
        return SceneManager.sceneCount > 1 && SceneManager.GetSceneAt(1).buildIndex == (int)SceneNames.MainMenu && SceneManager.sceneCountInBuildSettings > 3;
    }

    public void SetLoadingScene(bool newState)
    {
        loadingScene = newState;
    }

    public bool IsFading()
    {
        return fading;
    }
    public int LoadingSceneIndex()
    {
        return loadingSceneIndex;
    }

    public bool IsLoadingYellowroomOrEnding()
    {
        return loadingSceneIndex.Equals((int)SceneNames.LevelXTheYellowRoom) || loadingSceneIndex.Equals((int)SceneNames.LevelXEnding);
    }

    public int GetCurrentLevel()
    {
        int currentLevel = GetActiveSceneIndex();
        if (man.gameDataManager.playingGamePlus)
        {
            currentLevel += FIRST_PLUS_LEVEL_INDEX;
        }
        return currentLevel;
    }

    public int GetLastScenePlayed()
    {
        if (man.gameDataManager.playingGamePlus)
        {
            return (man.gameDataManager.gameData.lastPlayedLevelPlus - FIRST_PLUS_LEVEL_INDEX);
        }
        else
        {
            return man.gameDataManager.gameData.lastPlayedLevel;
        }
    }

    #endregion ----------------------- SCENE NAMING AND INDEXING

    #region SCENE MEMORY MANAGING

    private void ManageFMODBanks(int previousLevel, int nextLevel)
    {
        man.fmodEventsManager.UnloadFMODBankAndSampleData(previousLevel, nextLevel);
        man.fmodEventsManager.LoadFMODBanksAndSamples(previousLevel, nextLevel);
    }

    #endregion ------------------------ SCENE MEMORY MANAGING

    private class LoadLevelCallParams
    {
        public bool shouldLoadLevel = false;
        public int levelIndex = -1;
        public bool unloadActiveScene = false;
        public bool loadLevelState = false;
        static byte loadStep = 0;
        static bool preWaitDone = false;
        static bool waiting = false;
        static float tWaitTime = 0;
        public void ResetParams()
        {
            shouldLoadLevel = false;
            levelIndex = -1;
            unloadActiveScene = false;
            loadLevelState = false;
            loadStep = 0;
            preWaitDone = false;
            waiting = false;
            loadingScene = false;
            man.levelsManager.asyncOp = null;
        }
        public void AskForSceneLoad(int nextSceneIndex)
        {
            if (loadStep == 0 && !loadingScene)
            {
                levelIndex = nextSceneIndex;
                shouldLoadLevel = true;
                loadingScene = true;
            }
        }

        public void Step()
        {
            if (loadStep == 0)
            {
                FirstStep();
            }
            else if (loadStep == 1)
            {
                SecondStep();
            }
            else if (loadStep == 2)
            {
                ThirdStep();
            }
            else
            {
                ResetParams();
            }
        }

        private void FirstStep()
        {
            if (!preWaitDone)
            {
                Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
                if (levelIndex == -1)
                    levelIndex = (int)SceneNames.LevelXTheYellowRoom;
                man.levelsManager.hasToloadLevelGameState = loadLevelState;

                Color c;
                if (levelIndex == -1 || levelIndex == (int)SceneNames.Level01Birth
                    || (levelIndex == (int)SceneNames.LevelXTheYellowRoom && man.levelsManager.comesFromSceneIndex == (int)SceneNames.MainMenu))
                {
                    c = Color.black;
                }
                else
                {
                    c = Color.white;
                }

                man.levelsManager.PreLoadScene(levelIndex, man.levelsManager.comesFromSceneIndex);

                if (levelIndex > (int)SceneNames.GlobalScene)
                {
                    man.levelsManager.FadeScreenToColor(c, false);
                    waiting = true;
                    preWaitDone = true;
                }
                waiting = true;
                preWaitDone = true;
                man.levelsManager.FadeOutMasterVolume(man.levelsManager.comesFromSceneIndex, levelIndex);
            }

            if (waiting && !man.levelsManager.fading)
            {
                waiting = false;
                preWaitDone = false;
                waiting = false;
                loadStep++;
            }
        }

        private void SecondStep()
        {
            if (!preWaitDone && !man.levelsManager.loadingPanel.activeSelf)
            {
                preWaitDone = true;
                waiting = true;
                man.levelsManager.loadingPanel.SetActive(true);
            }

            if (preWaitDone && waiting)
            {
                if (man.levelsManager.fadingScreen || (man.levelsManager.fadeOutVolume && man.levelsManager.fadingVolume))
                {
                    waiting = true;
                }
                else
                {
                    waiting = false;

                    if (unloadActiveScene && SceneManager.sceneCount > 1)
                        SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(1));

                    preWaitDone = false;
                    waiting = false;
                    tWaitTime = 0;
                    loadStep++;
                }
            }
        }

        private void ThirdStep()
        {
            if (!preWaitDone)
            {
                if (tWaitTime < 1)
                    tWaitTime += Time.unscaledDeltaTime;
                else
                {
                    man.levelsManager.ManageFMODBanks(man.levelsManager.comesFromSceneIndex, levelIndex);

                    if (man.levelsManager.asyncOp == null)
                        man.levelsManager.asyncOp = SceneManager.LoadSceneAsync(levelIndex, LoadSceneMode.Additive);

                    man.levelsManager.asyncOp.allowSceneActivation = false;
                    preWaitDone = true;
                    waiting = true;
                }
            }

            if (preWaitDone && waiting)
            {
                if (man.levelsManager.asyncOp != null && man.levelsManager.asyncOp.isDone)
                {
                    man.levelsManager.asyncOp.allowSceneActivation = true;
                    man.audioManager.ChangeGameplayVolume(1, 2, true);
                    loadStep++;
                }

                if (man.levelsManager.fadingScreen || (man.levelsManager.fadeOutVolume && man.levelsManager.fadingVolume))
                {
                    man.levelsManager.asyncOp.allowSceneActivation = false;
                }
                else
                {
                    man.levelsManager.asyncOp.allowSceneActivation = true;
                }
            }
        }
    }
}
