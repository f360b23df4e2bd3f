using Slate;
using UnityEngine;

/// <summary>
/// Story room. Plays the cutscene for the last scene played once, then loads the next scene;
/// otherwise it returns to the hub.
/// </summary>
public class YellowRoomManager : MonoBehaviour {
    public Cutscene                 IntroStartGameCutscene;
    public Cutscene                 Level02ShapesOfAMemoryCutscene;
    public Cutscene                 Level03DesertOfTheMindCutscene;
    public Cutscene                 Level04StructuredThoughtsCutscene;
    public Cutscene                 Level05TheLongingOfTheStonesCutscene;

    public Camera                   sceneCameraComp;

    // Music ending
    [Header("Secure Ending Music Controller")]
    public EndingMusicController    secureEndingController;

    // Cutscene to trigger
    private Cutscene                storyCutsceneToPlay;

    // Whether to trigger a scene or not
    private bool                    triggerCutscene;

    // This is the int which gives the correct position of the seenStoryCutscenes array of the gameData to know whether a cutscene has already been seen
    public const int STORYCUTSCENES = 5;
    /// <summary>
    /// gameDataIndex is lastLevelIndex - 4, clamped at 0. A scene index of 6 gives slot 2, and any
    /// index below 4 shares slot 0 with the intro.
    /// </summary>
    public const int LEVELINDEXCORRECTION = 4;

    [Header("DEBUG OPTIONS")]
    public LevelsManager.SceneNames debugComesFromLevel;

    // This stores what was the last level played
    private int lastLevelIndex = -1;

    [Range(0f, 10f)]
    public float endWaitTime = 1f;

    int gameDataIndex = -1;

    void OnEnable() {

        // Get the last played level
        lastLevelIndex = man.levelsManager.GetLastScenePlayed();

        // Give a position to the last played level to know what cutscene to play
        int cutscene = lastLevelIndex;
        // The scene camera is disabled for every story except level 05, where it stays on.
        switch (cutscene) {

            // Branch Level 02
            case (int) LevelsManager.SceneNames.Level02ShapesOfAMemory:
                sceneCameraComp.enabled = false;
                storyCutsceneToPlay = Level02ShapesOfAMemoryCutscene;
                break;

            // Branch Level 03
            case (int) LevelsManager.SceneNames.Level03DesertOfTheMind:
                sceneCameraComp.enabled = false;
                storyCutsceneToPlay = Level03DesertOfTheMindCutscene;
                break;

            case (int) LevelsManager.SceneNames.Level04StructuredThoughts:
                sceneCameraComp.enabled = false;
                storyCutsceneToPlay = Level04StructuredThoughtsCutscene;
                break;

            case (int) LevelsManager.SceneNames.Level05TheLongingOfTheStones:
                storyCutsceneToPlay = Level05TheLongingOfTheStonesCutscene;
                break;

            // Any other scene, including Level 01, plays the intro.
            default:
                sceneCameraComp.enabled = false;
                storyCutsceneToPlay = IntroStartGameCutscene;
                break;
        }

        if (storyCutsceneToPlay != null) {

            // This is the index for the gameData array of cutscenes
            gameDataIndex = lastLevelIndex - LEVELINDEXCORRECTION;

            // If it's Level 01, set the index to 0
            if (gameDataIndex < 0) gameDataIndex = 0;

            // Increment if something has been clear to certain array posisition, meaning the game has to show the cutscene
            if (man.gameDataManager.playingGamePlus) {

                // An out-of-range slot or a missing list leaves triggerCutscene false, so Start
                // returns to the hub.
                if (man.gameDataManager.gameData.yellowRoomSeenStoryCutscenesPlus != null && gameDataIndex < man.gameDataManager.gameData.yellowRoomSeenStoryCutscenesPlus.Count) {
                    if (!man.gameDataManager.gameData.GetSeenYellowRoomCutscene(gameDataIndex)) {
                        triggerCutscene = true;
                    }
                }
            }
            else {

                if (man.gameDataManager.gameData.yellowRoomSeenStoryCutscenes != null && gameDataIndex < man.gameDataManager.gameData.yellowRoomSeenStoryCutscenes.Count && !man.gameDataManager.gameData.GetSeenYellowRoomCutscene(gameDataIndex)) {
                    triggerCutscene = true;
                }
            }
        }
    }

