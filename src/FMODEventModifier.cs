/*
 * Ramps parameters of an emitter's FMOD event when the player enters or leaves this trigger. Start
 * reads each parameter's name and current value by index and builds the allowed-gravity list from
 * the six toggles. The trigger handlers check the tag, the trigger-once flag and the player's
 * gravity, then LerpParameters starts one coroutine per matching parameter that eases it toward
 * its enter or exit value. A shared list of modifier types on the events manager counts how many
 * volumes of one type hold the player, so overlapping volumes ramp only on the first entry and the
 * last exit.
 */
using System.Collections;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using static EtherbornUtils;

public class FMODEventModifier : MonoBehaviour
{
    /// <summary>
    /// Key into the events manager's accumulated list; volumes sharing this string act as one
    /// region.
    /// </summary>
    public string modifierType;
    public bool triggerOnce;
    /// <summary>
    /// Set on the first valid enter or exit; with triggerOnce it blocks every later gravity check
    /// and ramp.
    /// </summary>
    bool hasTriggered;

    public StudioEventEmitter emitter;

    [System.Serializable]
    public class paramTarget
    {
        public string name;
        /// <summary>
        /// Current value, read from the event in Start and rewritten on each coroutine frame.
        /// </summary>
        [HideInInspector] public float value;
        public EventType eventType;
        /// <summary>
        /// speed is the fraction of the ramp covered per second, so 0.5 takes two seconds.
        /// </summary>
        public float speed, enterValue, exitValue;
    }

    public enum EventType
    {
        None,
        OnTriggerEnter,
        OnTriggerExit,
        OnTriggerEnterAndExit
    }

    public paramTarget[] parameters;
    /// <summary>
    /// One slot per parameter, so a new ramp on a parameter stops its running one before starting.
    /// </summary>
    public Coroutine[] parameterCoroutines;

    /// <summary>
    /// This modifier's own emitter event, set in Start.
    /// </summary>
    FMOD.Studio.EventInstance musicEvent;

    AnimationCurve lerpCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    [Header("Interact only on these Player gravities:")]
    public bool xPositive = true;
    public bool yPositive = true;
    public bool zPositive = true;
    public bool xNegative = true;
    public bool yNegative = true;
    public bool zNegative = true;
     /// <summary>
     /// Filled once in Start from the six toggles above, so changing them later has no effect.
     /// </summary>
     List<Direction> checkedGravities = new List<Direction>();




    [Header("Gizmo options:")]
    public bool solidColor = true;
    Color bodyColor = new Color(0.0f, 0.2f, 1.0f, 0.3f);
    Color outlineColor = new Color(0.0f, 0.2f, 1.0f, 1f);

