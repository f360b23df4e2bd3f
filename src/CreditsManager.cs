/*
 * Starts the credits scene as one timed coroutine. After initialWaitTime it calls the inherited
 * TriggerStartScene and plays the scene setup's initial cutscene. After a further musicWaitTime it
 * starts the chosen music event through man.fmodEventsManager. LaunchEndOfCredits is the exit
 * path: it hides the credits canvas and hands control to man.gameDataManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreditsManager : SlateCrossReferenceController
{
    public GameObject creditsCanvas;

    [Range(0, 10)] public float initialWaitTime;
    [Range(0, 10)] public float musicWaitTime;

    FMODEventsManager.MusicEvent creditsMusic;

    Coroutine initCoroutine;

    [Header("/// DEBUG ///")]
    public bool DONT_PLAY_CUTSCENE;
    public bool DONT_PLAY_MUSIC;
    public bool TESTING_PLUS_MUSIC;

    void Start()
    {
        // If no canvas is assigned, the lookup uses the exact object name. If nothing matches, the
        // field stays null and LaunchEndOfCredits skips hiding it.
        if (creditsCanvas == null)
        {
            creditsCanvas = GameObject.Find("Credits Canvas");
        }

        if (man.gameDataManager.playingGamePlus || TESTING_PLUS_MUSIC)
        {
            creditsMusic = FMODEventsManager.MusicEvent.LevelXCredits;
        }
        else
        {
            creditsMusic = FMODEventsManager.MusicEvent.LevelXCredits;
        }

        // Keeps at most one sequence running, so the waits never overlap.
        if (initCoroutine != null)
        {
            StopCoroutine(initCoroutine);
        }

        initCoroutine = StartCoroutine(HandleTrigger());
    }

    IEnumerator HandleTrigger()
    {
        // Negative values are clamped to zero before waiting, so WaitForSeconds always gets a
        // valid delay.
        if (initialWaitTime < 0)
        {
            initialWaitTime = 0;
        }

        yield return new WaitForSeconds(initialWaitTime);

        TriggerStartScene();

        if (DONT_PLAY_CUTSCENE == false)
        {
            if (man.currentSceneSetup.initialCutscene != null)
            {
                man.currentSceneSetup.initialCutscene.Play();
            }
        }

        if (musicWaitTime < 0)
        {
            musicWaitTime = 0;
        }

        yield return new WaitForSeconds(musicWaitTime);

        // The DEBUG flags skip only the action, not the waits, so the timing of the other steps
        // stays the same.
        if (DONT_PLAY_MUSIC == false)
        {
            man.fmodEventsManager.CreateLevelMusicInstance(creditsMusic, true);
        }
    }

    public void LaunchEndOfCredits()
    {
        if (creditsCanvas != null)
        {
            creditsCanvas.SetActive(false);
        }
        man.gameDataManager.LaunchEndOfCredits();
    }
}
