using FMOD.Studio;
using System.Collections;
using UnityEngine;

/// <summary>
/// Drives the shared ending music instance held by fmodEventsManager and can play a cutscene either
/// directly or when the music reaches a named timeline marker.
/// </summary>
public class EndingMusicController : MonoBehaviour
{
    [Header("Trigger")]
	public TriggerType triggerType; // Controlls how an action or a cutscene is triggered or enabled

    [Range(0f, 10f)]
    public float minimumWaitTime; // Extra wait time before trigger action or cutscene
    public bool triggerActionOnce = true; // If true the trigger action will be triggered only one time

    [Header("Music Action")]
    public MusicAction musicAction; // Controlls the music and area parameter of the music


    [Header("Area parameter")]

    [Range(0, 5)]
    public int area = 0;

    public bool useInitialSecurityArea = false; // Controlls if initialSecurityArea will be used when the music starts
    [Range(0, 5)]
    public int initialSecurityArea = 0; // The area parameter value used when the music starts playing if useInitialSecurityArea is true
    [Header("Cutscene")]
    public bool triggerCutscene; // If true the trigger can play the selected cutscene 

    public bool enableCutsceneIfDisabled = false; // If true the controller can enable and play the cutscene if is disabled

    public Slate.Cutscene cutscene; // The cutscene played by the controller

    [Header("Callback")]
    public bool triggerCutsceneOnCallback = false; // If true the cutscene can be played by the ProcessEventCallback method from fmodEventsManager

    public string markerName = string.Empty; // The marker name that triggers the cutscene

    private Coroutine initCoroutine;

    private FMOD.Studio.EventInstance musicInstance;
    private FMOD.Studio.ParameterInstance paramInstance;
    private float paramValue;

    private bool actionAlreadyTriggered = false;
    private bool cutsceneAlreadyTriggered = false;
    private bool callbackAlreadyEnabled = false;
    private bool enableProcessCallback = false;

    [Header("Gizmo options:")]
    public bool solidColor = true;
    private Color bodyColor = new Color(0,.1f,1,.3f);
    private Color outlineColor = new Color(0, .1f, 1, 1f);



    private void OnDrawGizmos()
    {
        BoxCollider collider;

        // The assignment inside the condition uses Unity's object-to-bool test, so nothing is
        // drawn unless a BoxCollider is present.
        if(collider = GetComponent<BoxCollider>())
        {
            // Collider center and size are local, so the matrix makes the box follow the object's
            // position, rotation and scale.
            Gizmos.matrix = transform.localToWorldMatrix;

            if (solidColor)
            {
                Gizmos.color = bodyColor;
                Gizmos.DrawCube(collider.center, collider.size);
            }

            Gizmos.color = outlineColor;
            Gizmos.DrawWireCube(collider.center, collider.size);
        }
    }