    void OnDrawGizmos()
    {
        // Draws the box collider in the object's local space so its centre, size and rotation
        // match the trigger.
        if (GetComponent<BoxCollider>() is BoxCollider col)
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            if (solidColor)
            {
                Gizmos.color = bodyColor;
                Gizmos.DrawCube(col.center, col.size);
            }
            Gizmos.color = outlineColor;
            Gizmos.DrawWireCube(col.center, col.size);
        }
    }

    void OnDrawGizmosSelected()
    {
        if (GetComponent<BoxCollider>() is BoxCollider col)
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = Color.white;
            Gizmos.DrawWireCube(col.center, col.size);
        }
    }

    #region ON TRIGGER METHODS
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if ((triggerOnce && !hasTriggered) || !triggerOnce)
            {
                bool validGravity = EtherbornUtils.IsPlayerInGravities(checkedGravities, false);
                if (validGravity)
                {
                    hasTriggered = true;
                    // Only the first volume of this type to hold the player ramps; the type is
                    // added even when already present, so each entry adds one count.
                    if (!man.fmodEventsManager.accumulatedEventModifiers.Contains(modifierType))
                    {
                        LerpParameters(EventType.OnTriggerEnter);
                    }
                    man.fmodEventsManager.accumulatedEventModifiers.Add(modifierType);
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Removed before the check so that once the last volume of this type is left, Contains
            // is false and the exit ramp runs.
            man.fmodEventsManager.accumulatedEventModifiers.Remove(modifierType);
            if ((triggerOnce && !hasTriggered) || !triggerOnce)
            {
                bool validGravity = EtherbornUtils.IsPlayerInGravities(checkedGravities, false);
                if (validGravity)
                {
                    hasTriggered = true;
                    if (!man.fmodEventsManager.accumulatedEventModifiers.Contains(modifierType))
                    {
                        LerpParameters(EventType.OnTriggerExit);
                    }
                }

            }
        }

    }
    #endregion


    private void Start()
    {
        // Parameters are matched to the event by array index, so the inspector array's order
        // follows the event's parameter order, and its names are overwritten here.
        musicEvent = emitter.EventInstance;

        int eventParamNo;
        musicEvent.getParameterCount(out eventParamNo);

        for (int i = 0; i < parameters.Length; i++)
        {
            FMOD.Studio.ParameterInstance param;
            musicEvent.getParameterByIndex(i, out param);

            FMOD.Studio.PARAMETER_DESCRIPTION desc;
            param.getDescription(out desc);

            parameters[i].name = desc.name;

            float finalvalue;
            float dummy;
            musicEvent.getParameterValueByIndex(i, out finalvalue, out dummy);

            parameters[i].value = finalvalue;
        }

        parameterCoroutines = new Coroutine[parameters.Length];

        if (xPositive)
            checkedGravities.Add(Direction.X_Positive);

        if (yPositive)
            checkedGravities.Add(Direction.Y_Positive);

        if (zPositive)
            checkedGravities.Add(Direction.Z_Positive);

        if (xNegative)
            checkedGravities.Add(Direction.X_Negative);

        if (yNegative)
            checkedGravities.Add(Direction.Y_Negative);

        if (zNegative)
            checkedGravities.Add(Direction.Z_Negative);
    }

    private void LerpParameters( EventType typeOfEvent)
    {

        for (int i = 0; i < parameters.Length; i++)
        {
            // A parameter reacts when its event type equals the trigger's or it is set to both;
            // e.g. an enter with an EnterAndExit parameter ramps to enterValue, while None
            // parameters match no enter or exit.
            if (typeOfEvent == parameters[i].eventType || (typeOfEvent == EventType.OnTriggerEnter || typeOfEvent == EventType.OnTriggerExit) && parameters[i].eventType == EventType.OnTriggerEnterAndExit)
            {
                switch (typeOfEvent)
                {
                    case EventType.None:
                        break;
                    case EventType.OnTriggerEnter:
                        if (parameterCoroutines[i] != null)
                            StopCoroutine(parameterCoroutines[i]);

                        parameterCoroutines[i] = StartCoroutine(LerpParameterToValue( i, parameters[i].enterValue));

                        break;
                    case EventType.OnTriggerExit:
                        if (parameterCoroutines[i] != null)
                            StopCoroutine(parameterCoroutines[i]);

                        parameterCoroutines[i] = StartCoroutine(LerpParameterToValue( i, parameters[i].exitValue));
                        break;
                    default:
                        break;
                }
            }

        }
    }

    IEnumerator LerpParameterToValue(int i, float finalValue)
    {
        float ratio = 0;
        float minimum;

        // Starts from the event's live value, not the cached one, so a ramp interrupted midway
        // continues from where it stopped.
        musicEvent.getParameterValueByIndex(i, out parameters[i].value, out minimum);
        float initialValue = parameters[i].value;

        while (ratio < 1f)
        {
            parameters[i].value = Mathf.Lerp(initialValue, finalValue, lerpCurve.Evaluate(ratio));

            musicEvent.setParameterValue(parameters[i].name, parameters[i].value);

            ratio += parameters[i].speed * Time.deltaTime;

            // Clamping ends the loop and the exact final value is set after it; e.g. speed 2 at
            // 0.3 s per frame gives ratio 0.6, then 1.2 clamped to 1, on the second frame.
            if (ratio > 1f)
            {
                ratio = 1f;
            }

            yield return null;
        }

        parameters[i].value = finalValue;
        musicEvent.setParameterValue(parameters[i].name, parameters[i].value);
    }

    #region DEBUG BUTTON METHODS
    public void SimulateTriggerEnter()
    {
        // Stops every running ramp, not only those of matching parameters, and bypasses the tag,
        // gravity and trigger-once checks.
        StopAllCoroutines();
        LerpParameters(EventType.OnTriggerEnter);
    }

    public void SimulateTriggerExit()
    {
        StopAllCoroutines();
        LerpParameters(EventType.OnTriggerExit);
    }

    /// <summary>
    /// Clears the inspector fields of one entry; the event's own parameter value is not changed.
    /// </summary>
    public void ResetParameter(int i)
    {
        parameters[i].value = 0;
        parameters[i].eventType = EventType.None;
        parameters[i].speed = 0;
        parameters[i].enterValue = 0;
        parameters[i].exitValue = 0;
    }
    #endregion
}
