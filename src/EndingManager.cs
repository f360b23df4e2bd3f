/*
 * Runs the ending scene. Start can block player input, then one coroutine waits initialWaitTime,
 * calls TriggerStartScene, starts the Slate cutscene, waits musicEventWaitTime and fires the
 * EndingMusicController event. TriggerCredits and FinishFMODEndingSequence are public hooks that
 * switch to the credits scene with the chosen fade and close the FMOD ending music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndingManager : SlateCrossReferenceController
{
    public LevelsManager.FadeType toCreditsFadeType;

    [Range(0, 10)] public float initialWaitTime;

    [SerializeField] Slate.Cutscene cutscene;

    [SerializeField] EndingMusicController endingMusicController;

    [Range(0, 30)] public float musicEventWaitTime;

    public bool blockPlayerInputs = true;

    [Range(0, 10)] public float endWaitTime = 1;

    Coroutine initCoroutine;

    void Start()
    {
        if (endingMusicController == null)
        {
            endingMusicController = GetComponent<EndingMusicController>();
        }

        // Nothing in this class unblocks the inputs again.
        if (blockPlayerInputs && man.playerManager != null)
        {
            man.playerManager.BlockPlayerInputs(true);
        }

        if (initCoroutine != null)
        {
            StopCoroutine(initCoroutine);
        }

        initCoroutine = StartCoroutine(HandleTrigger());
    }

    IEnumerator HandleTrigger()
    {
        if (initialWaitTime < 0)
        {
            initialWaitTime = 0;
        }

        yield return new WaitForSeconds(initialWaitTime);

        TriggerStartScene();

        PlayCutscene();

        // The music delay counts from the moment the cutscene starts, so the music fires
        // initialWaitTime + musicEventWaitTime after Start. For example, 2 + 5 gives 7 seconds.
        if (musicEventWaitTime < 0)
        {
            musicEventWaitTime = 0;
        }

        yield return new WaitForSeconds(musicEventWaitTime);

        TriggerMusicEvent();
    }

    public void TriggerMusicEvent()
    {
        if (endingMusicController != null)
        {
            endingMusicController.TriggerEvent();
        }
    }

    void PlayCutscene()
    {
        if (cutscene == null) { return; }

        // An inactive cutscene object is switched on first. isActiveAndEnabled is then read again
        // because it stays false under an inactive parent or a disabled component, and in that
        // case Play is skipped.
        if (cutscene.isActiveAndEnabled == false)
        {
            cutscene.gameObject.SetActive(true);
        }


        if (cutscene.isActiveAndEnabled)
        {
            cutscene.Play();
        }
    }

    public void FinishFMODEndingSequence()
    {
        man.fmodEventsManager.FinishEndingMusicSequence();
    }

    public void TriggerCredits()
    {
        // Asks LevelsManager to switch to the credits scene. It passes the active scene's index
        // next to the target index, along with endWaitTime.
        man.levelsManager.EndSceneTrigger((int)LevelsManager.SceneNames.LevelXCredits, toCreditsFadeType, false, man.levelsManager.GetActiveSceneIndex(), endWaitTime);
    }
}
