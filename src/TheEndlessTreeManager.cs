using FMODUnity;
using Slate;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hub scene manager. Start shows or hides branch blockers, decides whether the initial cutscene
/// plays, opens the cave door and respawns the player only when it does not, then starts the hub
/// music.
/// </summary>
public class TheEndlessTreeManager : MonoBehaviour {
    [Header("Relevant Scene Objects")]
    [SerializeField]
    private AMStudioEventEmitter        musicEmitter;
    [SerializeField]
    private Cutscene                    initialCutscene;
    [SerializeField]
    private Collider                    caveDoor;
    [SerializeField]
    private LevelBranches[]             branches;

    private bool                        triggeredBranchCutscene = false;
    private bool                        triggeredInitialCutscene = false;

    [Header("Spawn Points")]
    public SpawnPointManager            level02SpawnPoint;
    public SpawnPointManager            level03SpawnPoint;
    public SpawnPointManager            level04SpawnPoint;
    public SpawnPointManager            level05SpawnPoint;

    [Header("DEMO MODE Objects")]
    [SerializeField]
    private GameObject                  demoBlockingBranch1;
    [SerializeField]
    private GameObject                  demoBlockingBranch2;
    [SerializeField]
    private GameObject                  level03Portal;
    [SerializeField]
    private GameObject                  level04Portal;
    [SerializeField]
    private GameObject                  level05Portal;

    private int                         branchWithJustSeenCutscene = -1;

    /// <summary>
    /// The cave door collider starts disabled, so it stays closed until OpenCaveDoor runs.
    /// GlobalManagers.Awake is called by hand because the Start steps read man.gameDataManager and
    /// this Awake may run before the managers' own.
    /// </summary>
    private void Awake() {

        // Door off
        caveDoor.enabled = false;

        // Check if the GameDataManager is instantiated. If not, run the Awake function in the Manager script to make sure the game
        // has access to it.
        if (man.gameDataManager == null) {
            // The lookup is by name, so the managers object must be called "Managers" and carry
            // GlobalManagers. Otherwise nothing is initialised here.
            GameObject manager = GameObject.Find("Managers");
            if (manager) {
                GlobalManagers managers = manager.GetComponent<GlobalManagers>();
                if (managers) {
                    managers.Awake();
                }
            }
        }
    }

    // Use this for initialization
    private void Start() {

        // Check if the GameDataManager is instantiated. If not, instantiate it.
        if (man.gameDataManager == null) {
            // Repeats the Awake check in case man.gameDataManager is still null by Start.
            GameObject manager = GameObject.Find("Managers");
            if (manager) {
                GlobalManagers managers = manager.GetComponent<GlobalManagers>();
                if (managers) {
                    managers.Awake();
                }
            }
        }

        // Check if the player variables are setup
        if (man.player == null) {
            GlobalManagers.CheckPlayerVariables(false);
        }

        // ================================================
        //                  BRANCH MANAGEMENT
        // ================================================
        ManageBranches();

        // ================================================
        //                  INITIAL CUTSCENE LOGIC
        // ================================================
        ManageInitialCutscene();

        // ================================================
        //                  DOOR MANAGEMENT
        // ================================================
        ManageDoor();

        // ================================================
        //                  SPAWN MANAGEMENT
        // ================================================
        ManageSpawn();

        // ================================================
        //                  MUSIC MANAGEMENT
        // ================================================
        ManageMusic();
    }

    /// <summary>
    /// In demo mode (doNotSave) every blocker is hidden and no road check or branch cutscene runs.
    /// Otherwise every blocker starts shown and CheckIfLevelsAreOpen hides the ones whose road is
    /// open.
    /// </summary>
    private void ManageBranches() {

        // ================================================
        //
        //      DEMO MODE BEHAVIOUR
        //
        // ================================================
        if (man.gameDataManager.doNotSave) {
            for (int i = 0; i < branches.Length; i++) {
                if (branches[i].branchGO != null) {
                    branches[i].branchGO.SetActive(false);
                }
            }
        }

        // ================================================
        //
        //      REGULAR BEHAVIOUR
        //
        // ================================================
        else {
            for (int i = 0; i < branches.Length; i++) {
                if (branches[i].branchGO != null) {
                    branches[i].branchGO.SetActive(true);
                }
            }

            // Start to check if the levels have been unlocked and open the roads of the Overworld if they have been played
            StartCoroutine(CheckIfLevelsAreOpen());
        }

    }