    private void OnDrawGizmosSelected()
    {
        BoxCollider collider;

        if (collider = GetComponent<BoxCollider>())
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = Color.white;
            Gizmos.DrawWireCube(collider.center, collider.size);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && triggerType.Equals(TriggerType.OnTriggerEnter))
        {
            TriggerEvent();
        }
    }

    private void Start()
    {
        // With OnTriggerEvent and SetArea the music is started here without marking the action as
        // done, so a later trigger still sets the area on the running instance.
        if (triggerType.Equals(TriggerType.OnStart))
        {
            TriggerEvent();
        }
        else if(triggerType.Equals(TriggerType.OnTriggerEvent) && musicAction.Equals(MusicAction.SetArea)) 
        {
            /* Enables the music to be controlled by TrySetEndingMusicArea from FmodEventsManager methods */
            Play(true);
        }

    }

    private void OnDisable()
    {
        DisableProcessEventCallback();
    }


    /// <summary>
    /// Starts a Coroutine based on the options chosen
    /// (It will also check if there is another coroutine to stop before start this new one)
    /// </summary>
    public void TriggerEvent()
    {
        // A new trigger restarts the wait, and the pending action of the earlier trigger is
        // dropped.
        if (initCoroutine != null)
        {
            StopCoroutine(initCoroutine);
        }

        initCoroutine = StartCoroutine(HandleTrigger());
    }


    /// <summary>
    /// Coroutine that manages how actions and cutscenes are triggered, it has an
    /// extra wait time before the desired action or cutscene starts
    /// </summary>
    private IEnumerator HandleTrigger()
    {
        // This clamps the field itself, so a negative inspector value stays at zero afterwards.
        if(minimumWaitTime < 0)
        {
            minimumWaitTime = 0;
        }

        yield return new WaitForSeconds(minimumWaitTime);

        // This is the same as !(triggerActionOnce && actionAlreadyTriggered). MusicAction.None
        // never sets the flag, so it never blocks later triggers.
        if (!triggerActionOnce || (triggerActionOnce && !actionAlreadyTriggered))
        {

            switch (musicAction)
            {
                case MusicAction.None:
                    break;
                case MusicAction.Play:
                    Play();
                    break;
                case MusicAction.Stop:
                    Stop();
                    break;
                case MusicAction.IncreaseArea:
                    IncreaseArea();
                    break;
                case MusicAction.DecreaseArea:
                    DecreaseArea();
                    break;
                case MusicAction.SetArea:
                    SetArea(area);
                    break;
            }
        }

        if (triggerCutscene)
        {
            // In callback mode the cutscene is not played here. The controller only registers once
            // and waits for the marker.
            if (triggerCutsceneOnCallback && !callbackAlreadyEnabled)
            {
                EnableProcessEventCallback();
            }
            else if(!triggerCutsceneOnCallback && !cutsceneAlreadyTriggered)
            {
                PlayCutscene();      
            }

        }
    }

    /// <summary>
    /// Updates the object that controlls the music event 
    /// (Since it needs to be created on Awake on FmodEventsManager)
    /// </summary>
    private void UpdateInstanceAndParameters()
    {
        // An existing instance is reused so every controller drives the same music. A new one is
        // created only when none is valid.
        if(man.fmodEventsManager != null)
        {
            musicInstance = man.fmodEventsManager.GetEndingMusicInstance();
        }

        if(!musicInstance.isValid())
        {
            musicInstance = man.fmodEventsManager.CreateEndingMusicInstance();
        }


        // paramInstance is only refreshed here, and every later setValue call depends on it.
        if(musicInstance.isValid())
        {
            /* Getting the music parameter value */
            musicInstance.getParameter("Area", out paramInstance);
            paramInstance.getValue(out paramValue);
        }
    }

    private void Play(bool dontSetActionTriggered = false)
    {
        if (!musicInstance.isValid())
        {
            UpdateInstanceAndParameters();
        }

        if (musicInstance.isValid())
        {
            PLAYBACK_STATE playbackState;

            musicInstance.getPlaybackState(out playbackState);

            // If the music is already playing or starting, the area is not reset and the action
            // stays unmarked, so a one-time trigger can retry later.
            if (!playbackState.Equals(PLAYBACK_STATE.PLAYING) && !playbackState.Equals(PLAYBACK_STATE.STARTING))
            {
                man.fmodEventsManager.StartEndingMusicSequence();

                // For example, with useInitialSecurityArea on, initialSecurityArea 1 and area 3,
                // the music starts at area 1.
                int initialArea = useInitialSecurityArea ? initialSecurityArea : area;

                paramInstance.setValue(initialArea);

                musicInstance.start();

                if (!dontSetActionTriggered)
                {
                    actionAlreadyTriggered = true;
                }
            }
        }
    }

    private void Stop()
    {
        if (!musicInstance.isValid())
        {
            UpdateInstanceAndParameters();
        }

        if (musicInstance.isValid())
        {
            musicInstance.stop(STOP_MODE.ALLOWFADEOUT);

            actionAlreadyTriggered = true;
        }
    }

    private void IncreaseArea()
    {
        if (!musicInstance.isValid())
        {
            UpdateInstanceAndParameters();
        }

        if (musicInstance.isValid())
        {
            // The value is read again because other controllers share this parameter. No clamp is
            // applied, so 5 becomes 6 here even though the inspector range stops at 5.
            paramInstance.getValue(out paramValue);

            paramValue++;

            paramInstance.setValue(paramValue);

            actionAlreadyTriggered = true;
        }
    }

    private void DecreaseArea()
    {
        if (!musicInstance.isValid())
        {
            UpdateInstanceAndParameters();
        }

        if (musicInstance.isValid())
        {
            paramInstance.getValue(out paramValue);

            paramValue--;

            paramInstance.setValue(paramValue);

            actionAlreadyTriggered = true;
        }
    }

    private void SetArea(float a)
    {
        if (!musicInstance.isValid())
        {
            UpdateInstanceAndParameters();
        }

        if (musicInstance.isValid())
        {
            PLAYBACK_STATE state;

            musicInstance.getPlaybackState(out state);

            // When the music is not running, it is started instead, so the start value comes from
            // Play (initialSecurityArea when enabled) rather than from a.
            if (!state.Equals(PLAYBACK_STATE.STARTING) && !state.Equals(PLAYBACK_STATE.PLAYING))
            {
                Play(false);
            }
            else
            {
                paramInstance.setValue(a);

                actionAlreadyTriggered = true;
            }
        }
    }

    private void EnableProcessEventCallback()
    {
        man.fmodEventsManager.SetEndingMusicController(this);
        enableProcessCallback = true;
        callbackAlreadyEnabled = true;
    }

    private void DisableProcessEventCallback()
    {
        // The flag is cleared first, so markers are ignored even when the manager is already gone.
        // OnDisable also relies on this.
        enableProcessCallback = false;

        if (man.fmodEventsManager != null)
        {
            man.fmodEventsManager.RemoveMusicController(this);
        }
    }

    public void ProcessEventCallback(TIMELINE_MARKER_PROPERTIES param)
    {
        if (!enableProcessCallback)
        {
            return;
        }

        // Matching is exact and case-sensitive, and an empty markerName never matches.
        string markerReached = (string)param.name;

        if (!cutsceneAlreadyTriggered && !string.IsNullOrEmpty(markerName) && markerReached.Equals(markerName))
        {
            PlayCutscene();
        }
    }

    private void PlayCutscene()
    {
        if(cutscene == null)
        {
            return;
        }

        // If the cutscene is still inactive after this, nothing is marked, so a later trigger or
        // marker can try again.
        if (!cutscene.isActiveAndEnabled && enableCutsceneIfDisabled)
        {
            cutscene.gameObject.SetActive(true);
        }

        if (cutscene.isActiveAndEnabled)
        {
            cutscene.Play();

            cutsceneAlreadyTriggered = true;

            // After the cutscene plays, the controller unregisters so later markers do nothing.
            DisableProcessEventCallback();
        }
    }

    public enum MusicAction { None, Play, Stop, IncreaseArea, DecreaseArea, SetArea }

    public enum TriggerType { None, OnStart, OnTriggerEnter, OnTriggerEvent}
}
