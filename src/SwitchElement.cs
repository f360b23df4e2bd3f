/*
 * Runs one switch platform: a player standing on it under an allowed gravity presses the action
 * button to move the first collected item part onto it, or to take the placed part back. Trigger
 * callbacks set the player flags and the charge counter. LateUpdate reads input, chooses placing
 * or taking, and refreshes the glow every frame. Placing ends in CheckNumberOfItems, which calls
 * Activate when the switch is off or SwitchOff when it is on; each starts one coroutine per
 * target, held in itemsCoroutines, to show, hide or move that target. Start must run first because
 * it builds itemsCoroutines, targetsInfo and checkedGravities.
 */
using FMODUnity;
using Slate;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Class that manages the switch platforms in the levels.
// Each switch platform will hold the necessary info related to its activation and the objects it has to de/activate.

[System.Serializable]
public class SwitchElement : MonoBehaviour
{
    /// <summary>
    /// When left unassigned, this is found on the parent in Start and again in PlaceItemOnSwitch.
    /// It receives activation reports and answers the state queries that gate input.
    /// </summary>
    public SwitchManager switchMan;
    public SwitchItemsManager switchItemsMan;
    /// <summary>
    /// All three translate coroutines share this easing; t runs from 0 to 1 and the curve value
    /// picks the blend between start and end position.
    /// </summary>
    public AnimationCurve translationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    /// <summary>
    /// These are copied into checkedGravities once in Start, so changing them at runtime has no
    /// effect. With all six true, any gravity passes the trigger checks.
    /// </summary>
    [Header("Interact only on these Player gravities:")]
    public bool xPositive = true;
    public bool yPositive = true;
    public bool zPositive = true;

    public bool xNegative = true;
    public bool yNegative = true;
    public bool zNegative = true;

    [Header("Switch Properties:")]
    public float chargeDuration;
    public float chargeSpeed;

    [Header("Visual Properties:")]
    public Color colorON = Color.white;
    public Color colorOFF = Color.black;

    public Color emissionColor = Color.red;

    /// <summary>
    /// An activated switch pulses between minEmissionPower and maxEmissionPower, while charging
    /// climbs from 0 toward maxChargingEmissionPower.
    /// </summary>
    public float minEmissionPower = 1f;
    public float maxEmissionPower = 5f;
    public float maxChargingEmissionPower = 8f;
    public float pulsingEmissionSpeed = 1f;

    /// <summary>
    /// chargingGlowCurve maps counter to the colour and power blend while charging;
    /// pulsingGlowCurve maps the ever-growing emissionTime to pulse strength.
    /// </summary>
    public EtherbornUtils.EtherCurve chargingGlowCurve = EtherbornUtils.EtherCurve.EasyInOutCurve();
    public EtherbornUtils.EtherCurve pulsingGlowCurve = EtherbornUtils.EtherCurve.WellCurve();

    [Header("Timer options:")]
    public bool timer;
    public float timeOut;

    /// <summary>
    /// Each entry's index matches its slot in itemsCoroutines and targetsInfo, so the list must
    /// keep its size after Start.
    /// </summary>
    [Header("Individual Switch Targets:")]
    public List<SwitchManager.Target> targets;

    [Header("Individual Switch Cutscene:")]
    public bool hasCutsceneOn;
    public Cutscene cutsceneOn;

    public bool hasCutsceneOff;
    public Cutscene cutsceneOff;

    /// <summary>
    /// Each non-null renderer gets its own material instance in Start and null entries are skipped,
    /// so connectorsMaterials can be shorter than connectors.
    /// </summary>
    [Header("Switch Connectors:")]
    public List<Renderer> connectors;
    private List<Material> connectorsMaterials;

    private int numberOfConnectors;

    /// <summary>
    /// Inspector toggles read in LateUpdate; each is cleared after one use and acts only when the
    /// switch is in the opposite state.
    /// </summary>
    [Header("/// DEBUG ///")]
    public bool activateSwitch;
    public bool deactivateSwitch;
    public bool showDebugLines;

    /// <summary>
    /// Holds the positions of every target and its children as captured in Start; LaunchTranslate
    /// and the world-coordinate move return targets to these.
    /// </summary>
    private List<SwitchManager.TargetInfo> targetsInfo;
    /// <summary>
    /// Set when a placing animation finishes or a part is placed directly, and cleared when the
    /// taking animation ends.
    /// </summary>
    private GameObject itemPlaced;

    private Transform itemPlacement;
    private Material baseMat;

    /// <summary>
    /// True from Activate until SwitchOff or the taking animation finishes; target coroutines read
    /// it after their delay to pick a destination.
    /// </summary>
    private bool switchActivated;
    /// <summary>
    /// playerIsOnSwitch drives the glow, while playerIsOnSwitchOK also requires the current gravity
    /// to be allowed and gates the action button.
    /// </summary>
    private bool playerIsOnSwitch;
    private bool playerIsOnSwitchOK;
    private bool allowInteractionWhileLerping;
    /// <summary>
    /// True while either item animation runs, which blocks a second press from placing or taking
    /// mid-move.
    /// </summary>
    private bool placingItem;
    private bool actionBtn;

    private float emissionPower;
    private float emissionTime;
    /// <summary>
    /// Charge progress shown by the glow; it is reset on entry and, if the switch is off, on exit.
    /// </summary>
    private float counter;

    private bool prepareItemsForPlacement;