    /// <summary>
    /// StartCoroutine runs up to the first yield at once. So triggeredBranchCutscene can already be
    /// true here when the game data was ready and a branch cutscene started during ManageBranches.
    /// </summary>
    private void ManageInitialCutscene() {

        // Check if current level has been modified
        if (!man.gameDataManager.CurrentLevelInitialized()) {
            man.gameDataManager.InitializeCurrentLevel();
        }
        

        // ===============================================
        //              BRANCH MANAGEMENT
        // ===============================================
        if (!triggeredBranchCutscene) {
            // Check if the game has to show the cutscene
            if (/*1*/ man.currentSceneSetup.initialCutscene == null
                  || !man.currentSceneSetup.playInitialCutscene
                  || /*2*/ (man.gameDataManager != null && man.gameDataManager.FirstCutsceneOfLevelSeen())
                  || (/*3*/ man.levelsManager.GetLastScenePlayed().Equals((int)LevelsManager.SceneNames.Level02ShapesOfAMemory)
                     || man.levelsManager.GetLastScenePlayed().Equals((int)LevelsManager.SceneNames.Level03DesertOfTheMind)
                     || man.levelsManager.GetLastScenePlayed().Equals((int)LevelsManager.SceneNames.Level04StructuredThoughts)
                     || man.levelsManager.GetLastScenePlayed().Equals((int)LevelsManager.SceneNames.Level05TheLongingOfTheStones))
                     &&
                     man.levelsManager.StartedLevelFromEditor) {

                /* CUTSCENE TRIGGER RESTRICTIONS
                    1. Should not have a cutscene
                    2. Should not have seen cutscene already
                    3. It should not be one of these scenes:
                        - Branch Level 02
                        - Branch Level 03
                        - Branch Level 04
                        - Branch Level 05
                       and the editor should be on.
                    This last restriction is for when developing and only want to test that specific scene.
                */
                triggeredInitialCutscene = false;
                // Skip case: no cutscene set, playback disabled in the scene setup, already seen,
                // or a branch level was last played. Since && binds tighter than ||,
                // StartedLevelFromEditor only qualifies the branch-level test.
                initialCutscene.enabled = false;
                man.playerManager.SetIsInCutscene(false, true);

            }
            else if (!man.gameDataManager.FirstCutsceneOfLevelSeen() &&
                     !(man.levelsManager.GetLastScenePlayed().Equals((int)LevelsManager.SceneNames.Level02ShapesOfAMemory)
                     || man.levelsManager.GetLastScenePlayed().Equals((int)LevelsManager.SceneNames.Level03DesertOfTheMind)
                     || man.levelsManager.GetLastScenePlayed().Equals((int)LevelsManager.SceneNames.Level04StructuredThoughts)
                     || man.levelsManager.GetLastScenePlayed().Equals((int)LevelsManager.SceneNames.Level05TheLongingOfTheStones))) {

                // Set up the cutscene
                Cutscene.OnCutsceneStopped -= CutsceneEnded;
                // Removing before adding keeps CutsceneEnded registered once on the static event,
                // however often this runs.
                Cutscene.OnCutsceneStopped += CutsceneEnded;

                // If neither case matches, a branch level was played outside the editor. Then
                // nothing is triggered and triggeredInitialCutscene stays false, so the door opens
                // and the spawn is restored.
                triggeredInitialCutscene = true;
                man.playerManager.SetIsInCutscene(true, true);
                // This plays the scene setup's cutscene, but CutsceneEnded compares against the
                // initialCutscene field. Both must share a name for the seen flag to be stored.
                man.cutsceneManager.PlayCutscene(man.currentSceneSetup.initialCutscene, true);
            }
        }
        else {
            // If branch cutscene triggered, trigger should be false for initial cutscene
            triggeredBranchCutscene = true;
            triggeredInitialCutscene = false;
            // The initial flag is cleared so the door still opens and the spawn is restored while
            // the branch cutscene plays.
            man.playerManager.SetIsInCutscene(true, true);
        }
    }

    /// <summary>
    /// Reads triggeredInitialCutscene, so Start must call ManageInitialCutscene first. While the
    /// initial cutscene plays, CutsceneEnded opens the door instead.
    /// </summary>
    private void ManageDoor() {

        if (!triggeredInitialCutscene) {
            OpenCaveDoor();
        }
    }