    /// <summary>
    /// Removes the handler from the static stop event so a destroyed room is not called.
    /// </summary>
    void OnDestroy() {
        Cutscene.OnCutsceneStopped -= CutsceneEnded;
    }

	void Start () {

        // The player is disabled in both paths; only the level 05 cutscene end enables it again.
        man.playerManager.SetActivePlayer(false);

        // If one cutscene is triggered, handle the events to trigger the level scene now
        if (triggerCutscene) {
            Cutscene.OnCutsceneStopped -= CutsceneEnded;
            Cutscene.OnCutsceneStopped += CutsceneEnded;
            man.cutsceneManager.PlayCutscene(storyCutsceneToPlay, true);

            // Makes sure the ending music runs during the level 05 cutscene.
            if (storyCutsceneToPlay.Equals(Level05TheLongingOfTheStonesCutscene)) {
                // If music hasn't been started yet, start it while waiting for the cutscene to finish
                if(!man.fmodEventsManager.GetEndingMusicInstance().isValid())
                    secureEndingController.gameObject.SetActive(true);
            }
        }
        else {
            // Nothing to show, so it fades back to the hub, passing the room as the scene it leaves.
            man.levelsManager.EndSceneTrigger((int) LevelsManager.SceneNames.Level00TheEndlessTree, LevelsManager.FadeType.FadeToWhite, true, man.levelsManager.GetActiveSceneIndex(), 1f);
        }
	}

    /// <summary>
    /// The level 05 cutscene is never marked seen here, so it plays on every return from level 05.
    /// </summary>
    public void CutsceneEnded(Cutscene obj) {

        // Mark the cutscene as seen in the gameData
        if (man.gameDataManager.playingGamePlus) {

            if (man.gameDataManager.gameData.yellowRoomSeenStoryCutscenesPlus != null && gameDataIndex < man.gameDataManager.gameData.yellowRoomSeenStoryCutscenesPlus.Count) {
                if (lastLevelIndex != (int)LevelsManager.SceneNames.Level05TheLongingOfTheStones) {
                    man.gameDataManager.gameData.SetSeenYellowRoomCutscene(gameDataIndex, true);
                }
            }
        }
        else {

            if (man.gameDataManager.gameData.yellowRoomSeenStoryCutscenes != null && gameDataIndex < man.gameDataManager.gameData.yellowRoomSeenStoryCutscenes.Count) {
                if (lastLevelIndex != (int)LevelsManager.SceneNames.Level05TheLongingOfTheStones) {
                    man.gameDataManager.gameData.SetSeenYellowRoomCutscene(gameDataIndex, true);
                }
            }
        }

        // Handle level triggers
        if (obj.name.Equals(IntroStartGameCutscene.name)) {
            man.levelsManager.EndSceneTrigger((int)LevelsManager.SceneNames.Level01Birth, LevelsManager.FadeType.FadeToBlack, true, man.levelsManager.GetActiveSceneIndex(), 1f);
        }
        else if (obj.name.Equals(Level02ShapesOfAMemoryCutscene.name) 
                 || obj.name.Equals(Level03DesertOfTheMindCutscene.name)
                 || obj.name.Equals(Level04StructuredThoughtsCutscene.name)) {
            int loadScene = (int) LevelsManager.SceneNames.Level00TheEndlessTree;

            man.levelsManager.EndSceneTrigger(loadScene, LevelsManager.FadeType.FadeToWhite, true, man.levelsManager.GetActiveSceneIndex(), 1f);
        }
        else if (obj.name.Equals(Level05TheLongingOfTheStonesCutscene.name)) {
            man.playerManager.SetActivePlayer(true);
        }
    }

    public void TriggerEndingScene() {
        // Uses endWaitTime, 0 to 10 seconds, as the wait.
        man.levelsManager.EndSceneTrigger((int)LevelsManager.SceneNames.LevelXEnding, LevelsManager.FadeType.FadeToWhite, false, man.levelsManager.GetActiveSceneIndex(), endWaitTime);
    }
}
