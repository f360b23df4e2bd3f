/*
 * Keeps saved progress in gameData and ties it to the running scene. Lifecycle hooks set up the
 * platform save engine and a fresh GameData. Per-level LevelGameState entries are sized from what
 * the scene holds: story cutscenes, item parts and switch children. Gameplay calls write caught
 * items, switch slots, seen cutscenes and safe spawners into the current level's entry and then
 * call Save. Loading a level runs LoadLevelStateFunc as a single coroutine that reapplies this
 * state to the scene and then activates the player. When playingGamePlus is set, reads and writes
 * use the *Plus fields or add LevelsManager.FIRST_PLUS_LEVEL_INDEX, so that flag has to be right
 * before any of them run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Slate;
using UnityEngine;

public partial class GameDataManager : MonoBehaviour
{
    /// <summary>
    /// Whole save model in memory. Awake and Delete replace it with a new GameData, and several
    /// methods do the same when the level list is missing or too short for the current level index.
    /// </summary>
    public GameData gameData;

    public int gameMode; //In-game = 0; Menu = 1;
    /// <summary>
    /// When set, Save and Load do nothing and LoadLevelState takes a reduced path.
    /// </summary>
    public bool doNotSave;
    /// <summary>
    /// Chooses the .json extension over .dat for every file name built below.
    /// </summary>
    public bool saveAsJson;
    /// <summary>
    /// Cleared by Delete.
    /// </summary>
    public bool loadedFile;
    /// <summary>
    /// True while LoadLevelStateFunc runs. LoadLevelState also raises it before starting the
    /// coroutine, so the flag is already up in the same frame.
    /// </summary>
    public bool loadingLevelGameState;
    /// <summary>
    /// Selects the *Plus fields of gameData and itemPartsPlus instead of itemParts. Where level
    /// numbers are built, it adds LevelsManager.FIRST_PLUS_LEVEL_INDEX, or an achievement offset of
    /// 6.
    /// </summary>
    public bool playingGamePlus;

    /// <summary>
    /// Debug toggles. cleanGameData wipes stored data through the platform engine on every
    /// OnEnable; the other two act as one-shot inspector buttons handled in OnValidate.
    /// </summary>
    [Header("/// DEBUG ///")] public bool cleanGameData;
    public bool resetLevelGameState;
    public bool DeleteGamestateFile;

    /// <summary>
    /// Base names shared by the file-name helpers and DeleteProgressForBuild; the extension is
    /// added from saveAsJson.
    /// </summary>
    private const string gameDataFilename = "gameData";
    private const string gameDataBackupFilename = "gameData_b";
    private const string binaryExtension = ".dat";

    /// <summary>
    /// Handle of the running LoadLevelStateFunc. While it is non-null, LoadLevelState will not
    /// start a second restore, until the coroutine ends or ResetAsyncOpCoroutine clears it.
    /// </summary>
    private Coroutine asyncop;

    private void Awake()
    {
        // Starts from an empty GameData so gameData is not null before anything reads it.
        InitializeGameData();
    }

    private void OnEnable()
    {
        // The platform manager may not be registered yet, so FindInstance is asked to fill it in
        // before it is used.
        if (man.platformManager == null)
        {
            GlobalManagers.FindInstance();
        }

        if (man.platformManager != null)
        {
            // The save engine has to be assigned before the debug wipe below can call
            // platformGameDataEngine.
            man.platformManager.AssignPlatformEngine();

            if (cleanGameData)
            {
                man.platformManager.platformGameDataEngine.Delete();
            }

            // gameMode goes back to in-game (0) on each enable that finds a platform manager.
            gameMode = 0;
        }
    }

    private void OnValidate()
    {
        // OnValidate runs in the editor when inspector values change, so these toggles act as
        // buttons: each action runs once and its flag is set back to false.
        if (man.platformManager != null)
        {
            man.platformManager.AssignPlatformEngine();

            if (DeleteGamestateFile)
            {
                Delete();
                DeleteGamestateFile = false;
            }

            if (resetLevelGameState)
            {
                ResetLevelGameStateFunc();
                resetLevelGameState = false;
            }
        }
    }

    private void Start()
    {
        // A level index of -1 means no level. Otherwise, a level that has no usable entry yet (see
        // CurrentLevelInitialized) gets one at start-up.
        if (man.levelsManager.GetCurrentLevel() > -1 && !CurrentLevelInitialized())
        {
            InitializeCurrentLevel();
        }

        // Cutscene.OnCutsceneStopped is static; removing the handler before adding it keeps this
        // instance subscribed at most once.
        Cutscene.OnCutsceneStopped -= Cutscene_OnCutsceneStopped;
        Cutscene.OnCutsceneStopped += Cutscene_OnCutsceneStopped;
    }

    public string FileNameWithoutExtension()
    {
        return gameDataFilename;
    }

    /// <summary>
    /// For example, saveAsJson false gives "gameData.dat" and true gives "gameData.json".
    /// </summary>
    public string FileNameWithExtension()
    {
        string i = gameDataFilename + (saveAsJson == true ? ".json" : binaryExtension);
        return i;
    }
    
    public string GetFilesExtension()
    {
        return saveAsJson == true ? ".json" : binaryExtension;
    }

    /// <summary>
    /// Same pattern with the backup base name, for example "gameData_b.dat".
    /// </summary>
    public string BackupFileNameWithExtension()
    {
        string i = gameDataBackupFilename + (saveAsJson == true ? ".json" : binaryExtension);
        return i;
    }

    /// <summary>
    /// Runs for every stopped cutscene outside LevelXTheYellowRoom. The stopped cutscene is matched
    /// by name; the first match is marked seen in the current level, deactivated and saved, and
    /// later entries with the same name are ignored.
    /// </summary>
    public void Cutscene_OnCutsceneStopped(Cutscene obj)
    {
        if (!man.levelsManager.GetActiveSceneIndex().Equals((int)LevelsManager.SceneNames.LevelXTheYellowRoom))
        {
            // Flags on the camera movement component that play started inside the initial
            // cutscene; this happens only when the names match.
            if (man.currentSceneSetup.initialCutscene != null && obj.name.Equals(man.currentSceneSetup.initialCutscene.name))
            {
                if (man.cameraManager.cameraMovementComponent != null)
                {
                    man.cameraManager.cameraMovementComponent.SetStartedInInitialCutscene(true);
                }
            }

            // The seen flags below index into the current level entry, so the entry must exist
            // first.
            if (!CurrentLevelInitialized())
            {
                InitializeCurrentLevel();
            }

            bool found = false;

            for (int i = 0; i < man.currentSceneSetup.storyCutscenes.Length; i++)
            {
                if (man.currentSceneSetup.storyCutscenes[i].name.Equals(obj.name))
                {
                    SetSeenCutscene(i, false, true);
                    man.currentSceneSetup.storyCutscenes[i].gameObject.SetActive(false);

                    Save();
                    found = true;
                    break;
                }
            }

            // Middle-story entries are searched only when no story cutscene matched, so a name
            // present in both lists is recorded as a story cutscene only.
            if (!found)
            {
                for (int i = 0; i < man.currentSceneSetup.middleStoryCutscenes.Length; i++)
                {
                    if (man.currentSceneSetup.middleStoryCutscenes[i].cutscene.name.Equals(obj.name))
                    {
                        SetSeenCutscene(i, true, true);
                        man.currentSceneSetup.middleStoryCutscenes[i].gameObject.SetActive(false);
                        Save();
                        found = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// cutscene is a position in the scene's storyCutscenes or middleStoryCutscenes array.
    /// InitializeCurrentLevel sizes the saved lists from those same arrays, so the positions line
    /// up.
    /// </summary>
    private void SetSeenCutscene(int cutscene, bool middleStory, bool seen)
    {
        if (middleStory)
        {
            gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].seenMiddleStoryCutscenes[cutscene] = seen;
        }
        else
        {
            gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].seenCutscenes[cutscene] = seen;
        }
    }

    /// <summary>
    /// Clears the current level's saved entry, resets the level in the scene, and saves the cleared
    /// state.
    /// </summary>
    private void ResetLevelGameStateFunc()
    {
        gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].Reset();
        man.levelsManager.ResetLevel();
        Save();
    }

    /// <summary>
    /// Toggles between 0 and 1; any value other than 0 becomes 0.
    /// </summary>
    public void SwitchMode()
    {
        if (gameMode == 0)
        {
            gameMode = 1;
        }
        else
        {
            gameMode = 0;
        }
    }

    /// <summary>
    /// Writing is done by man.platformManager; with doNotSave set, nothing happens.
    /// </summary>
    public void Save(bool useDialogs = true)
    {
        if (!doNotSave)
        {
            man.platformManager.Save();
        }
    }

    /// <summary>
    /// Same gate as Save; reading is done by man.platformManager.
    /// </summary>
    public void Load(bool forceLoad = false)
    {
        if (!doNotSave)
        {
            man.platformManager.Load();
        }
    }

    /// <summary>
    /// Static, so it runs without an instance. It removes the primary and backup files in both
    /// .json and .dat form, plus a .tmp file, from Application.persistentDataPath. Each file that
    /// existed is logged, and missing ones are skipped.
    /// </summary>
    public static void DeleteProgressForBuild()
    {
        // Workaround added because GameDataEngine methods are private and so they can not be accessed statically...
        string fullFileNameJson = Path.Combine(Application.persistentDataPath, gameDataFilename + ".json");
        if (File.Exists(fullFileNameJson))
        {
            File.Delete(fullFileNameJson);
            Debug.Log("<color=yellow>Game data JSON deleted from: </color>" + Application.persistentDataPath);
        }

        fullFileNameJson = Path.Combine(Application.persistentDataPath, gameDataFilename + ".dat");
        if (File.Exists(fullFileNameJson))
        {
            File.Delete(fullFileNameJson);
            Debug.Log("<color=yellow>Game data BIN deleted from: </color>" + Application.persistentDataPath);
        }

        fullFileNameJson = Path.Combine(Application.persistentDataPath, gameDataBackupFilename + ".json");
        if (File.Exists(fullFileNameJson))
        {
            File.Delete(fullFileNameJson);
            Debug.Log("<color=yellow>Game data backup JSON deleted from: </color>" + Application.persistentDataPath);
        }

        fullFileNameJson = Path.Combine(Application.persistentDataPath, gameDataBackupFilename + ".dat");
        if (File.Exists(fullFileNameJson))
        {
            File.Delete(fullFileNameJson);
            Debug.Log("<color=yellow>Game data backup BIN deleted from: </color>" + Application.persistentDataPath);
        }

        fullFileNameJson = Path.Combine(Application.persistentDataPath, "gamedata" + ".tmp");
        if (File.Exists(fullFileNameJson))
        {
            File.Delete(fullFileNameJson);
            Debug.Log("<color=yellow>Game data TEMP deleted from: </color>" + Application.persistentDataPath);
        }
    }

    /// <summary>
    /// Wipes stored data through the platform engine, then resets the in-memory state. The
    /// main-menu jump runs only in play mode, because OnValidate can call this in the editor.
    /// </summary>
    public void Delete()
    {
        man.platformManager.platformGameDataEngine.Delete(); 

        loadedFile = false;
        if (Application.isPlaying)
        {
            man.menuManager.GoToMainMenu();
        }

        man.menuManager.ShowOptions(false);

        // Memory is reset to an empty GameData to match the deleted files.
        InitializeGameData();
    }

    /// <summary>
    /// Sets the caught flag of an item in the current level and, by default, saves. The level entry
    /// is created first if it is missing. Callers pass save false when they save once themselves
    /// afterwards.
    /// </summary>
    public void SetItemCaught(int itemIndex, bool secret = false, bool caught = false, bool save = true)
    {
        if (man.currentSceneSetup == null)
        {
            GlobalManagers.FindSceneMiniSetup();
        }

        if (!CurrentLevelInitialized())
        {
            InitializeCurrentLevel();
        }

        if (secret)
        {
        }
        else
        {
            gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].levelItemsCaught[itemIndex] = caught;
        }

        if (save)
        {
            Save();
        }
    }

    /// <summary>
    /// Marks the given level index finished, which need not be the current level. It then prepares
    /// an achievement whose index comes from the active scene. Example: IsInGameLevel returns 2,
    /// giving achievement 2, or 8 in game plus; a negative result prepares none.
    /// </summary>
    public void SetFinishedLevel(int finishedLevelIndex)
    {
        gameData.levelGameStates[finishedLevelIndex].finishedLevel = true;

        int endOfLevelIndex = man.levelsManager.IsInGameLevel(man.levelsManager.GetActiveSceneIndex());
        if (endOfLevelIndex >= 0)
        {
            if (man.gameDataManager.playingGamePlus)
            {
                endOfLevelIndex += 6;
            }
            
            man.platformManager.PrepareAchievement(endOfLevelIndex);
        }
    }

    /// <summary>
    /// True only when there is a level index (&gt;= 0), the list exists and reaches that index, and
    /// the entry exists, is flagged initialized and has a levelItemsCaught list. Example: current
    /// level 3 with Count 3 gives false.
    /// </summary>
    public bool CurrentLevelInitialized()
    {
        int currentLevel = man.levelsManager.GetCurrentLevel();
        return currentLevel > -1 &&
               !(gameData.levelGameStates == null || currentLevel >= gameData.levelGameStates.Count ||
                 gameData.levelGameStates[currentLevel] == null ||
                 !gameData.levelGameStates[currentLevel].initialized ||
                 gameData.levelGameStates[currentLevel].levelItemsCaught == null);
    }

    /// <summary>
    /// Stores the spawn point to return to in the current level. The list is created or grown
    /// first; if the index is still out of range afterwards, nothing is stored.
    /// </summary>
    public void SetLastSafeSpawn(int spawnIndex)
    {
        int currentLevelIndex = man.levelsManager.GetCurrentLevel();

        if (gameData.levelGameStates == null)
            man.gameDataManager.InitializeGameData();

        if (currentLevelIndex >= gameData.levelGameStates.Count)
        {
            man.gameDataManager.InitializeCurrentLevel();
        }

        if (currentLevelIndex < gameData.levelGameStates.Count)
        {
            if (man.currentSceneSetup == null)
            {
                GlobalManagers.FindSceneMiniSetup();
            }

            gameData.levelGameStates[currentLevelIndex].lastSafeSpawner = spawnIndex;
            bool saved = false;
            // Saves only when a scene setup was found and saving is allowed. Whether or not a
            // scene is loading, exactly one Save runs here.
            if (man.currentSceneSetup != null && !doNotSave)
            {
                if (!LevelsManager.loadingScene)
                {
                    Save();
                    saved = true;
                }

                if (!saved)
                {
                    Save();
                }
            }
        }
    }

    /// <summary>
    /// Returns the spawn index for the current level. A normal call returns 0 while a scene is
    /// loading or in level 0; passing true skips that shortcut, as the respawn code does. A level
    /// with no usable entry is created and reported as spawner 1.
    /// </summary>
    public int GetLastSafeSpawner(bool loadingGamestate = false)
    {
        int currentLevelIndex = man.levelsManager.GetCurrentLevel();

        if (!loadingGamestate)
        {
            if (LevelsManager.loadingScene || currentLevelIndex == 0)
            {
                return 0;
            }
        }

        if (CurrentLevelInitialized() == false)
        {
            man.gameDataManager.InitializeCurrentLevel();
            return 1; //We are in a just initialized save...
        }

        return gameData.levelGameStates[currentLevelIndex].lastSafeSpawner;
    }

    /// <summary>
    /// In a playable scene, makes sure gameData holds an initialized entry for the current level,
    /// building it from scene counts and saving it when new. Non-playable scenes are left
    /// untouched.
    /// </summary>
    public void CurrentLevel()
    {
        int activeSceneIndex = man.levelsManager.GetActiveSceneIndex();

        if (man.levelsManager.IsInPlayableScene())
        {
            if (gameData == null)
                gameData = new GameData();

            if (gameData.levelGameStates == null || gameData.levelGameStates.Count == 0 ||
                gameData.levelGameStates.Count <= man.levelsManager.GetCurrentLevel())
            {
                InitializeGameData();
            }

            // Only active scene indices below 9 are written as the saved current scene.
            if (activeSceneIndex < 9)
            {
                SetCurrentScene(activeSceneIndex);
            }

            // If the entry is still not flagged initialized after this call, the block below fills
            // it through InitializeLevelGameState using the scene's counts.
            if (gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].initialized == false)
            {
                InitializeCurrentLevel();
            }

            if (man.currentSceneSetup == null)
            {
                GlobalManagers.FindSceneMiniSetup();
            }

            if (gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].initialized == false)
            {
                int storyCutscenesLength = 0;
                if (man.currentSceneSetup != null)
                {
                    storyCutscenesLength = man.currentSceneSetup.storyCutscenes.Length;
                }

                int itemPartsLength = 0;
                // In game plus, a missing itemPartsPlus array counts as zero items.
                if (man.currentSceneSetup.levelItemsManager != null)
                {
                    if (man.gameDataManager.playingGamePlus)
                    {
                        if (man.currentSceneSetup.levelItemsManager.itemPartsPlus != null)
                        {
                            itemPartsLength = man.currentSceneSetup.levelItemsManager.itemPartsPlus.Length;
                        }
                    }
                    else
                    {
                        itemPartsLength = man.currentSceneSetup.levelItemsManager.itemParts.Length;
                    }
                }

                // Every switch slot starts empty (-1), as built by GetLevelSwitchesStates.
                gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].InitializeLevelGameState(
                    storyCutscenesLength, itemPartsLength,
                    GetLevelSwitchesStates());
                Save();
            }

            if (man.playerManager == null)
            {
                GlobalManagers.CheckPlayerVariables(false);
            }
        }
    }

    /// <summary>
    /// Puts item itemNumber into slot switchIndex of switch system switchSystem: the item is marked
    /// not caught and the slot keeps its number. Only one Save runs, because SetItemCaught is told
    /// not to save.
    /// </summary>
    public void SavePlacedItemOnSwitch(int switchSystem, int switchIndex, int itemNumber)
    {
        int levelIndex = man.levelsManager.GetCurrentLevel();

        SetItemCaught(itemNumber, false, false, false);
        gameData.levelGameStates[levelIndex].switchesSystems[switchSystem].switchElements[switchIndex] = itemNumber;

        if (man.currentSceneSetup == null)
        {
            GlobalManagers.FindSceneMiniSetup();
        }

        Save();
    }

    /// <summary>
    /// Reverse of SavePlacedItemOnSwitch. A slot value of -1 means empty, and nothing happens.
    /// Otherwise the stored item is marked caught again, the slot is cleared to -1, and the change
    /// is saved. Example: a slot holding 3 makes item 3 caught and the slot becomes -1.
    /// </summary>
    public void SaveTookItemFromSwitch(int switchSystem, int switchIndex)
    {
        int levelIndex = man.levelsManager.GetCurrentLevel();

        if (gameData.levelGameStates[levelIndex].switchesSystems[switchSystem].switchElements[switchIndex] >= 0)
        {
            SetItemCaught(gameData.levelGameStates[levelIndex].switchesSystems[switchSystem].switchElements[switchIndex],
                false, true, false);
            gameData.levelGameStates[levelIndex].switchesSystems[switchSystem].switchElements[switchIndex] = -1;

            if (man.currentSceneSetup == null)
            {
                GlobalManagers.FindSceneMiniSetup();
            }

            Save();
        }
    }

    /// <summary>
    /// Builds an empty switch layout from the SceneMiniSetup found in the scene: one SwitchSystem
    /// per entry in levelSwitchManagers, with one -1 slot per child of that manager's transform.
    /// Example: managers with 3 and 1 children give [[-1,-1,-1],[-1]]. With no SceneMiniSetup the
    /// list is empty.
    /// </summary>
    private List<SwitchSystem> GetLevelSwitchesStates()
    {
        SwitchManager[] switchSystems = null;
        List<SwitchSystem> switchSystemListReturned = new List<SwitchSystem>();
        SceneMiniSetup loadedLevelSceneMiniSetup;

        // The assignment doubles as the test, using Unity's object-to-bool conversion to check
        // that the object exists.
        if (loadedLevelSceneMiniSetup = GameObject.FindObjectOfType<SceneMiniSetup>())
        {
            switchSystems = loadedLevelSceneMiniSetup.levelSwitchManagers;

            if (switchSystems.Length > 0)
            {
                for (int i = 0; i < switchSystems.Length; i++)
                {
                    SwitchSystem newSwitchConfiguration = new SwitchSystem();
                    for (int j = 0; j < switchSystems[i].transform.childCount; j++)
                    {
                        newSwitchConfiguration.switchElements.Add(-1);
                    }

                    switchSystemListReturned.Add(newSwitchConfiguration);
                }
            }
        }

        return switchSystemListReturned;
    }

    /// <summary>
    /// Returns the stored scene number for the active mode without any offset; GetSavedLevel adds
    /// the game-plus offset.
    /// </summary>
    public int GetSavedScene()
    {
        if (playingGamePlus)
        {
            return gameData.currentScenePlus;
        }
        else
        {
            return gameData.currentScene;
        }
    }

    /// <summary>
    /// Example: currentScenePlus 2 in game plus returns 2 + LevelsManager.FIRST_PLUS_LEVEL_INDEX;
    /// normal play returns currentScene unchanged.
    /// </summary>
    public int GetSavedLevel()
    {
        if (playingGamePlus)
        {
            return gameData.currentScenePlus + LevelsManager.FIRST_PLUS_LEVEL_INDEX;
        }
        else
        {
            return gameData.currentScene;
        }
    }

    /// <summary>
    /// Reads without checks, so the current level entry must already exist.
    /// </summary>
    public int GetCurrentLevelLastSafeSpawner()
    {
        return gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].lastSafeSpawner;
    }

    /// <summary>
    /// Starts restoring saved state onto the loaded scene and marks the level configuration not
    /// ready until that finishes.
    /// </summary>
    public void LoadLevelState()
    {
        man.levelsManager.LevelConfigurationIsReady = false;
        // With saving off, Level01Birth still runs the restore coroutine. Level00TheEndlessTree is
        // released at once after hiding seen middle cutscenes, and any other scene is left not
        // ready here.
        if (doNotSave)
        {
            if (man.levelsManager.GetActiveSceneIndex().Equals((int)LevelsManager.SceneNames.Level01Birth)) // Always initialize level...
            {
                if (asyncop == null)
                {
                    asyncop = StartCoroutine(LoadLevelStateFunc());
                }
            }
            else if (man.levelsManager.GetActiveSceneIndex().Equals((int)LevelsManager.SceneNames.Level00TheEndlessTree))
            {
                DisableMiddleStoryCutscenes();
                man.levelsManager.SetLoadingScene(false);
                man.levelsManager.LevelConfigurationIsReady = true;
                man.playerManager.SetActivePlayer(true);
            }
        }
        else
        {
            // asyncop keeps a second restore from starting while one is in progress.
            if (asyncop == null)
            {
                loadingLevelGameState = true;
                asyncop = StartCoroutine(LoadLevelStateFunc());
            }
        }
    }

    /// <summary>
    /// Restores the current level across several frames. A level with no initialized entry gets one
    /// and plays its initial cutscene. An existing entry has its caught items, switch contents,
    /// seen middle cutscenes, camera and spawn point reapplied. Both paths wait for the scene setup
    /// and its item manager. After that, the loading flags are cleared, asyncop is released and the
    /// player is activated.
    /// </summary>
    private IEnumerator LoadLevelStateFunc()
    {
        loadingLevelGameState = true;

        if (man.levelsManager.IsInPlayableScene(man.levelsManager.GetActiveSceneIndex()))
        {
        // The list is rebuilt when it is too short to hold the current level index.
        if (gameData.levelGameStates.Count <= man.levelsManager.GetCurrentLevel())
        {
            InitializeGameData();
        }

            #region NewHistoryLayout

            if (gameData.levelGameStates[man.levelsManager.GetCurrentLevel()] == null ||
                !gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].initialized)
            {
                InitializeCurrentLevel();
                // A fresh level always plays its initial cutscene when the scene asks for one.
                if (man.currentSceneSetup.playInitialCutscene && man.currentSceneSetup.initialCutscene != null)
                {
                    man.cutsceneManager.PlayCutscene(man.currentSceneSetup.initialCutscene, true);
                }

                // Waits one frame at a time for the scene setup and its item manager;
                // LevelXTheYellowRoom does not wait.
                while ((man.currentSceneSetup == null ||
                        (man.currentSceneSetup != null && man.currentSceneSetup.levelItemsManager == null)) &&
                       !man.levelsManager.GetActiveSceneIndex().Equals((int)LevelsManager.SceneNames.LevelXTheYellowRoom))
                {
                    yield return null;
                }

                if (man.currentSceneSetup != null && man.currentSceneSetup.levelItemsManager != null)
                {
                    man.currentSceneSetup.levelItemsManager.PrepareItems();
                }
            }
            else if (man.levelsManager.GetActiveSceneIndex() >= (int)LevelsManager.SceneNames.Level01Birth &&
                     man.levelsManager.IsInPlayableScene(man.levelsManager.GetActiveSceneIndex()))
            {
                // Level00TheEndlessTree never plays an initial cutscene on reload.
                if (man.levelsManager.GetActiveSceneIndex() != (int)LevelsManager.SceneNames.Level00TheEndlessTree)
                {
                    if (man.currentSceneSetup.playInitialCutscene && man.currentSceneSetup.initialCutscene != null)
                    {
                        // The initial cutscene replays only while the first story cutscene is
                        // still unseen; otherwise PlayCutscene gets null and false.
                        if (gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].seenCutscenes.Count > 0 &&
                            !gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].seenCutscenes[0])
                        {
                            man.cutsceneManager.PlayCutscene(man.currentSceneSetup.initialCutscene, true);
                        }
                        else
                        {
                            man.cutsceneManager.PlayCutscene(null, false);
                        }
                    }
                }

                // Same wait as above, with Level00TheEndlessTree also excused.
                while ((man.currentSceneSetup == null ||
                        (man.currentSceneSetup != null && man.currentSceneSetup.levelItemsManager == null)) &&
                       (!man.levelsManager.GetActiveSceneIndex().Equals((int)LevelsManager.SceneNames.LevelXTheYellowRoom) &&
                        !man.levelsManager.GetActiveSceneIndex().Equals((int)LevelsManager.SceneNames.Level00TheEndlessTree)))
                {
                    yield return null;
                }

                if (man.currentSceneSetup != null && man.currentSceneSetup.levelItemsManager != null)
                {
                    man.currentSceneSetup.levelItemsManager.PrepareItems();
                }

                // Position i in levelItemsCaught stands for the i-th part of itemPartsPlus,
                // because the list was sized from that array. Each caught flag is turned into that
                // part's itemNumber and reported as collected, with false as the second argument.
                if (playingGamePlus)
                {
                    if (gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].levelItemsCaught != null &&
                        gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].levelItemsCaught.Count > 0)
                    {
                        SwitchItemPart[] itemPartsScripts =
                            new SwitchItemPart[man.currentSceneSetup.levelItemsManager.itemPartsPlus.Length];

                        for (int i = 0; i < man.currentSceneSetup.levelItemsManager.itemPartsPlus.Length; i++)
                        {
                            itemPartsScripts[i] =
                                man.currentSceneSetup.levelItemsManager.itemPartsPlus[i]
                                    .GetComponent<SwitchItemPart>();
                        }

                        for (int i = 0;
                            i < gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].levelItemsCaught.Count;
                            i++)
                        {
                            if (gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].levelItemsCaught[i])
                            {
                                man.currentSceneSetup.levelItemsManager.ItemPartCollected(
                                    itemPartsScripts[i].itemNumber, false);
                            }
                        }
                    }
                }
                else
                {
                    // Same as the game-plus branch, using itemParts.
                    if (gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].levelItemsCaught != null &&
                        gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].levelItemsCaught.Count > 0)
                    {
                        SwitchItemPart[] itemPartsScripts =
                            new SwitchItemPart[man.currentSceneSetup.levelItemsManager.itemParts.Length];

                        for (int i = 0; i < man.currentSceneSetup.levelItemsManager.itemParts.Length; i++)
                        {
                            itemPartsScripts[i] = man.currentSceneSetup.levelItemsManager.itemParts[i]
                                .GetComponent<SwitchItemPart>();
                        }

                        for (int i = 0;
                            i < gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].levelItemsCaught.Count;
                            i++)
                        {
                            if (gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].levelItemsCaught[i])
                            {
                                man.currentSceneSetup.levelItemsManager.ItemPartCollected(
                                    itemPartsScripts[i].itemNumber, false);
                            }
                        }
                    }
                }

                // A slot value above -1 is an index into itemParts or itemPartsPlus, and that
                // object is placed on switch j of levelSwitchManagers[i]. Example:
                // switchesSystems[0].switchElements[2] = 5 puts item part 5 on the third switch of
                // the first manager.
                if (gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].switchesSystems.Count > 0)
                {
                    for (int i = 0;
                        i < gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].switchesSystems.Count;
                        i++)
                    {
                        for (int j = 0;
                            j < gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].switchesSystems[i]
                                .switchElements.Count;
                            j++)
                        {
                            if (gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].switchesSystems[i]
                                    .switchElements[j] > -1)
                            {
                                GameObject draggableObject;

                                if (playingGamePlus)
                                {
                                    draggableObject =
                                        man.currentSceneSetup.levelItemsManager.itemPartsPlus[gameData
                                            .levelGameStates[man.levelsManager.GetCurrentLevel()]
                                            .switchesSystems[i].switchElements[j]];
                                }
                                else
                                {
                                    draggableObject =
                                        man.currentSceneSetup.levelItemsManager.itemParts[
                                            gameData
                                                .levelGameStates[man.levelsManager.GetCurrentLevel()]
                                                .switchesSystems[i].switchElements[j]];
                                }

                                SwitchElement switchElementScript =
                                    man.currentSceneSetup.levelSwitchManagers[i].switches[j]
                                        .GetComponent<SwitchElement>();
                                switchElementScript.PlaceItemOnSwitch(draggableObject, true);
                            }
                        }
                    }
                }

                DisableMiddleStoryCutscenes();

                // The camera is prepared before the player is moved to the saved spawn point.
                man.cameraManager.PrepareCamera();

                // Level00TheEndlessTree skips the respawn here.
                if (man.levelsManager.GetActiveSceneIndex() != (int)LevelsManager.SceneNames.Level00TheEndlessTree)
                {
                    ContinueFromLastSpawnPoint(false);
                }
            }

            #endregion
        }

        // One more frame passes before the flags are cleared and the player is activated.
        yield return null;

        loadingLevelGameState = false;
        man.levelsManager.SetLoadingScene(false);
        asyncop = null;
        man.levelsManager.LevelConfigurationIsReady = true;
        man.playerManager.SetActivePlayer(true);
    }

    /// <summary>
    /// Clears the guard so LoadLevelState can start a new restore even if the previous coroutine
    /// did not reach its end.
    /// </summary>
    public void ResetAsyncOpCoroutine()
    {
        asyncop = null;
    }

    /// <summary>
    /// Deactivates every middle-story cutscene the current level has already seen, so it is not
    /// played again.
    /// </summary>
    private void DisableMiddleStoryCutscenes()
    {
        if (man.currentSceneSetup != null)
        {
            if (man.currentSceneSetup.middleStoryCutscenes != null)
            {
                for (int i = 0; i < man.currentSceneSetup.middleStoryCutscenes.Length; i++)
                {
                    if (SeenCutscene(i, true))
                    {
                        man.currentSceneSetup.middleStoryCutscenes[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places the player at the spawn point for this load, with separate rules for the overworld
    /// and for levels.
    /// </summary>
    public void ContinueFromLastSpawnPoint(bool isOverworld)
    {
        int currentLevelIndex = man.levelsManager.GetCurrentLevel();

        if (man.playerManager == null)
        {
            GlobalManagers.CheckPlayerVariables(false);
        }

        if (isOverworld)
        {
            int sceneIndex = man.levelsManager.GetLastScenePlayed();
            int overworldSpawner = 0;
            // Each of levels 02 to 05 has its own arrival spawn point on the TheEndlessTreeManager
            // found in the scene; any other previous scene uses spawner 0.
            switch (sceneIndex)
            {
                case (int)LevelsManager.SceneNames.Level02ShapesOfAMemory:
                    overworldSpawner = GameObject.FindObjectOfType<TheEndlessTreeManager>().level02SpawnPoint
                        .spawnNumber;
                    break;

                case (int)LevelsManager.SceneNames.Level03DesertOfTheMind:
                    overworldSpawner = GameObject.FindObjectOfType<TheEndlessTreeManager>().level03SpawnPoint
                        .spawnNumber;
                    break;

                case (int)LevelsManager.SceneNames.Level04StructuredThoughts:
                    overworldSpawner = GameObject.FindObjectOfType<TheEndlessTreeManager>().level04SpawnPoint
                        .spawnNumber;
                    break;

                case (int)LevelsManager.SceneNames.Level05TheLongingOfTheStones:
                    overworldSpawner = GameObject.FindObjectOfType<TheEndlessTreeManager>().level05SpawnPoint
                        .spawnNumber;
                    break;

                default:
                    overworldSpawner = 0;
                    break;
            }

            // The saved spawner replaces the arrival point when the last scene was
            // Level00TheEndlessTree, or when coming from the main menu without a just-finished
            // game. In the remaining just-finished case, the flag is cleared here instead.
            if (sceneIndex.Equals((int)LevelsManager.SceneNames.Level00TheEndlessTree) || (man.levelsManager.comesFromSceneIndex.Equals((int)LevelsManager.SceneNames.MainMenu) && !gameData.JustFinishedGame()))
            {
                overworldSpawner = GetLastSafeSpawner(true);
            }
            else if (gameData.JustFinishedGame())
            {
                gameData.SetJustFinishedGame(false);
            }


            man.spawnManager.SpawnComplete(overworldSpawner);
        }
        else
        {
            if (man.playerManager != null)
            {
                // Respawns only when a spawner above 0 was saved or the first story cutscene was
                // already seen; otherwise the player is not moved here. Passing true skips the
                // loading-scene shortcut in GetLastSafeSpawner.
                if (gameData.levelGameStates[currentLevelIndex].lastSafeSpawner > 0 ||
                    (gameData.levelGameStates[currentLevelIndex].seenCutscenes.Count > 0 &&
                     gameData.levelGameStates[currentLevelIndex].seenCutscenes[0]))
                {
                    man.spawnManager.SpawnComplete(GetLastSafeSpawner(true));
                    man.levelsManager.FadeToClearRespawn(false);
                }
            }
        }
    }

    /// <summary>
    /// Replaces all saved progress in memory; nothing is written until Save.
    /// </summary>
    public void InitializeGameData()
    {
        gameData = new GameData();
    }

    /// <summary>
    /// Writes a new LevelGameState for the current level, sized from the scene: story cutscene
    /// count, item part count for the active mode, switch layout and middle-story cutscene count. A
    /// level index of -1 only prepares gameData and writes no entry.
    /// </summary>
    public void InitializeCurrentLevel()
    {
        if (gameData.initialized == false || gameData.levelGameStates == null)
        {
            InitializeGameData();
        }

        // ManageLevelAdded handles a level index past the end of the list before the entry is
        // written.
        if (man.levelsManager.GetCurrentLevel() >= gameData.levelGameStates.Count)
        {
            ManageLevelAdded();
        }

        GlobalManagers.FindSceneMiniSetup();
        if (man.currentSceneSetup == null)
        {
            GlobalManagers.FindSceneMiniSetup();
        }

        int storyCutscenesLength = 0;
        if (man.currentSceneSetup != null && man.currentSceneSetup.storyCutscenes != null)
        {
            storyCutscenesLength = man.currentSceneSetup.storyCutscenes.Length;
        }
        else
        {
            // Without a scene setup, the count comes from the children of a GameObject named
            // "Story Cutscenes".
            GameObject storyCutscenesFound = GameObject.Find("Story Cutscenes");
            storyCutscenesLength = storyCutscenesFound.transform.childCount;
        }

        int itemPartsLength = 0;
        // The item count stays 0 outside playable scenes or when the scene has no item manager.
        if (playingGamePlus)
        {
            if (man.levelsManager.IsInPlayableScene(man.levelsManager.GetActiveSceneIndex()) &&
                man.currentSceneSetup != null && man.currentSceneSetup.levelItemsManager != null &&
                man.currentSceneSetup.levelItemsManager.itemPartsPlus != null &&
                man.currentSceneSetup.levelItemsManager.itemPartsPlus.Length > 0)
            {
                itemPartsLength = man.currentSceneSetup.levelItemsManager.itemPartsPlus.Length;
            }
        }
        else
        {
            if (man.levelsManager.IsInPlayableScene(man.levelsManager.GetActiveSceneIndex()) &&
                man.currentSceneSetup != null && man.currentSceneSetup.levelItemsManager != null)
            {
                itemPartsLength = man.currentSceneSetup.levelItemsManager.itemParts.Length;
            }
        }
        
        if (man.levelsManager.GetCurrentLevel() > -1)
        {
            // No scene setup, or no middleStoryCutscenes array, gives 0 middle-story flags.
            if (man.currentSceneSetup == null || man.currentSceneSetup.middleStoryCutscenes == null)
            {
                gameData.levelGameStates[man.levelsManager.GetCurrentLevel()] =
                    new LevelGameState(storyCutscenesLength, itemPartsLength, GetLevelSwitchesStates(), 0);
            }
            else
            {
                gameData.levelGameStates[man.levelsManager.GetCurrentLevel()] =
                    new LevelGameState(storyCutscenesLength, itemPartsLength, GetLevelSwitchesStates(),
                        man.currentSceneSetup.middleStoryCutscenes.Length);
            }
        }
    }

    /// <summary>
    /// An out-of-range level or cutscene index reports not seen instead of throwing.
    /// </summary>
    public bool SeenCutscene(int cutscene, bool isMiddleStory)
    {
        // The bound is checked against the list that matches isMiddleStory, since each list has
        // its own length.
        if (man.levelsManager.GetCurrentLevel() >= gameData.levelGameStates.Count ||
            cutscene >= (isMiddleStory
                ? gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].seenMiddleStoryCutscenes.Count
                : gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].seenCutscenes.Count))
        {
            return false;
        }

        if (isMiddleStory)
        {
            return gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].seenMiddleStoryCutscenes[cutscene];
        }
        else
        {
            return gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].seenCutscenes[cutscene];
        }
    }

    /// <summary>
    /// Returns false when the level has no story cutscenes.
    /// </summary>
    public bool FirstCutsceneOfLevelSeen()
    {
        bool seen = false;
        if (gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].seenCutscenes.Count > 0)
        {
            seen = gameData.levelGameStates[man.levelsManager.GetCurrentLevel()].seenCutscenes[0];
        }

        return seen;
    }

    /// <summary>
    /// Sets the just-finished and finished flags together, for the active mode only.
    /// </summary>
    public void SetFinishedGame(bool newStatus)
    {
        if (playingGamePlus)
        {
            gameData.justFinishedGamePlus = newStatus;
            gameData.finishedGamePlus = newStatus;
        }
        else
        {
            gameData.justFinishedGame = newStatus;
            gameData.finishedGame = newStatus;
        }
    }

    /// <summary>
    /// The scene, level and finished-game accessors pick their fields and offsets from this flag.
    /// </summary>
    public void SetPlayingPlusGame(bool newStatus)
    {
        playingGamePlus = newStatus;
    }

    public int GetHigherSceneVisited()
    {
        if (playingGamePlus)
        {
            return gameData.higherSceneVisitedPlus;
        }
        else
        {
            return gameData.higherSceneVisited;
        }
    }

    /// <summary>
    /// Applies the same offset rule as GetSavedLevel to the highest scene visited.
    /// </summary>
    public int GetHigherLevelVisited()
    {
        if (playingGamePlus)
        {
            return gameData.higherSceneVisitedPlus + LevelsManager.FIRST_PLUS_LEVEL_INDEX;
        }
        else
        {
            return gameData.higherSceneVisited;
        }
    }

    /// <summary>
    /// Returns the stored value unchanged; in game plus, SetLastPlayedLevel already added
    /// LevelsManager.FIRST_PLUS_LEVEL_INDEX when writing it.
    /// </summary>
    public int GetLastPlayedLevel()
    {
        if (playingGamePlus)
        {
            return gameData.lastPlayedLevelPlus;
        }
        else
        {
            return gameData.lastPlayedLevel;
        }
    }

    /// <summary>
    /// Clears one level entry in memory without saving or touching the scene, unlike
    /// ResetLevelGameStateFunc.
    /// </summary>
    public void ResetLevelGameData(int levelIndex)
    {
        gameData.levelGameStates[levelIndex].Reset();
    }

    public void ShowNewGamePlusUnlockedNotification()
    {
        man.menuManager.ShowGamePlusMessage(true, true);
    }
    
    /// <summary>
    /// Closes a finished run: flags the active mode finished and stores scene 4 as the current
    /// scene. It prepares achievement 5, or 11 in game plus (6 higher, as in SetFinishedLevel),
    /// then saves and returns to the main menu.
    /// </summary>
    public void BackToMainMenu()
    {
        SetFinishedGame(true);

        SetCurrentScene(4);

        if (playingGamePlus)
        {
            man.platformManager.PrepareAchievement(11);
        }
        else
        {
            man.platformManager.PrepareAchievement(5);
        }

        Save(true);
        man.menuManager.GoToMainMenu(false);
        man.menuManager.ShowGamePlusMessage(false, true);
    }

    /// <summary>
    /// Writes the scene number, without offset, into the field for the active mode.
    /// </summary>
    private void SetCurrentScene(int newCurrentScene)
    {
        if (playingGamePlus)
        {
            gameData.currentScenePlus = newCurrentScene;
        }
        else
        {
            gameData.currentScene = newCurrentScene;
        }
    }

    /// <summary>
    /// The first finish of a normal game only shows the game-plus notification. Later finishes, and
    /// any game-plus finish, go straight to BackToMainMenu.
    /// </summary>
    public void LaunchEndOfCredits()
    {
        if (!playingGamePlus && !gameData.finishedGame)
        {
            ShowNewGamePlusUnlockedNotification();
        }
        else
        {
            BackToMainMenu();
        }
    }

    /// <summary>
    /// Example: comesFromSceneIndex 3 in game plus stores 3 + LevelsManager.FIRST_PLUS_LEVEL_INDEX;
    /// normal play stores 3.
    /// </summary>
    public void SetLastPlayedLevel(int comesFromSceneIndex)
    {
        if (playingGamePlus)
        {
            gameData.lastPlayedLevelPlus = comesFromSceneIndex + LevelsManager.FIRST_PLUS_LEVEL_INDEX;
        }
        else
        {
            gameData.lastPlayedLevel = comesFromSceneIndex;
        }
    }

    /// <summary>
    /// Takes an index that already includes any game-plus offset; ReinitializeScene adds the offset
    /// for callers that hold a scene number.
    /// </summary>
    public bool ReinitializeLevel(int level)
    {
        return gameData.ReinitializeLevel(level);
    }

    /// <summary>
    /// Example: scene 2 in game plus asks gameData to reinitialize level 2 +
    /// LevelsManager.FIRST_PLUS_LEVEL_INDEX.
    /// </summary>
    public bool ReinitializeScene(int scene)
    {
        int reinitialize = scene;
        if (playingGamePlus)
        {
            reinitialize += LevelsManager.FIRST_PLUS_LEVEL_INDEX;
        }
        
        return gameData.ReinitializeLevel(reinitialize);
    }
}