    private void ManageSpawn() {

        // The spawn stays where it is while the initial cutscene plays.
        if (!triggeredInitialCutscene) {
            man.gameDataManager.ContinueFromLastSpawnPoint(true);
        }
    }

    /// <summary>
    /// Track follows the highest completed scene: branch 02 gives 02, branch 03 gives 03, and
    /// branches 04 and 05 both give 04. Demo mode, Level 01 and anything else give 01. The event is
    /// set before Play.
    /// </summary>
    private void ManageMusic() {
        if (man.gameDataManager.doNotSave) {
            this.musicEmitter.ChangeMusicEvent(FMODEventsManager.MusicEvent.Level00TheEndlessTree01);
        }
        else if (man.gameDataManager.gameData.GetHigherSceneCompleted().Equals((int)LevelsManager.SceneNames.Level01Birth)) {
            this.musicEmitter.ChangeMusicEvent(FMODEventsManager.MusicEvent.Level00TheEndlessTree01);
        }
        else if (man.gameDataManager.gameData.GetHigherSceneCompleted().Equals((int)LevelsManager.SceneNames.Level02ShapesOfAMemory)) {
            this.musicEmitter.ChangeMusicEvent(FMODEventsManager.MusicEvent.Level00TheEndlessTree02);
        }
        else if (man.gameDataManager.gameData.GetHigherSceneCompleted().Equals((int)LevelsManager.SceneNames.Level03DesertOfTheMind)) {
            this.musicEmitter.ChangeMusicEvent(FMODEventsManager.MusicEvent.Level00TheEndlessTree03);
        }
        else if (man.gameDataManager.gameData.GetHigherSceneCompleted().Equals((int)LevelsManager.SceneNames.Level04StructuredThoughts)) {
            this.musicEmitter.ChangeMusicEvent(FMODEventsManager.MusicEvent.Level00TheEndlessTree04);
        }
        else if (man.gameDataManager.gameData.GetHigherSceneCompleted().Equals((int)LevelsManager.SceneNames.Level05TheLongingOfTheStones)) {
            this.musicEmitter.ChangeMusicEvent(FMODEventsManager.MusicEvent.Level00TheEndlessTree04);
        }
        else {
            this.musicEmitter.ChangeMusicEvent(FMODEventsManager.MusicEvent.Level00TheEndlessTree01);
        }

        this.musicEmitter.Play();
    }

    /// <summary>
    /// The stop event is static, so the handler must be removed or a disabled manager keeps
    /// receiving it.
    /// </summary>
    private void OnDisable() {
        Cutscene.OnCutsceneStopped -= CutsceneEnded;
    }