    /// <summary>
    /// One slot per target, null when no coroutine is driving that target; each Launch coroutine
    /// clears its own slot when it completes.
    /// </summary>
    private Coroutine[] itemsCoroutines;
    private Coroutine switchOffCoroutine;
    private Coroutine placingItemCoroutine;
    private Coroutine takingItemCoroutine;
    private bool itemCoroutineIsRunning;
    /// <summary>
    /// Set when the placement about to run completes the whole system, so the placing animation
    /// skips its save step.
    /// </summary>
    private bool activatesSystem;

    private List<EtherbornUtils.Direction> checkedGravities = new List<EtherbornUtils.Direction>();

    /// <summary>
    /// With showDebugLines on, draws a line from the switch to every target and a unit wire cube at
    /// each target.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (showDebugLines)
        {
            Gizmos.color = new Color(0, 1, 0.5f, 1);

            if (targets != null && targets.Count != 0)
            {
                for (int i = 0; i < targets.Count; i++)
                {
                    Gizmos.DrawLine(transform.position, targets[i].GO.transform.position);
                    Gizmos.DrawWireCube(targets[i].GO.transform.position, Vector3.one);
                }
            }
        }
    }

    // Detecting when the character goes on this switch platform.
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            bool checkPassed = EtherbornUtils.IsPlayerInGravities(checkedGravities);

            if (checkPassed)
            {
                playerIsOnSwitch = true;
                // The counter restarts at 0 so the charge glow climbs from its off value on each
                // entry; entry under a disallowed gravity leaves every flag unchanged.
                counter = 0;
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // This is rechecked every physics step because gravity can change while the player
            // stands in the trigger. A failed check clears only playerIsOnSwitchOK, leaving
            // playerIsOnSwitch and the charge as they are.
            bool checkPassed = EtherbornUtils.IsPlayerInGravities(checkedGravities);

            if (checkPassed)
            {
                CounterUp();
                playerIsOnSwitch = true;
                playerIsOnSwitchOK = true;
            }
            else
            {
                playerIsOnSwitchOK = false;
            }
        }
    }

    // Detecting when the character goes off this switch platform.
    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            playerIsOnSwitch = false;
            playerIsOnSwitchOK = false;
            // An activated switch keeps its counter, so its glow does not restart when the player
            // steps back on.
            if (!switchActivated) counter = 0;
        }
    }

    void Start()
    {
        if (switchMan == null)
        {
            // When the field is empty, the switch is assumed to be a direct child of its manager.
            switchMan = this.transform.parent.gameObject.GetComponent<SwitchManager>();
        }

        if (itemPlacement == null)
            itemPlacement = this.transform.Find("Switch Item Placement Position");

        if (baseMat == null)
        {
            if (this.transform.Find("Switch Base"))
            {
                // Renderer.material returns a per-renderer instance, so colour changes affect only
                // this switch. The _EMISSION keyword is enabled so that the emission colour set
                // later shows.
                baseMat = this.transform.Find("Switch Base").GetComponent<Renderer>().material;
                baseMat.EnableKeyword("_EMISSION");
            }
            else
            {
                Debug.Log("No 'Switch Base' children found. No switch material selected.");
            }
        }

        if (connectors != null)
        {
            numberOfConnectors = connectors.Count;
            connectorsMaterials = new List<Material>();

            for (int i = 0; i < numberOfConnectors; i++)
            {
                if (connectors[i] != null)
                {
                    connectorsMaterials.Add(connectors[i].material);
                    connectorsMaterials[connectorsMaterials.Count - 1].EnableKeyword("_EMISSION");
                }
            }
        }

        // Positions are recorded once, so later returns go to where each target stood at Start,
        // not to where an earlier move left it. Child positions are stored only for targets that
        // have children.
        if (targets.Count > 0)
        {
            targetsInfo = new List<SwitchManager.TargetInfo>();

            for (int i = 0; i < targets.Count; i++)
            {
                SwitchManager.TargetInfo newTargetInfo = new SwitchManager.TargetInfo();

                newTargetInfo.originalPosition = targets[i].GO.transform.position;

                if (targets[i].GO.transform.childCount > 0)
                {
                    newTargetInfo.childrenOriginalPositions = new List<Vector3>();

                    for (int j = 0; j < targets[i].GO.transform.childCount; j++)
                    {
                        newTargetInfo.childrenOriginalPositions.Add(targets[i].GO.transform.GetChild(j).position);
                    }
                }

                targetsInfo.Add(newTargetInfo);
            }
        }

        if (timer == false)
        {
            timeOut = 0;
        }

        counter = 0;

        // Sized to targets.Count and never resized, so every later index into it matches the
        // targets list.
        itemsCoroutines = new Coroutine[targets.Count];

        // Example: with only yNegative true, the list holds just Y_Negative and the trigger checks
        // pass only under that gravity.
        if (xPositive == true) checkedGravities.Add(EtherbornUtils.Direction.X_Positive);
        if (yPositive == true) checkedGravities.Add(EtherbornUtils.Direction.Y_Positive);
        if (zPositive == true) checkedGravities.Add(EtherbornUtils.Direction.Z_Positive);

        if (xNegative == true) checkedGravities.Add(EtherbornUtils.Direction.X_Negative);
        if (yNegative == true) checkedGravities.Add(EtherbornUtils.Direction.Y_Negative);
        if (zNegative == true) checkedGravities.Add(EtherbornUtils.Direction.Z_Negative);
    }

    void LateUpdate()
    {
        // The button state is read once per frame here and shared by the debug and input branches
        // below.
        actionBtn = man.inputManager.GetActionButtonDown();

        // DEBUG
        if (activateSwitch == true)
        {
            if (switchActivated == false)
            {
                activateSwitch = false;
                Activate();
            }
            else
            {
                activateSwitch = false;
            }
        }

        if (deactivateSwitch == true)
        {
            if (switchActivated == true)
            {
                deactivateSwitch = false;
                TakeItemFromSwitch();
            }
            else
            {
                deactivateSwitch = false;
            }
        }
        // DEBUG

        if (playerIsOnSwitch == true && playerIsOnSwitchOK == true && actionBtn == true)
        {
            // condA allows placing and condB allows taking. Trace with
            // allowInteractionWhileLerping false: if switchMan's initial action coroutine is
            // running, both stay false. Otherwise, if switchMan or any target coroutine of this
            // switch is running, placing is blocked and taking is allowed only when
            // switchMan.GetState() returns 0. With nothing running, both are true.
            bool swManActionCoroutineIsRunning = false;
            bool swManTargetCoroutineIsRunning = false;
            bool switchTargetCoroutineIsRunning = false;

            bool condA = false;
            bool condB = false;

            swManActionCoroutineIsRunning = switchMan.GetInitialActionCoroutineIsRunning();

            if (allowInteractionWhileLerping == true)
            {
                if (swManActionCoroutineIsRunning == true)
                {
                    condA = false;
                    condB = false;
                }
                else
                {
                    condA = true;
                    condB = true;
                }
            }
            else
            {
                swManTargetCoroutineIsRunning = switchMan.GetTargetCoroutineIsRunning();
                switchTargetCoroutineIsRunning = GetTargetCoroutineIsRunning();

                if (swManActionCoroutineIsRunning == true)
                {
                    condA = false;
                    condB = false;
                }
                else
                {
                    if (swManTargetCoroutineIsRunning == true || switchTargetCoroutineIsRunning == true)
                    {
                        condA = false;

                        if (switchMan.GetState() == 0)
                            condB = true;
                    }
                    else
                    {
                        condA = true;
                        condB = true;
                    }
                }
            }

            if (condA == true)
            {
                // The two alternatives differ only in that the second, used when
                // allowInteractionWhileLerping is true, skips the placingItem check. Placing sets
                // switchActivated only after its animation, so the take branch below cannot fire
                // on the same press.
                if ((switchActivated == false && allowInteractionWhileLerping == false
                    && placingItem == false && switchMan.CutsceneIsPlaying == false && man.playerManager.States.isInCutscene == false)
                    || (switchActivated == false && allowInteractionWhileLerping == true
                    && switchMan.CutsceneIsPlaying == false && man.playerManager.States.isInCutscene == false))
                {
                    // At least one collected part is needed; PlaceItemOnSwitch takes the first one
                    // in the list.
                    if (switchItemsMan.collectedItemPartsGO.Count > 0)
                    {
                        PlaceItemOnSwitch();
                    }
                }
            }

            if (condB == true)
            {
                if ((switchActivated == true && allowInteractionWhileLerping == false
                    && placingItem == false && switchMan.CutsceneIsPlaying == false && man.playerManager.States.isInCutscene == false)
                    || (switchActivated == true && allowInteractionWhileLerping == true
                    && switchMan.CutsceneIsPlaying == false && man.playerManager.States.isInCutscene == false))
                {
                    // Sound and rumble are played here rather than inside TakeItemFromSwitch, so
                    // the debug path above takes the item without them.
                    TakeItemFromSwitch();

                    man.fmodEventsManager.PlayOneShotEvent(man.fmodEventsManager.itemsAndSwitches.switchOff, transform.position);
                    man.rumbleManager.DoThisRumble(RumbleManager.RumbleTypes.ItemRemove);
                }
            }

            actionBtn = false;
        }

        // Runs every frame after input, so the glow reflects a state change in the same frame.
        SetStateProperties();

        // Recomputed every frame: true when any target slot still holds a coroutine.
        itemCoroutineIsRunning = false;
        for (int i = 0; i < itemsCoroutines.Length; i++)
        {
            if (itemsCoroutines[i] != null)
                itemCoroutineIsRunning = true;
        }
    }

    // This method assigns the ambient appearance based on the current state of the switch.
    void SetStateProperties()
    {
        // There are three cases: an off switch with no player gets no glow, a player on an off
        // switch sees the charge, and an activated switch pulses whether or not the player is
        // there.
        if (playerIsOnSwitch == false && switchActivated == false)
        {
            emissionPower = 0;
            SetVisualProperties(colorOFF, emissionColor, emissionPower);
        }
        else if (playerIsOnSwitch == true && switchActivated == false)
        {
            // Example: if the curve gives 0.5 for the current counter, the colour sits halfway
            // between colorOFF and colorON and the power is 4 when maxChargingEmissionPower is 8.
            // The curve is evaluated on counter directly, so chargeDuration sets where the charge
            // stops on it.
            Color tmpColor = Color.Lerp(colorOFF, colorON, chargingGlowCurve.curve.Evaluate(counter));
            emissionPower = Mathf.Lerp(0, maxChargingEmissionPower, chargingGlowCurve.curve.Evaluate(counter));

            emissionPower = Mathf.Lerp(0, maxChargingEmissionPower, chargingGlowCurve.curve.Evaluate(counter));
            SetVisualProperties(tmpColor, emissionColor, emissionPower);
        }
        else if (switchActivated == true)
        {
            // emissionTime keeps growing while the switch is active and only ResetGlow resets it.
            // With min 1 and max 5, a curve value of 0.5 gives power 3.
            emissionTime += Time.deltaTime * pulsingEmissionSpeed;
            emissionPower = Mathf.Lerp(minEmissionPower, maxEmissionPower, pulsingGlowCurve.curve.Evaluate(emissionTime));
            SetVisualProperties(colorON, emissionColor, emissionPower);
        }

        // Connectors light only when switchMan.GetState() returns 1, reusing this frame's
        // emissionPower; otherwise they show colorOFF with zero emission.
        if (numberOfConnectors > 0)
        {
            if (switchMan.GetState().Equals(1) == true)
                SetConnectorsVisualProperties(colorON, emissionColor, emissionPower);
            else
                SetConnectorsVisualProperties(colorOFF, emissionColor, 0);
        }
    }

    void SetVisualProperties(Color baseCol, Color emissionCol, float emissionPow)
    {
        // Colour times power gives an HDR emission value; for example, pure red at power 5 becomes
        // (5, 0, 0, 5).
        Color tmpEmisstionColor = emissionCol * emissionPow;

        // Without a Switch Base child there is no material to update, so the call returns
        // silently.
        if (baseMat == null)
            return;

        baseMat.SetColor("_Color", baseCol);
        baseMat.SetColor("_EmissionColor", tmpEmisstionColor);
    }

    void SetConnectorsVisualProperties(Color baseCol, Color emissionCol, float emissionPow)
    {
        if (connectorsMaterials != null)
        {
            for (int i = 0; i < connectorsMaterials.Count; i++)
            {
                // Every connector gets the same colour and power, so they glow in step.
                Color tmpEmisstionColor = emissionCol * emissionPow;

                connectorsMaterials[i].SetColor("_Color", baseCol);
                connectorsMaterials[i].SetColor("_EmissionColor", tmpEmisstionColor);
            }
        }
    }

    public void ResetGlow()
    {
        // The pulse restarts from the beginning of pulsingGlowCurve on the next frame.
        emissionTime = 0;
    }

    // If the player has items in the ItemManager, this method places the first one on the switch.
    public void PlaceItemOnSwitch(GameObject item = null, bool preparingScene = false)
    {
        if (item == null)
        {
            // The two alternatives differ only in allowInteractionWhileLerping, so this reduces
            // to: switch off, player not in a cutscene, and at least one collected part.
            if ((switchActivated == false && man.playerManager.States.isInCutscene == false && switchItemsMan.collectedItemPartsGO.Count > 0 && allowInteractionWhileLerping == false)
            || (switchActivated == false && man.playerManager.States.isInCutscene == false && switchItemsMan.collectedItemPartsGO.Count > 0 && allowInteractionWhileLerping == true))
            {
                // The placement point is looked up again on every placement, overwriting the value
                // from Start.
                itemPlacement = this.transform.Find("Switch Item Placement Position");
                GameObject tmpGO = switchItemsMan.collectedItemPartsGO[0].gameObject;
                SwitchItemPart itemPart = tmpGO.GetComponent<SwitchItemPart>();


                if (switchMan == null)
                    switchMan = ((transform).parent).gameObject.GetComponent<SwitchManager>();

                if (switchMan.reparentItemsInSwitches == true)
                    itemPart.ReparentInSwitch(this.transform, true);

                // Example: with 3 switches and 2 already active the difference is 1, so this
                // placement completes the system. Its item and switch are recorded zero-based, and
                // the player may be held for the manager's cutscene.
                if (switchMan.GetNumberOfSwitches() - switchMan.GetNumberOfActivatedSwitches() == 1)
                {
                    activatesSystem = true;
                    switchMan.systemActivatorItem = itemPart.itemNumber - 1;
                    switchMan.systemActivatorSwitch = transform.GetSiblingIndex();

                    if (switchMan.StopPlayerWhenPlacingLastItemOnSystem == true && switchMan.hasCutsceneOn == true
                        && switchMan.cutsceneOn != null)
                    {
                        man.playerManager.SetIsInCutscene(true, true);
                    }
                }

                // Making sure the collect anim stops for the other items
                itemPart.StopCollectAnimationCoroutine();

                // A second call while the animation runs starts no new one, though
                // SetPlacedInSwitch below still runs.
                if (placingItemCoroutine == null)
                    placingItemCoroutine = StartCoroutine(PlaceItemOnSwitchAnimation(tmpGO));

                itemPart.SetPlacedInSwitch(true);
            }
        }
        else
        {
            // Direct placement without animation: preparingScene bypasses the usual checks, and
            // itemPlaced is set at once rather than after an animation.
            if (preparingScene || (switchActivated == false && man.playerManager.States.isInCutscene == false && switchItemsMan.collectedItemPartsGO.Count > 0 && allowInteractionWhileLerping == false)
            || (switchActivated == false && man.playerManager.States.isInCutscene == false && switchItemsMan.collectedItemPartsGO.Count > 0 && allowInteractionWhileLerping == true))
            {
                itemPlacement = this.transform.Find("Switch Item Placement Position");
                itemPlaced = item;
                SwitchItemPart itemPart = item.GetComponent<SwitchItemPart>();

                // When an item is placed - not through player input - call this, so the item
                // is not counted as collected anymore and the item counter is changed accordingly.
                switchItemsMan.ItemPartUncollected(itemPart.itemNumber);

                itemPart.SetPlacedInSwitch(true);

                if (switchMan == null)
                    switchMan = ((transform).parent).gameObject.GetComponent<SwitchManager>();

                if (switchMan.reparentItemsInSwitches == true)
                    itemPart.ReparentInSwitch(this.transform, true);

                // switchActivated is still false here, so CheckNumberOfItems calls Activate with
                // preparingScene, which skips sound, rumble and the cutscene when it is set.
                CheckNumberOfItems(preparingScene);

                switchActivated = true;

                // The item snaps to the placement point with its sphere collider disabled instead
                // of being animated.
                if (preparingScene == true)
                {
                    item.GetComponent<SphereCollider>().enabled = false;
                    item.transform.position = itemPlacement.position;
                    item.transform.rotation = itemPlacement.rotation;
                }
            }
        }
    }

    // If the platform has an item on top, it takes it off and RE-adds it to the item manager.
    public void TakeItemFromSwitch(bool preparingScene = false)
    {
        // The two alternatives differ only in allowInteractionWhileLerping, so this reduces to an
        // activated switch and a player not in a cutscene.
        if ((switchActivated == true && man.playerManager.States.isInCutscene == false && allowInteractionWhileLerping == false)
        || (switchActivated == true && man.playerManager.States.isInCutscene == false && allowInteractionWhileLerping == true))
        {
            bool prevActivatesSystem = false;

            if (itemPlaced != null)
            {
                SwitchItemPart itemPiece = itemPlaced.GetComponent<SwitchItemPart>();
                itemPiece.SetPlacedInSwitch(false);

                // When switchMan.GetState() returns 1, this item and switch are recorded on the
                // manager and the per-switch save below is skipped.
                if (switchMan.GetState() == 1)
                {
                    switchMan.systemActivatorItem = itemPiece.itemNumber - 1;
                    switchMan.systemActivatorSwitch = transform.GetSiblingIndex();

                    prevActivatesSystem = true;
                }

                // The part goes back under itemPartsPlusParent when playingGamePlus is set, and
                // otherwise under itemPartsParent. If the chosen parent is null, it falls back to
                // switchItemsMan's own transform.
                if (switchMan.reparentItemsInSwitches == true)
                {
                    if (man.gameDataManager.playingGamePlus == true)
                    {
                        if (switchItemsMan.itemPartsPlusParent != null)
                            itemPiece.ReparentInSwitch(switchItemsMan.itemPartsPlusParent, false);
                        else
                            itemPiece.ReparentInSwitch(switchItemsMan.transform, false);
                    }
                    else
                    {
                        if (switchItemsMan.itemPartsParent != null)
                            itemPiece.ReparentInSwitch(switchItemsMan.itemPartsParent, false);
                        else
                            itemPiece.ReparentInSwitch(switchItemsMan.transform, false);
                    }
                }

                // The part's collected slot position is reset before the animation starts toward
                // the next free slot.
                itemPiece.ResetCollectedPosition(switchItemsMan.GetItemPositionIndex());

                if (preparingScene == false && takingItemCoroutine == null)
                    takingItemCoroutine = StartCoroutine(TakeItemFromSwitchAnimation());
            }

            // Saves the index of the switch that got deactivated
            if (prevActivatesSystem == false)
            {
                // This switch's manager is found by matching the parent's name in
                // levelSwitchManagers; FindIndex gives -1 when no name matches.
                int switchIndex = System.Array.FindIndex(man.currentSceneSetup.levelSwitchManagers, w => w.name.Equals(transform.parent.name));
                man.gameDataManager.SaveTookItemFromSwitch(switchIndex, transform.GetSiblingIndex());
            }

            prevActivatesSystem = false;

            // switchActivated is true here, so this starts SwitchOff, which reverses every target.
            CheckNumberOfItems();

            if (hasCutsceneOff && cutsceneOff != null)
            {
                // The cutscene plays only when its GameObject is active in the hierarchy and the
                // component is enabled.
                if (cutsceneOff.gameObject.activeInHierarchy == true && cutsceneOff.enabled == true)
                    cutsceneOff.Play();
            }
        }
    }

    // Coroutine that calls a series of subroutines to move the item from the player inventory to the top of the switch platform.
    IEnumerator PlaceItemOnSwitchAnimation(GameObject it, bool checkNumberOfItems = true, bool preparingScene = false)
    {
        placingItem = true;

        SwitchItemPart itemPart = it.GetComponent<SwitchItemPart>();

        // The part leaves the collected list first, so the item counter updates as the move
        // begins.
        switchItemsMan.ItemPartUncollected(itemPart.itemNumber);

        Vector3 endPosition = itemPlacement.position;
        Quaternion endRotation = itemPlacement.rotation;
        Vector3 endScale = Vector3.one;

        Vector3 startPosition = it.transform.position;
        Quaternion startRotation = it.transform.rotation;
        Vector3 startScale = it.transform.localScale;

        float t = 0;

        // t grows by 3 per second, so the move takes about a third of a second. At 60 fps each
        // frame adds about 0.05; after 20 frames t is clamped to 1, the final pose is applied on
        // the next pass, and the loop breaks.
        while (t <= 1f)
        {
            it.transform.position = Vector3.Lerp(startPosition, endPosition, t);
            it.transform.rotation = Quaternion.Lerp(startRotation, endRotation, t);

            it.transform.localScale = Vector3.Lerp(startScale, endScale, t);

            if (t == 1)
                break;

            t += 3f * Time.deltaTime;

            if (t > 1f)
                t = 1f;

            yield return null;
        }

        // CheckNumberOfItems runs only after the move, and since switchActivated is still false it
        // calls Activate, so targets respond once the item is in place.
        if (checkNumberOfItems && !preparingScene)
            CheckNumberOfItems(preparingScene);

        itemPlaced = it;

        placingItem = false;
        placingItemCoroutine = null;

        if (!activatesSystem) // don't save the fact that this item was picked up before it is placed inside the system for good
        {
            // The part is marked as no longer caught; the save flag is true unless doNotSave is
            // set.
            man.gameDataManager.SetItemCaught(itemPart.itemNumber - 1, false, default, man.gameDataManager.doNotSave == false ? true : false);

            // Saves the item placed on this switch
            int switchIndex = System.Array.FindIndex(man.currentSceneSetup.levelSwitchManagers, w => w.name.Equals(transform.parent.name));
            man.gameDataManager.SavePlacedItemOnSwitch(switchIndex, transform.GetSiblingIndex(), itemPart.itemNumber - 1);
        }

        // Cleared so the next placement on this switch decides afresh whether it completes the
        // system.
        activatesSystem = false;
    }

    // Coroutine to move the item off the switch and back to the item counter (if it does collect items).
    IEnumerator TakeItemFromSwitchAnimation()
    {
        placingItem = true;

        // The item aims at the slot after the parts already collected; with 2 collected, it flies
        // to slot index 2.
        Vector3 endPosition = switchItemsMan.GetItemPosition(switchItemsMan.collectedItemPartsGO.Count);

        Vector3 startPosition = itemPlaced.transform.position;
        Vector3 startScale = itemPlaced.transform.localScale;
        Vector3 endScale = new Vector3(0.2f, 0.2f, 0.2f);

        float t = 0;

        while (t <= 1f)
        {
            itemPlaced.transform.position = Vector3.Lerp(startPosition, endPosition, t);
            itemPlaced.transform.localScale = Vector3.Lerp(startScale, endScale, t);

            if (t == 1)
                break;

            t += 3f * Time.deltaTime;

            if (t > 1f)
                t = 1f;

            yield return null;
        }

        // The part is re-added only after it arrives, and then the switch counts as off, which
        // lets input place again.
        switchItemsMan.ItemPartCollected(itemPlaced.GetComponent<SwitchItemPart>().itemNumber, true);
        itemPlaced = null;

        takingItemCoroutine = null;

        switchActivated = false;
        placingItem = false;
    }

    /// <summary>
    /// Toggles the switch: when off it activates, and when on it restarts SwitchOff with no delay.
    /// </summary>
    public void CheckNumberOfItems(bool preparingScene = false)
    {
        if (switchActivated == false)
        {
            Activate(preparingScene);
        }
        else
        {
            // If the platform is on, stop any coroutine that is trying to take it down and execute it (otherwise you
            // would be in the triggerzone and grab another item, but the switch wouldn't turn it off since the first coroutine
            // would still be running.
            if (switchOffCoroutine != null)
            {
                StopCoroutine(switchOffCoroutine);
            }

            // With a tOut of 0, targets reverse right after the WaitForSeconds(0) yield rather
            // than after a timer delay.
            switchOffCoroutine = StartCoroutine(SwitchOff(false, 0, preparingScene));
        }
    }

    void Activate(bool preparingScene = false)
    {
        if (preparingScene == false)
        {
            man.fmodEventsManager.PlayOneShotEvent(man.fmodEventsManager.itemsAndSwitches.switchOn, transform.position);
            man.rumbleManager.DoThisRumble(RumbleManager.RumbleTypes.ItemPlace);
        }

        // Set before the target coroutines start, because translate coroutines read it after their
        // delay to choose the forward destination.
        switchActivated = true;
        switchMan.AddToActivatedSwitches(this.gameObject, preparingScene);

        // Any coroutine already driving a target is stopped first, so a target still returning
        // from an earlier switch-off turns around from wherever it stands.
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
                case SwitchManager.SwitchActionType.TranslateAccumulative:
                    if (itemsCoroutines[i] != null)
                    {
                        StopCoroutine(itemsCoroutines[i]);
                    }

                    itemsCoroutines[i] = StartCoroutine(LaunchTranslateAccumulative(i));

                    break;
                case SwitchManager.SwitchActionType.TranslateToWorldCoordinate:
                    if (itemsCoroutines[i] != null)
                    {
                        StopCoroutine(itemsCoroutines[i]);
                    }

                    itemsCoroutines[i] = StartCoroutine(LaunchTranslateToWorldCoordinate(i));

                    break;
            }
        }

        // The per-switch cutscene plays only when some switches are still inactive after this one
        // was added; with 3 switches and 3 active, for example, it is skipped.
        if (preparingScene == false && hasCutsceneOn == true
            && switchMan.GetNumberOfActivatedSwitches() < switchMan.GetNumberOfSwitches() && cutsceneOn.gameObject.activeInHierarchy == true && cutsceneOn.enabled == true)
        {
            man.cutsceneManager.PlayCutscene(cutsceneOn);
        }

        // The timed switch-off is not kept in switchOffCoroutine; CancelSwitchOff stops it through
        // StopAllCoroutines.
        if (timer)
        {
            StartCoroutine(SwitchOff(false, timeOut));
        }
    }

    public IEnumerator SwitchOff(bool managerOrder, float tOut, bool preparingScene = false)
    {
        // Even with a tOut of 0, the rest runs no earlier than the next frame.
        yield return new WaitForSeconds(tOut);

        // Passing managerOrder as true skips removal from the manager's activated list.
        if (!managerOrder) switchMan.DeleteFromActivatedSwitches(this.gameObject);

        // Each action from Activate is reversed: Activate targets are hidden, Deactivate targets
        // are shown, and all translate kinds move back. Translate kinds pass inverse and wait
        // delayOff; the show and hide coroutines are started without it and wait delayOn.
        // TranslateToWorldCoordinate uses LaunchTranslate, which returns to the original position.
        for (int i = 0; i < targets.Count; i++)
        {
            switch (targets[i].action)
            {
                case SwitchManager.SwitchActionType.Activate:
                    if (itemsCoroutines[i] != null)
                    {
                        StopCoroutine(itemsCoroutines[i]);
                    }

                    itemsCoroutines[i] = StartCoroutine(LaunchDeactivate(i));

                    break;
                case SwitchManager.SwitchActionType.Deactivate:
                    if (itemsCoroutines[i] != null)
                    {
                        StopCoroutine(itemsCoroutines[i]);
                    }

                    itemsCoroutines[i] = StartCoroutine(LaunchActivate(i));

                    break;
                case SwitchManager.SwitchActionType.Translate:
                    if (itemsCoroutines[i] != null)
                    {
                        StopCoroutine(itemsCoroutines[i]);
                    }

                    itemsCoroutines[i] = StartCoroutine(LaunchTranslate(i, true));

                    break;
                case SwitchManager.SwitchActionType.TranslateAccumulative:
                    if (itemsCoroutines[i] != null)
                    {
                        StopCoroutine(itemsCoroutines[i]);
                    }

                    itemsCoroutines[i] = StartCoroutine(LaunchTranslateAccumulative(i, true));
       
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

        // Set after the coroutines start but before any of them resumes from its delay, so they
        // read false and pick the return destination.
        switchActivated = false;
    }

    /// <summary>
    /// Waits for the target's delay (inverse selects delayOff over delayOn), plays the target's
    /// sound at its position if set, shows the target, and clears its slot so
    /// GetTargetCoroutineIsRunning stops reporting it.
    /// </summary>
    IEnumerator LaunchActivate(int i, bool inverse = false)
    {
        float delay = targets[i].delayOn;

        if (inverse)
            delay = targets[i].delayOff;

        yield return new WaitForSeconds(delay);

        if (targets[i].playSound == true)
        {
            man.fmodEventsManager.PlayOneShotEvent(targets[i].audioEvent, targets[i].GO.transform.position);
        }

        if (targets[i].GO != null)
        {
            targets[i].GO.SetActive(true);
        }

        itemsCoroutines[i] = null;
    }

    /// <summary>
    /// Same steps as LaunchActivate, except that it hides the target.
    /// </summary>
    IEnumerator LaunchDeactivate(int i, bool inverse = false)
    {
        float delay = targets[i].delayOn;

        if (inverse)
            delay = targets[i].delayOff;

        yield return new WaitForSeconds(delay);

        if (targets[i].playSound == true)
        {
            man.fmodEventsManager.PlayOneShotEvent(targets[i].audioEvent, targets[i].GO.transform.position);
        }

        if (targets[i].GO != null)
        {
            targets[i].GO.SetActive(false);
        }

        itemsCoroutines[i] = null;
    }

    /// <summary>
    /// Moves a target between its Start position and that position plus offset, choosing by
    /// switchActivated after the delay; the start is wherever the target stands at that moment.
    /// </summary>
    IEnumerator LaunchTranslate(int i, bool inverse = false)
    {
        float delay = targets[i].delayOn;

        if (inverse)
            delay = targets[i].delayOff;

        yield return new WaitForSeconds(delay);

        if (targets[i].playSound == true)
        {
            man.fmodEventsManager.PlayOneShotEvent(targets[i].audioEvent, targets[i].GO.transform.position);
        }

        man.rumbleManager.DoThisRumble(targets[i].rumbleType);

        float t = 0;
        bool lastLoop = false;

        Vector3 startingPosition = targets[i].GO.transform.position;

        Vector3 finalPosition;

        if (switchActivated)
            finalPosition = targetsInfo[i].originalPosition + targets[i].offset;
        else
            finalPosition = targetsInfo[i].originalPosition;

        // Example: speed 0.5 with 0.02 s frames adds 0.01 per frame, about 2 seconds in all. When
        // t passes 1 it is clamped, and lastLoop makes one more pass that applies the curve at
        // exactly 1, so the target ends on the destination. A speed of 0 leaves t at 0 and the
        // loop keeps running.
        while (t < 1f || lastLoop)
        {
            targets[i].GO.transform.position = Vector3.Lerp(startingPosition, finalPosition, translationCurve.Evaluate(t));
            t += Time.deltaTime * targets[i].speed;

            if (lastLoop)
            {
                lastLoop = false;
                break;
            }

            if (t > 1f)
            {
                t = 1f;
                lastLoop = true;
            }

            yield return null;
        }

        itemsCoroutines[i] = null;
    }

    IEnumerator LaunchTranslateAccumulative(int i, bool inverse = false)
    {
        float delay = targets[i].delayOn;

        if (inverse)
            delay = targets[i].delayOff;

        yield return new WaitForSeconds(delay);

        if (targets[i].playSound == true)
        {
            man.fmodEventsManager.PlayOneShotEvent(targets[i].audioEvent, targets[i].GO.transform.position);
        }

        man.rumbleManager.DoThisRumble(targets[i].rumbleType);

        float t = 0;
        bool lastLoop = false;

        Vector3 startingPosition = targets[i].GO.transform.position;
        Vector3 finalPosition;

        // The move is relative to the current position: at y 0 with offset (0, 2, 0) the target
        // goes to y 2 and back to 0, but a switch-off at y 1 mid-move ends at y -1.
        if (switchActivated)
            finalPosition = startingPosition + targets[i].offset;
        else
            finalPosition = startingPosition - targets[i].offset;

        while (t < 1f || lastLoop)
        {
            targets[i].GO.transform.position = Vector3.Lerp(startingPosition, finalPosition, translationCurve.Evaluate(t));
            t += Time.deltaTime * targets[i].speed;

            if (lastLoop)
            {
                lastLoop = false;
                break;
            }

            if (t > 1f)
            {
                t = 1f;
                lastLoop = true;
            }

            yield return null;
        }

        itemsCoroutines[i] = null;
    }

    IEnumerator LaunchTranslateToWorldCoordinate(int i, bool inverse = false)
    {
        float delay = targets[i].delayOn;

        if (inverse)
            delay = targets[i].delayOff;

        yield return new WaitForSeconds(delay);

        if (targets[i].playSound == true)
        {
            man.fmodEventsManager.PlayOneShotEvent(targets[i].audioEvent, targets[i].GO.transform.position);
        }

        man.rumbleManager.DoThisRumble(targets[i].rumbleType);

        float t = 0;
        bool lastLoop = false;

        Vector3 startingPosition = targets[i].GO.transform.position;
        Vector3 finalPosition;

        // One axis is replaced with worldCoordinate and the other two are kept: at (3, 4, 5) with
        // xAxis and 10, the goal is (10, 4, 5). With no axis set, the goal is the world origin.
        if (switchActivated)
        {
            switch (targets[i].axis)
            {
                case EtherbornUtils.Axis.xAxis:
                    finalPosition = new Vector3(targets[i].worldCoordinate, targets[i].GO.transform.position.y, targets[i].GO.transform.position.z);
                    break;
                case EtherbornUtils.Axis.yAxis:
                    finalPosition = new Vector3(targets[i].GO.transform.position.x, targets[i].worldCoordinate, targets[i].GO.transform.position.z);
                    break;
                case EtherbornUtils.Axis.zAxis:
                    finalPosition = new Vector3(targets[i].GO.transform.position.x, targets[i].GO.transform.position.y, targets[i].worldCoordinate);
                    break;
                default:
                    finalPosition = Vector3.zero;
                    Debug.Log("Error: no coordinate axis assigned.");
                    break;
            }
        }
        else
        {
            // The target goes back to the position recorded in Start.
            finalPosition = targetsInfo[i].originalPosition;
        }

        while (t < 1f || lastLoop)
        {
            targets[i].GO.transform.position = Vector3.Lerp(startingPosition, finalPosition, translationCurve.Evaluate(t));
            t += Time.deltaTime * targets[i].speed;

            if (lastLoop)
            {
                lastLoop = false;
                break;
            }

            if (t > 1f)
            {
                t = 1f;
                lastLoop = true;
            }

            yield return null;
        }

        itemsCoroutines[i] = null;
    }

    void CounterUp()
    {
        // Example: chargeSpeed 2 with 0.02 s steps adds 0.04 per step, so from 0.98 the counter
        // reaches 1.02; with chargeDuration 1, the next step clamps it to 1.
        if (counter >= chargeDuration)
        {
            counter = chargeDuration;
        }
        else { counter += chargeSpeed * Time.deltaTime; }
    }

    // This method checks if any of the targeted game objects in this switch platform is currently translating.
    // If any of the objects is translating, it doesn't allow the player to deactivate the switch.
    // This is to prevent the side effect where the player steps off the switch before the translation starts.
    bool GetTargetCoroutineIsRunning()
    {
        // True while any target slot is non-null; this relies on each Launch coroutine clearing
        // its own slot when it ends.
        bool isRunning = false;

        for (int i = 0; i < itemsCoroutines.Length; i++)
        {
            if (itemsCoroutines[i] != null)
            {
                isRunning = true;
            }
        }

        return isRunning;
    }

    /// <summary>
    /// Sets only the flag: no targets move, no sound plays, and switchMan is not told.
    /// </summary>
    public void SetSwitchActivated(bool newState)
    {
        switchActivated = newState;
    }

    // Method that resets the switch timer.
    // This is used when a switch off command comes from an external source (like other switches in the scene)
    public void CancelSwitchOff()
    {
        // Stops every coroutine on this switch, including place and take animations and target
        // moves, not only the timer. Their handle fields are cleared afterwards.
        if (timer == true)
        {
            StopAllCoroutines();
            placingItem = false;
            placingItemCoroutine = null;
            takingItemCoroutine = null;
            switchOffCoroutine = null;
            // Every target slot is cleared, so GetTargetCoroutineIsRunning reports false and the
            // input checks in LateUpdate stop waiting on targets; the targets stay wherever the
            // stopped moves left them.
            for (int i = 0; i < itemsCoroutines.Length; i++)
                itemsCoroutines[i] = null;
        }
    }
}
