/*
 * Ends the current level and starts the fade to nextLevel when an object with triggerTag enters,
 * or instead plays an entering-portal animation when one is set up. ManageEndTrigger resets the
 * stored game state of an already initialized next level, except for two levels that keep theirs,
 * and then TriggerEndScene marks the current level finished and asks man.levelsManager for the
 * scene change. The endIsTriggered flag lets that request go out at most once per instance.
 */
using UnityEngine;
using UnityEngine.Events;

public class EndTrigger : MonoBehaviour
{
    public LevelsManager.SceneNames nextLevel;
    public LevelsManager.FadeType fadeType;

    [Header("Enter Portal Animation")]
    public bool triggerEnterPortalAnimation = false;
    [SerializeField] EnteringPortalTrigger enteringPortalAnimation;

    [Header("/// DEBUG ///")]
    public bool triggerEnd;

    bool endIsTriggered;

    public string triggerTag = "Player";
    [Range(0, 10)]
    public float waitTime = 1; 

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(triggerTag))
        {
            // On the animation path, ending the level is left to the EnteringPortalTrigger; this
            // trigger does not call ManageEndTrigger itself.
            if(triggerEnterPortalAnimation && enteringPortalAnimation != null)
            {
                enteringPortalAnimation.TriggerEnterPortalEvents();
            }
            else
            {
                ManageEndTrigger();
            }
        }
    }

    public void ManageEndTrigger()
    {
        bool loadGameState = nextLevel == LevelsManager.SceneNames.Level01Birth || nextLevel == LevelsManager.SceneNames.Level00TheEndlessTree;

        // Only levels after GlobalScene are checked, and the enum value is used as the index into
        // levelGameStates.
        if (nextLevel > LevelsManager.SceneNames.GlobalScene && man.gameDataManager.gameData.levelGameStates[(int)nextLevel].initialized
            && !loadGameState)
        {
            man.gameDataManager.gameData.ResetLevelGameState((int)nextLevel);
        }

        TriggerEndScene(loadGameState);
    }


    /// <summary>
    /// DO NOT USE THIS FUNCTION!!! 
    /// Use ManageEndTrigger instead
    /// </summary>
    /// <param name="loadGameState"></param>
    private void TriggerEndScene(bool loadGameState = true)
    {
        man.gameDataManager.SetFinishedLevel(man.levelsManager.GetCurrentLevel());

        int activeSceneDifference = man.levelsManager.GetActiveSceneIndex() - YellowRoomManager.LEVELINDEXCORRECTION;
        int nextLevelNumber = (int)nextLevel; 

        // Going to the endless tree from a later scene goes to the yellow room instead, if that
        // room has not been seen for this level and play did not start from the editor.
        if (nextLevel == LevelsManager.SceneNames.Level00TheEndlessTree && man.levelsManager.GetActiveSceneIndex() > (int)LevelsManager.SceneNames.Level00TheEndlessTree 
            && !man.gameDataManager.gameData.YellowRoomHasBeenSeen(activeSceneDifference) && !man.levelsManager.StartedLevelFromEditor)
        {
            nextLevelNumber = (int)LevelsManager.SceneNames.LevelXTheYellowRoom;
            loadGameState = false;
        }

        if (!endIsTriggered)
        {
            endIsTriggered = true;
            man.levelsManager.EndSceneTrigger(nextLevelNumber, fadeType, loadGameState, man.levelsManager.GetActiveSceneIndex(), waitTime);
        }
    }

    /// <summary>
    /// Lets the debug checkbox fire the end in Play mode and clears it afterwards; outside Play
    /// mode the checkbox is always cleared.
    /// </summary>
    void OnValidate()
    {
        if (Application.isPlaying)
        {
            if (triggerEnd)
            {
                TriggerEndScene(true);
                triggerEnd = false;
            }
        }
        else
        {
            triggerEnd = false;
        }
    }
}
