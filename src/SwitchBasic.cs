/*
 * A floor switch that the player charges by standing on it. When it activates, it runs a delayed
 * per-target action (show, hide or move a GameObject) and registers itself with a SwitchManager.
 * State 0 is off, 2 is charging under the player and 1 is on. The trigger callbacks move the
 * switch between 0 and 2; while it is in 2, Update calls CounterUp until counter reaches
 * chargeDuration, and then Activate fires. SwitchOff reverses every target action, either on a
 * timer or when called directly. Start must run before Activate, because it builds the per-target
 * arrays that are indexed in parallel with targets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwitchBasic : MonoBehaviour
{
    public SwitchManager switchMan;
    [Tooltip("When inactive, Player cannot turn the switch ON.")]
    public bool inactiveSwitch;

    [Header("Switch Properties:")]
    public float chargeDuration;
    public float chargeSpeed;

    [Header("Timer options:")]
    public bool timer;
    public float timeOut;

    protected Renderer rend;

    [Header("Sound:")]
    [Tooltip("Sound for activated switch.")]
    public AudioSource audioSwitchOn;

    [Header("Individual Switch Targets:")]
    public List<SwitchManager.Target> targets;
    /// <summary>
    /// Original world positions captured in Start; moves back to off end here rather than at
    /// wherever the target was when the move began.
    /// </summary>
    List<SwitchManager.TargetInfo> targetsInfo;
    /// <summary>
    /// Marked true for a target once its translate coroutine has passed its delay.
    /// </summary>
    protected bool[] translateTargets;

    [Header("Individual Switch Cutscene:")]
    public bool hasCutscene;
    public Slate.Cutscene cutscene;

    /// <summary>
    /// At most one action coroutine per target is tracked, so a new on or off action can stop the
    /// previous one for the same target before starting.
    /// </summary>
    Coroutine[] itemsCoroutines;
    Coroutine switchOffCoroutine;

    [Header("DEBUG:")]
    public bool activateSwitch;
    protected int state;
    /// <summary>
    /// Charge progress; it grows by chargeSpeed per second while in state 2, and every SetState
    /// resets it to 0.
    /// </summary>
    protected float counter;
    protected bool isInteractable;
    protected bool playerIsOnSwitch;

    [Header("State Properties:")]

    public Color colorOFF = Color.black;
    public Color colorON = Color.white;

    [Header("Interact only on these Player gravities:")]
    public bool xPositive = true;
    public bool yPositive = true;
    public bool zPositive = true;
    public bool xNegative = true;
    public bool yNegative = true;
    public bool zNegative = true;
    /// <summary>
    /// Filled in Start from the six flags; trigger events are ignored unless the player's gravity
    /// is one of these directions.
    /// </summary>
    List<EtherbornUtils.Direction> checkedGravities = new List<EtherbornUtils.Direction>();

    /// <summary>
    /// Maps move progress from 0 to 1 onto the blend between start and end positions; the default
    /// eases in and out.
    /// </summary>
    public AnimationCurve translationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(0f, 1f, 0.5f, 1f);

        if (targets != null)
        {
            if (targets.Count > 0)
            {
                for (int i = 0; i < targets.Count; i++)
                {
                    // Every target must have a GO assigned, or drawing fails for that entry.
                    Gizmos.DrawLine(transform.position, targets[i].GO.transform.position);
                    Gizmos.DrawWireCube(targets[i].GO.transform.position, Vector3.one);
                }
            }
        }
    }

    protected virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            if (EtherbornUtils.IsPlayerInGravities(checkedGravities))
            {
                // Only an off switch that is not marked inactive starts charging; entering an on
                // switch only marks the player as present.
                if (state == 0 && !inactiveSwitch)
                {
                    SetState(2);
                }

                playerIsOnSwitch = true;
                SetInteractionState(true);
            }
        }
    }

    protected virtual void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            if (EtherbornUtils.IsPlayerInGravities(checkedGravities))
            {
                // Leaving during a charge drops the switch back to off and, through SetState,
                // discards the charge; an on switch stays on.
                if (state == 2)
                {
                    SetState(0);
                }

                playerIsOnSwitch = false;
                SetInteractionState(false);
            }
        }
    }

    public void SetState(int s)
    {
        state = s;
        counter = 0; //RESET
    }

    void SetInteractionState(bool b)
    {
        isInteractable = b;
    }

    /// <summary>
    /// Runs every frame from Update; subclasses override it to add visuals, and the charging state
    /// looks the same as off here.
    /// </summary>
    protected virtual void SetStateProperties()
    {
        if (state == 0)
        {
            SetVisualProperties(colorOFF);
        }
        else if (state == 1)
        {
            SetVisualProperties(colorON);
        }
        else if (state == 2)
        {
            SetVisualProperties(colorOFF);
        }
    }

    protected virtual void SetVisualProperties(Color c)
    {
        rend.material.color = c;
    }

    protected virtual void PlayerIsOnSwitch()
    {
        CounterUp();
    }

    /// <summary>
    /// Empty here; subclasses use it for behaviour while the switch is off or already on.
    /// </summary>
    protected virtual void PlayerIsNotOnSwitch()
    {

    }

    /// <summary>
    /// Activate moves the switch to state 1, so it fires once per charge; for example,
    /// chargeDuration 2 with chargeSpeed 1 fires on the first frame after about two seconds on the
    /// switch.
    /// </summary>
    protected virtual void CounterUp()
    {
        if (counter >= chargeDuration)
        {
            Activate();
        }
        else
        {
            counter += chargeSpeed * Time.deltaTime;
        }
    }

    protected void Activate()
    {
        // SetState(1) runs before the target coroutines start, so translates see state 1 after
        // their delay.
        SetState(1);

        //AUDIO
        if (audioSwitchOn)
        {
            audioSwitchOn.Play();
        }

        switchMan.AddToActivatedSwitches(gameObject);

        // The stop-then-start step on each slot keeps an earlier on or off move from running
        // alongside this one on the same target.
        for (int i = 0; i < targets.Count; i++)
        {
            switch (targets[i].action)
            {
                case SwitchManager.SwitchActionType.Activate:
                    if (itemsCoroutines[i] != null)
                    {
                        StopCoroutine(itemsCoroutines[i]);
                    }
                    itemsCoroutines[i] = StartCoroutine(LaunchActivate(i));
                    break;
                case SwitchManager.SwitchActionType.Deactivate:
                    if (itemsCoroutines[i] != null)
                    {
                        StopCoroutine(itemsCoroutines[i]);
                    }
                    itemsCoroutines[i] = StartCoroutine(LaunchDeactivate(i));
                    break;
                case SwitchManager.SwitchActionType.Translate:
                    if (itemsCoroutines[i] != null)
                    {
                        StopCoroutine(itemsCoroutines[i]);
                    }
                    itemsCoroutines[i] = StartCoroutine(LaunchTranslate(i));
                    break;
                case SwitchManager.SwitchActionType.TranslateToWorldCoordinate:
                    if (itemsCoroutines[i] != null)
                    {
                        StopCoroutine(itemsCoroutines[i]);
                    }
                    itemsCoroutines[i] = StartCoroutine(LaunchTranslate(i));
                    break;
                default:
                    break;
            }
        }

        // The cutscene plays only while the manager's activated count is still below its total
        // switch count after this switch was added.
        if (hasCutscene && switchMan.GetNumberOfActivatedSwitches() < switchMan.GetNumberOfSwitches())
        {
            cutscene.Play();
        }

        // With timer, the switch turns itself off timeOut seconds later unless CancelSwitchOff
        // stops the coroutine first.
        if (timer)
        {
            switchOffCoroutine = StartCoroutine(SwitchOff(false, timeOut));
        }
    }

    IEnumerator LaunchTranslate(int i, bool inverse = false)
    {
        // inverse selects delayOff, which SwitchOff uses, instead of delayOn.
        float delay = targets[i].delayOn;

        if (inverse)
        {
            delay = targets[i].delayOff;
        }

        yield return new WaitForSeconds(delay);

        translateTargets[i] = true;

        if (targets[i].playSound)
        {
            man.fmodEventsManager.PlayOneShotEvent(targets[i].audioEvent, transform.position);
        }

        man.rumbleManager.DoThisRumble(targets[i].rumbleType, false);

        float t = 0;
        bool lastLoop = false;

        // The move starts from the current position, so a move that interrupted another one
        // continues from where the target stopped.
        Vector3 startingPosition = targets[i].GO.transform.position;

        Vector3 finalPosition;

        // The direction is read from the state after the delay: on moves the target to original
        // plus offset (a world-coordinate target: its axis to worldCoordinate), anything else moves
        // it back to the original position.
        if (state == 1 && targets[i].action == SwitchManager.SwitchActionType.TranslateToWorldCoordinate)
        {
            finalPosition = startingPosition;
            switch (targets[i].axis)
            {
                case EtherbornUtils.Axis.xAxis:
                    finalPosition.x = targets[i].worldCoordinate;
                    break;
                case EtherbornUtils.Axis.yAxis:
                    finalPosition.y = targets[i].worldCoordinate;
                    break;
                case EtherbornUtils.Axis.zAxis:
                    finalPosition.z = targets[i].worldCoordinate;
                    break;
            }
        }
        else if (state == 1)
        {
            finalPosition = targetsInfo[i].originalPosition + targets[i].offset;
        }
        else
        {
            finalPosition = targetsInfo[i].originalPosition;
        }

        // Once t passes 1, it is clamped and one more pass sets the position at the curve's value
        // for 1 before breaking; for example, speed 2 at 60 fps needs about 30 frames.
        while (t < 1 || lastLoop)
        {
            targets[i].GO.transform.position = Vector3.Lerp(startingPosition, finalPosition, translationCurve.Evaluate(t));

            t += Time.deltaTime * targets[i].speed;

            if (lastLoop)
            {
                lastLoop = false;
                break;
            }

            if (t > 1)
            {
                t = 1;
                lastLoop = true;
            }

            yield return null;
        }
    }

    IEnumerator LaunchActivate(int i, bool inverse = false)
    {
        float delay = targets[i].delayOn;

        if (inverse)
        {
            delay = targets[i].delayOff;
        }

        yield return new WaitForSeconds(delay);
        targets[i].GO.SetActive(true);
    }

    IEnumerator LaunchDeactivate(int i, bool inverse = false)
    {
        float delay = targets[i].delayOn;

        if (inverse)
        {
            delay = targets[i].delayOff;
        }

        yield return new WaitForSeconds(delay);
        targets[i].GO.SetActive(false);
    }

    /// <summary>
    /// Waits tOut seconds and then reverses all target actions; when managerOrder is true, the
    /// switch does not remove itself from the manager's list.
    /// </summary>
    public IEnumerator SwitchOff(bool managerOrder, float tOut)
    {
        yield return new WaitForSeconds(tOut);

        // Ends any pending delays or moves started by Activate before the reverse actions are
        // launched.
        StopAllCoroutines();

        SetState(0);
        if (!managerOrder)
        {
            switchMan.DeleteFromActivatedSwitches(gameObject);
        }

        // Each target gets the opposite of its on action using delayOff; translates head back to
        // their original positions because state is now 0.
        for (int i = 0; i < targets.Count; i++)
        {
            switch (targets[i].action)
            {
                case SwitchManager.SwitchActionType.Activate:
                    if (itemsCoroutines[i] != null)
                    {
                        StopCoroutine(itemsCoroutines[i]);
                    }
                    itemsCoroutines[i] = StartCoroutine(LaunchDeactivate(i, true));
                    break;
                case SwitchManager.SwitchActionType.Deactivate:
                    if (itemsCoroutines[i] != null)
                    {
                        StopCoroutine(itemsCoroutines[i]);
                    }
                    itemsCoroutines[i] = StartCoroutine(LaunchActivate(i, true));
                    break;
                case SwitchManager.SwitchActionType.Translate:
                    if (itemsCoroutines[i] != null)
                    {
                        StopCoroutine(itemsCoroutines[i]);
                    }
                    itemsCoroutines[i] = StartCoroutine(LaunchTranslate(i, true));
                    break;
                case SwitchManager.SwitchActionType.TranslateToWorldCoordinate:
                    if (itemsCoroutines[i] != null)
                    {
                        StopCoroutine(itemsCoroutines[i]);
                    }
                    itemsCoroutines[i] = StartCoroutine(LaunchTranslate(i, true));
                    break;
            }
        }
    }

    /// <summary>
    /// This matters only for timer switches; afterwards the switch stays on until SwitchOff runs
    /// some other way.
    /// </summary>
    public void CancelSwitchOff()
    {
        if (timer && switchOffCoroutine != null)
        {
            StopCoroutine(switchOffCoroutine);
            switchOffCoroutine = null;
        }
    }

    protected virtual void Start()
    {
        if (!timer)
        {
            timeOut = 0;
        }

        rend = GetComponent<Renderer>();

        // A switch with no assigned manager falls back to its parent's SwitchManager, so it then
        // needs a parent that carries one.
        if (!switchMan)
        {
            switchMan = transform.parent.gameObject.GetComponent<SwitchManager>();
        }

        // With no targets, the per-target arrays stay null; Activate and SwitchOff loop over
        // targets.Count, so they run zero iterations.
        if (targets.Count > 0)
        {
            translateTargets = new bool[targets.Count];
            itemsCoroutines = new Coroutine[targets.Count];
            targetsInfo = new List<SwitchManager.TargetInfo>();
            for (int i = 0; i < targets.Count; i++)
            {
                translateTargets[i] = false;
                SwitchManager.TargetInfo t = new SwitchManager.TargetInfo();
                t.originalPosition = targets[i].GO.transform.position;
                // Child positions are recorded only for targets that have children; otherwise
                // childrenOriginalPositions is left unset.
                if (targets[i].GO.transform.childCount > 0)
                {
                    t.childrenOriginalPositions = new List<Vector3>();
                    for (int x = 0; x < targets[i].GO.transform.childCount; x++)
                    {
                        t.childrenOriginalPositions.Add(targets[i].GO.transform.GetChild(x).position);
                    }
                }
                targetsInfo.Add(t);
            }
        }

        // SETUP
        state = 0;
        counter = 0;

        // CHECKED GRAVITIES
        if (xPositive)
        {
            checkedGravities.Add(EtherbornUtils.Direction.X_Positive);
        }
        if (yPositive)
        {
            checkedGravities.Add(EtherbornUtils.Direction.Y_Positive);
        }
        if (zPositive)
        {
            checkedGravities.Add(EtherbornUtils.Direction.Z_Positive);
        }
        if (xNegative)
        {
            checkedGravities.Add(EtherbornUtils.Direction.X_Negative);
        }
        if (yNegative)
        {
            checkedGravities.Add(EtherbornUtils.Direction.Y_Negative);
        }
        if (zNegative)
        {
            checkedGravities.Add(EtherbornUtils.Direction.Z_Negative);
        }
    }

    /// <summary>
    /// The debug activation runs first, then the state hook, then the visuals, so the colour shown
    /// already reflects this frame's state change.
    /// </summary>
    protected void Update()
    {
        if (activateSwitch)
        {
            Activate();
            activateSwitch = false;
        }

        // Only state 2 charges; states 0 and 1 go to the hook that subclasses use for off or on
        // behaviour.
        if (state == 2)
        {
            PlayerIsOnSwitch();
        }
        else
        {
            PlayerIsNotOnSwitch();
        }

        SetStateProperties();
    }
}