    /// <summary>
    /// Polls each frame until the game data is initialised and the platform data engine is ready.
    /// </summary>
    private IEnumerator CheckIfLevelsAreOpen() {

        // Wait until the game data process has finished
        while (!man.gameDataManager.gameData.initialized || !man.platformManager.platformGameDataEngine.IsReady()) {
            yield return null;
        }

        // Look for any road that needs to be unlocked
        for (int i = 0; i < branches.Length; i++) {

            // Game Plus keeps its own road list.
            List<bool> levelsOpen = man.gameDataManager.playingGamePlus ? man.gameDataManager.gameData.openOverworldRoadsPlus : man.gameDataManager.gameData.openOverworldRoads;

            int breakpoint = (int)branches[i].unlocksAfterLevel;

            // Only indices below Count are checked. With 6 roads, branches unlocking after
            // indices 0 to 5 are handled.
            if (breakpoint < levelsOpen.Count) {

                bool breakInBranch = levelsOpen[(int)branches[i].unlocksAfterLevel];

                // If one of the levels is open from one of the Branch Levels
                if (branches[i].branchGO != null) {
                    // The blocker stays while the road is closed and is hidden once it opens.
                    branches[i].branchGO.SetActive(!breakInBranch);
                }

                // The cutscene plays when the road is still closed, the highest scene visited
                // equals the breakpoint, and the level at the highest visited level index is
                // finished.
                int higherLevelReached = man.gameDataManager.GetHigherSceneVisited();
                int higherLevelVisited = man.gameDataManager.GetHigherLevelVisited();

                // Play the scene if the last game level is the same as the actual one and it has been finished
                if (!breakInBranch && higherLevelReached == breakpoint && man.gameDataManager.gameData.levelGameStates[higherLevelVisited].finishedLevel) {
                    // Check player variables to make sure they are properly set
                    GlobalManagers.CheckPlayerVariables(false);

                    // If one of the levels is open from one of the Branch Levels and has not been seen
                    if (!man.gameDataManager.SeenCutscene(i + 1, false)) {

                        // Remembered so CutsceneEnded knows which road to open.
                        branchWithJustSeenCutscene = i;

                        // Play corresponding cutscene
                        Cutscene.OnCutsceneStopped -= CutsceneEnded;
                        Cutscene.OnCutsceneStopped += CutsceneEnded;
                        man.cutsceneManager.PlayCutscene(branches[i].cutscene, false);
                        triggeredBranchCutscene = true;
                        // Only one branch cutscene plays per visit; the first unseen one wins.
                        break;
                    }
                    else {
                        // Hide blocking branch
                        if (branches[i].branchGO != null) {
                            branches[i].branchGO.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    // Function to debug from the editor, to check the final of the Branch Levels when some other scene in the middle are set up with cutscenes
    private void LogicWhenStartedFromEditor() {
        if (!man.gameDataManager.FirstCutsceneOfLevelSeen()
            && (
                man.levelsManager.GetLastLevelPlayed().Equals(LevelsManager.SceneNames.Level01Birth)
                || man.levelsManager.StartedInOverworld
                )
            ) {
            man.cutsceneManager.PlayCutscene(initialCutscene, true);
        }
        else {
            man.cutsceneManager.PlayCutscene(null, false);
            man.gameDataManager.ContinueFromLastSpawnPoint(true);
            OpenCaveDoor();
        }
    }

    // When one cutscene has ended
    private void CutsceneEnded(Cutscene cutscene) {

        // Runs for every stopped cutscene. Only those whose name matches one of the scene setup's
        // story cutscenes are handled.
        bool correctStoryCutscene = false;

        for (int i = 0; i < man.currentSceneSetup.storyCutscenes.Length; i++) {
            if (cutscene.name.Equals(man.currentSceneSetup.storyCutscenes[i].name)) {
                correctStoryCutscene = true;
            }
        }

        if (correctStoryCutscene) {

            // If the cutscene played was the initial one
            if (cutscene.name.Equals(initialCutscene.name)) {

                // Pass on to set it as played on next levels
                if (man.gameDataManager.playingGamePlus) {
                    // Game Plus states are stored after the normal ones. If BuildLevelCount is 20
                    // and Level00TheEndlessTree is 4, slot 24 is used.
                    man.gameDataManager.gameData.levelGameStates[man.levelsManager.BuildLevelCount() + (int)LevelsManager.SceneNames.Level00TheEndlessTree].seenCutscenes[0] = true;
                }
                else {
                    man.gameDataManager.gameData.levelGameStates[(int)LevelsManager.SceneNames.Level00TheEndlessTree].seenCutscenes[0] = true;
                }
            }

            // If the cutscene played was one of the Branch Levels cutscenes
            else if (branchWithJustSeenCutscene >= 0) {

                // Mark the road of that branch as open
                if (man.gameDataManager.playingGamePlus) {
                    // Opening the road hides the blocker on the next visit without replaying the
                    // cutscene.
                    man.gameDataManager.gameData.openOverworldRoadsPlus[(int) branches[branchWithJustSeenCutscene].unlocksAfterLevel] = true;
                }
                else {
                    man.gameDataManager.gameData.openOverworldRoads[(int) branches[branchWithJustSeenCutscene].unlocksAfterLevel] = true;
                }
            }

            OpenCaveDoor();

            // Reset Game Manager state when coming back from a Branch Level
            if (man.levelsManager.GetLastScenePlayed() > (int)LevelsManager.SceneNames.Level00TheEndlessTree) {
                // Only runs when the last scene index is above Level00TheEndlessTree.
                man.gameDataManager.gameData.ResetLevelGameState(man.levelsManager.GetLastLevelPlayed());
            }

            // The player is reactivated before the state is saved.
            man.playerManager.SetActivePlayer(true);

            // Save current state
            man.gameDataManager.Save(true);
        }
    }

    /// <summary>
    /// Public, and does nothing when no door collider is assigned.
    /// </summary>
    public void OpenCaveDoor() {
        if (caveDoor != null) {
            caveDoor.enabled = true;
        }
    }
}
