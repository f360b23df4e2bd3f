/*
 * Picks and plays FMOD sound events for the player's footsteps, landings, jumps, deaths, respawn,
 * portal entry and fall into the void. PlayStep chooses an event path from the current floor type
 * and the sprint state, lets a floor modifier replace it, and plays it only while PlayerManager
 * reports the player grounded. Landing sounds use a two-flag handshake: one caller says a landing
 * or a plain step is due, another says the floor was touched, and whichever arrives second
 * triggers the sound. When only one flag is set, a short coroutine waits for its partner. The
 * fall-to-void sound is a long-lived event instance whose parameters are updated on each call, not
 * a one-shot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerSoundsManager : MonoBehaviour
{    
    //==============================================================================================
    // PRIVATE MEMBERS:

    private string defaultWalkStep = string.Empty;
    /// <summary>
    /// Together with the walk-step path above, these hold the event paths picked in Start from
    /// defaultSceneFootstepSound. PlayStep falls back to them only for a floor type its switch does
    /// not name, and until Start runs they are empty strings.
    /// </summary>
    private string defaultRunStep = string.Empty;
    private string defaultLandingStep = string.Empty;

    //PUBLIC MEMBERS:
    public FloorSound.FloorType defaultSceneFootstepSound;
    /// <summary>
    /// The floor the player stands on as far as sound goes; Start seeds it from
    /// defaultSceneFootstepSound and SetCurrentFloor replaces it.
    /// </summary>
    private FloorSound.FloorType currentFloorType;

    /// <summary>
    /// Second layer for PlayStep: any listed value other than None replaces the event chosen from
    /// currentFloorType, so a modifier wins over the floor.
    /// </summary>
    private FloorSoundModifier.FloorModifierType currentFloorModifierType;

    /// <summary>
    /// The kind of extra movement sound that PlayStep adds after each step while
    /// shouldPlayDiscreteMovementSound is true; SetDiscreteMovementSound sets both together.
    /// </summary>
    private MovementSound.MovementSoundType currentDiscreteMovementSoundType;

    private bool shouldPlayDiscreteMovementSound;
    private bool continousMovementSoundIsPlaying;

    /// <summary>
    /// Handshake flags: shouldPlayHasJustFallenStep and shouldPlayLanding each say which sound is
    /// due, and playerHasMadeContactOnFloor says the floor was reached. A sound plays only when a
    /// due flag and the contact flag are true at the same time.
    /// </summary>
    private bool shouldPlayHasJustFallenStep;
    private bool shouldPlayLanding;
    private bool playerHasMadeContactOnFloor;

    /// <summary>
    /// Tracks whether start() has been called on the fall instance, so PlayFallToVoid starts it
    /// once per fall instead of on every update.
    /// </summary>
    private bool fallToVoidIsPlaying;
    private FMOD.Studio.EventInstance fallToVoidEventInstance;

    /// <summary>
    /// While true, PlayStep returns at once, which also silences landings, the step in PlayJump and
    /// the steps the handshake coroutines trigger.
    /// </summary>
    private bool ignorePlaySteps;

    /// <summary>
    /// Filled by reference in PlayEnterPortal with the instance the event manager hands back.
    /// </summary>
    private FMOD.Studio.EventInstance enterPortalEventInstance;

    /// <summary>
    /// Handles of the pending handshake coroutines, kept so that a new check can stop the previous
    /// wait before starting another.
    /// </summary>
    private Coroutine checkLandingCoroutine;

    private Coroutine checkHasJustFallenCoroutine;

    /// <summary>
    /// Source of the States flags (isSprinting, isGrounded, isFallingToDeath, isInDanger) that
    /// decide which sound plays; fetched from the same GameObject in Start.
    /// </summary>
    private PlayerManager playerMan;


    private void Start()
    {
        playerMan = GetComponent<PlayerManager>();

        // The scene's default floor holds until something calls SetCurrentFloor.
        currentFloorType = defaultSceneFootstepSound;

        // Ground shares its branch with the default label, so any floor type not listed here falls
        // back to the ground events.
        switch (defaultSceneFootstepSound)
        {
            case FloorSound.FloorType.Ground:
            default:
                defaultWalkStep = man.fmodEventsManager.player.stepWalkGround;
                defaultRunStep = man.fmodEventsManager.player.stepRunGround;
                defaultLandingStep = man.fmodEventsManager.player.landingGround;
                break;
            case FloorSound.FloorType.Water:
                defaultWalkStep = man.fmodEventsManager.player.stepWalkWater;
                defaultRunStep = man.fmodEventsManager.player.stepRunWater;
                defaultLandingStep = man.fmodEventsManager.player.landingWater;
                break;
            case FloorSound.FloorType.Stone:
                defaultWalkStep = man.fmodEventsManager.player.stepWalkStone;
                defaultRunStep = man.fmodEventsManager.player.stepRunStone;
                defaultLandingStep = man.fmodEventsManager.player.landingStone;
                break;
            case FloorSound.FloorType.Wood:
                defaultWalkStep = man.fmodEventsManager.player.stepWalkWood;
                defaultRunStep = man.fmodEventsManager.player.stepRunWood;
                defaultLandingStep = man.fmodEventsManager.player.landingWood;
                break;
            case FloorSound.FloorType.Dirt:
                defaultWalkStep = man.fmodEventsManager.player.stepWalkDirt;
                defaultRunStep = man.fmodEventsManager.player.stepRunDirt;
                defaultLandingStep = man.fmodEventsManager.player.landingDirt;
                break;
            case FloorSound.FloorType.TilesBig:
                defaultWalkStep = man.fmodEventsManager.player.stepWalkTilesBig;
                defaultRunStep = man.fmodEventsManager.player.stepRunTilesBig;
                defaultLandingStep = man.fmodEventsManager.player.landingTilesBig;
                break;
            case FloorSound.FloorType.TilesSmall:
                defaultWalkStep = man.fmodEventsManager.player.stepWalkTilesSmall;
                defaultRunStep = man.fmodEventsManager.player.stepRunTilesSmall;
                defaultLandingStep = man.fmodEventsManager.player.landingTilesSmall;
                break;
            case FloorSound.FloorType.Glass:
                defaultWalkStep = man.fmodEventsManager.player.stepWalkGlass;
                defaultRunStep = man.fmodEventsManager.player.stepRunGlass;
                defaultLandingStep = man.fmodEventsManager.player.landingGlass;
                break;
            case FloorSound.FloorType.Mud:
                defaultWalkStep = man.fmodEventsManager.player.stepWalkMud;
                defaultRunStep = man.fmodEventsManager.player.stepRunMud;
                defaultLandingStep = man.fmodEventsManager.player.landingMud;
                break;
            case FloorSound.FloorType.Grass:
                defaultWalkStep = man.fmodEventsManager.player.stepWalkGrass;
                defaultRunStep = man.fmodEventsManager.player.stepRunGrass;
                defaultLandingStep = man.fmodEventsManager.player.landingGrass;
                break;
            case FloorSound.FloorType.PolishedStone:
                defaultWalkStep = man.fmodEventsManager.player.stepWalkPolishedStone;
                defaultRunStep = man.fmodEventsManager.player.stepRunPolishedStone;
                defaultLandingStep = man.fmodEventsManager.player.landingPolishedStone;
                break;
            case FloorSound.FloorType.Switch:
                defaultWalkStep = man.fmodEventsManager.player.stepWalkSwitch;
                defaultRunStep = man.fmodEventsManager.player.stepRunSwitch;
                defaultLandingStep = man.fmodEventsManager.player.landingSwitch;
                break;
            case FloorSound.FloorType.Cube:
                defaultWalkStep = man.fmodEventsManager.player.stepWalkCube;
                defaultRunStep = man.fmodEventsManager.player.stepRunCube;
                defaultLandingStep = man.fmodEventsManager.player.landingCube;
                break;
            case FloorSound.FloorType.Metal:
                defaultWalkStep = man.fmodEventsManager.player.stepWalkMetal;
                defaultRunStep = man.fmodEventsManager.player.stepRunMetal;
                defaultLandingStep = man.fmodEventsManager.player.landingMetal;
                break;
        }

        // The fall-to-void instance is created up front so the first PlayFallToVoid call finds it
        // valid and can start it straight away.
        man.fmodEventsManager.InitializeFallToVoidInstance(ref fallToVoidEventInstance, true);
    }

    public FloorSound.FloorType GetCurrentFloorType()
    {
        return currentFloorType;
    }

    /// <summary>
    /// The new type takes effect on the next PlayStep; nothing is replayed at once.
    /// </summary>
    public void SetCurrentFloor(FloorSound.FloorType floor)
    {
        currentFloorType = floor;
    }

    /// <summary>
    /// Setting None makes PlayStep use the floor type alone again.
    /// </summary>
    public void SetCurrentFloorModifier(FloorSoundModifier.FloorModifierType floorModifier)
    {
        currentFloorModifierType = floorModifier;
    }

    /// <summary>
    /// Landing takes precedence over sprinting: with landing true, the landing event is used even
    /// while isSprinting is set, and only a non-landing step while sprinting gets the run event.
    /// </summary>
    public void PlayStep(bool landing = false)
    {
        if (ignorePlaySteps) return;

        string eventPath = null;

        // Each listed floor maps the three cases to its own run, landing and walk events.
        switch (GetCurrentFloorType())
        {
            case FloorSound.FloorType.Ground:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunGround;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingGround;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkGround;
                }
                break;
            case FloorSound.FloorType.Water:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunWater;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingWater;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkWater;
                }
                break;
            case FloorSound.FloorType.Stone:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunStone;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingStone;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkStone;
                }
                break;
            case FloorSound.FloorType.Wood:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunWood;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingWood;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkWood;
                }
                break;
            case FloorSound.FloorType.Dirt:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunDirt;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingDirt;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkDirt;
                }
                break;
            case FloorSound.FloorType.TilesBig:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunTilesBig;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingTilesBig;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkTilesBig;
                }
                break;
            case FloorSound.FloorType.TilesSmall:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunTilesSmall;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingTilesSmall;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkTilesSmall;
                }
                break;
            case FloorSound.FloorType.Glass:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunGlass;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingGlass;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkGlass;
                }
                break;
            case FloorSound.FloorType.Mud:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunMud;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingMud;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkMud;
                }
                break;
            case FloorSound.FloorType.Grass:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunGrass;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingGrass;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkGrass;
                }
                break;
            case FloorSound.FloorType.PolishedStone:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunPolishedStone;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingPolishedStone;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkPolishedStone;
                }
                break;
            case FloorSound.FloorType.Switch:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunSwitch;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingSwitch;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkSwitch;
                }
                break;
            case FloorSound.FloorType.Cube:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunCube;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingCube;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkCube;
                }
                break;
            case FloorSound.FloorType.Metal:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunMetal;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingMetal;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkMetal;
                }
                break;
            // Reached only for floor types not named above; it uses the paths cached in Start,
            // which are empty strings if Start has not run yet.
            default:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = defaultRunStep;
                }
                else if (landing)
                {
                    eventPath = defaultLandingStep;
                }
                else
                {
                    eventPath = defaultWalkStep;
                }
                break;
        }

        // The modifier overrides the floor choice with the same three-way rule, while None and
        // unlisted values keep the path from the floor switch. For example, floor Wood with
        // modifier Water, sprinting and not landing, ends as stepRunWater.
        switch (currentFloorModifierType)
        {
            case FloorSoundModifier.FloorModifierType.None:
                break;
            case FloorSoundModifier.FloorModifierType.Ground:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunGround;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingGround;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkGround;
                }
                break;
            case FloorSoundModifier.FloorModifierType.Water:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunWater;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingWater;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkWater;
                }
                break;
            case FloorSoundModifier.FloorModifierType.Stone:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunStone;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingStone;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkStone;
                }
                break;
            case FloorSoundModifier.FloorModifierType.Wood:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunWood;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingWood;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkWood;
                }
                break;
            case FloorSoundModifier.FloorModifierType.Dirt:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunDirt;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingDirt;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkDirt;
                }
                break;
            case FloorSoundModifier.FloorModifierType.TilesBig:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunTilesBig;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingTilesBig;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkTilesBig;
                }
                break;
            case FloorSoundModifier.FloorModifierType.TilesSmall:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunTilesSmall;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingTilesSmall;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkTilesSmall;
                }
                break;
            case FloorSoundModifier.FloorModifierType.Glass:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunGlass;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingGlass;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkGlass;
                }
                break;
            case FloorSoundModifier.FloorModifierType.Mud:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunMud;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingMud;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkMud;
                }
                break;
            case FloorSoundModifier.FloorModifierType.Grass:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunGrass;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingGrass;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkGrass;
                }
                break;
            case FloorSoundModifier.FloorModifierType.PolishedStone:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunPolishedStone;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingPolishedStone;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkPolishedStone;
                }
                break;
            case FloorSoundModifier.FloorModifierType.Switch:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunSwitch;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingSwitch;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkSwitch;
                }
                break;
            case FloorSoundModifier.FloorModifierType.Cube:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunCube;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingCube;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkCube;
                }
                break;
            case FloorSoundModifier.FloorModifierType.Metal:
                if (playerMan.States.isSprinting && !landing)
                {
                    eventPath = man.fmodEventsManager.player.stepRunMetal;
                }
                else if (landing)
                {
                    eventPath = man.fmodEventsManager.player.landingMetal;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkMetal;
                }
                break;
            default:
                break;
        }

        // The step or landing is heard only while grounded, so a step requested in the air is
        // dropped.
        if (playerMan.States.isGrounded)
        {
            // A one-shot at the player's current position; no instance is kept.
            man.fmodEventsManager.PlayOneShotEvent(eventPath, this.transform.position);
        }

        // Not gated by isGrounded: the discrete sound follows every PlayStep that got past
        // ignorePlaySteps while the flag is set.
        if (shouldPlayDiscreteMovementSound)
        {
            PlayDiscreteMovementSound(currentDiscreteMovementSoundType);
        }
    }


    /// <summary>
    /// Same event choice as PlayStep, but with the landing variant of the current floor or
    /// modifier.
    /// </summary>
    public void PlayLanding()
    {
        PlayStep(true);
    }

    /// <summary>
    /// The jump event always plays; the step after it is subject to ignorePlaySteps and isGrounded
    /// like any other step.
    /// </summary>
    public void PlayJump()
    {
        man.fmodEventsManager.PlayOneShotEvent(man.fmodEventsManager.player.jump, this.transform.position);
        PlayStep();
    }

    /// <summary>
    /// Plays the poison death event; PlayDead reuses it for deaths that are not falls.
    /// </summary>
    public void PlayHurt()
    {
        man.fmodEventsManager.PlayOneShotEvent(man.fmodEventsManager.player.deathPoison, this.transform.position);
    }

    /// <summary>
    /// A fall death plays the void event and adds the hurt event only if isInDanger is also set;
    /// any other death plays just the hurt event.
    /// </summary>
    public void PlayDead()
    {
        if (playerMan.States.isFallingToDeath)
        {
            man.fmodEventsManager.PlayOneShotEvent(man.fmodEventsManager.player.deathVoid, this.transform.position);

            if (playerMan.States.isInDanger)
            {
                PlayHurt();
            }
        }
        else
        {
            PlayHurt();
        }
    }

    public void PlayRespawn()
    {
        man.fmodEventsManager.PlayOneShotEvent(man.fmodEventsManager.player.respawn, this.transform.position);
    }

    /// <summary>
    /// The returned instance is kept in enterPortalEventInstance; the last argument is passed to
    /// the event manager unchanged.
    /// </summary>
    public void PlayEnterPortal()
    {
        man.fmodEventsManager.PlayOneShotEventAndReturnInstance(man.fmodEventsManager.general.enterPortal, this.transform.position, ref enterPortalEventInstance, true);
    }

    /// <summary>
    /// fallValue drives the FallDistance parameter while falling, a negative value stops and
    /// removes the instance, and endFall marks the end through the Falls parameter. Example:
    /// PlayFallToVoid(3f) starts the event if needed and sets FallDistance to 3, PlayFallToVoid(3f,
    /// true) sets Falls to 1, and PlayFallToVoid(-1f) stops it.
    /// </summary>
    public void PlayFallToVoid(float fallValue, bool endFall = false)
    {
        if (fallValue >= 0)
        {
            // Validity is read once here. When the instance has to be recreated below, this call
            // does nothing else, and the new instance is first started and updated on the next
            // call.
            var instanceIsValid = fallToVoidEventInstance.isValid();
            if (!instanceIsValid)
            {
                man.fmodEventsManager.InitializeFallToVoidInstance(ref fallToVoidEventInstance, true);
            }


            if (instanceIsValid)
            {
                if (!fallToVoidIsPlaying)
                {
                    fallToVoidEventInstance.start();
                    fallToVoidIsPlaying = true;
                }

                // Clearing the flag means the next non-negative call runs start() again on the
                // same instance.
                if (endFall)
                {
                    fallToVoidEventInstance.setParameterValue("Falls", 1);
                    fallToVoidIsPlaying = false;
                }
                else
                {
                    fallToVoidEventInstance.setParameterValue("FallDistance", fallValue);
                }
            }
        }
        else
        {
            // Resetting the flag afterwards means a later fall calls start() again.
            man.fmodEventsManager.StopAndRemoveSFXInstance(fallToVoidEventInstance);
            fallToVoidIsPlaying = false;
        }
    }

    /// <summary>
    /// True between the start() in PlayFallToVoid and the next endFall or negative call.
    /// </summary>
    public bool GetFallToVoidIsPlaying()
    {
        return fallToVoidIsPlaying;
    }

    /// <summary>
    /// Only stores the choice; PlayStep plays the sound once per step while play is true.
    /// </summary>
    public void SetDiscreteMovementSound(MovementSound.MovementSoundType movementType, bool play)
    {
        shouldPlayDiscreteMovementSound = play;
        currentDiscreteMovementSoundType = movementType;
    }

    /// <summary>
    /// Only Water produces an event, picking the run or walk variant from isSprinting; None and any
    /// other type leave eventPath null and nothing plays. A direct call is not gated by
    /// ignorePlaySteps or isGrounded.
    /// </summary>
    public void PlayDiscreteMovementSound(MovementSound.MovementSoundType movementType)
    {
        string eventPath = null;

        switch (movementType)
        {
            case MovementSound.MovementSoundType.None:
                break;
            case MovementSound.MovementSoundType.Water:
                if (playerMan.States.isSprinting)
                {
                    eventPath = man.fmodEventsManager.player.stepRunWaterInside;
                }
                else
                {
                    eventPath = man.fmodEventsManager.player.stepWalkWaterInside;
                }
                
                break;
            default:
                break;
        }

        if(eventPath != null)
        {
            man.fmodEventsManager.PlayOneShotEvent(eventPath, this.transform.position);
        }
    }

    /// <summary>
    /// Setting true tries to complete the landing handshake at once. Setting false runs no check; a
    /// waiting coroutine ends by itself once both flags are false.
    /// </summary>
    public void SetShouldPlayLanding(bool b)
    {
        shouldPlayLanding = b;

        if (shouldPlayLanding)
        {
            CheckLandingVariables();
        }
    }

    public bool GetShouldPlayLanding()
    {
        return shouldPlayLanding;
    }

    /// <summary>
    /// Same pattern as SetShouldPlayLanding, for the plain non-landing step.
    /// </summary>
    public void SetShouldPlayHasJustFallenStep(bool b)
    {
        shouldPlayHasJustFallenStep = b;

        if (shouldPlayHasJustFallenStep)
        {
            CheckHasJustFallenVariables();
        }
    }

    public bool GetShouldPlayHasJustFallenStep()
    {
        return shouldPlayHasJustFallenStep;
    }

    /// <summary>
    /// Contact completes whichever handshake is pending, and the landing check runs first. If it
    /// plays the landing it clears contact and shouldPlayHasJustFallenStep, so the second check
    /// finds both flags false and one contact never yields both sounds.
    /// </summary>
    public void SetPlayerHasMadeContactOnFloor(bool b)
    {
        playerHasMadeContactOnFloor = b;

        if(playerHasMadeContactOnFloor)
        {
            CheckLandingVariables();
            CheckHasJustFallenVariables();
        }
    }

    public bool GetPlayerHasMadeContactOnFloor()
    {
        return playerHasMadeContactOnFloor;
    }

    /// <summary>
    /// Both flags true: consume them, cancel any waiting coroutine and play the landing, clearing
    /// shouldPlayHasJustFallenStep so the plain step does not play as well. Exactly one true:
    /// restart the wait so the partner flag gets a fresh window. Both false: nothing happens.
    /// </summary>
    public void CheckLandingVariables()
    {
        if(shouldPlayLanding && playerHasMadeContactOnFloor)
        {
            shouldPlayLanding = false;
            playerHasMadeContactOnFloor = false;

            if (checkLandingCoroutine != null)
            {
                StopCoroutine(checkLandingCoroutine);
                checkLandingCoroutine = null;
            }

            PlayLanding();
            shouldPlayHasJustFallenStep = false;
        }
        else if(shouldPlayLanding || playerHasMadeContactOnFloor)
        {
            if (checkLandingCoroutine != null)
            {
                StopCoroutine(checkLandingCoroutine);
                checkLandingCoroutine = null;
            }
            // Any earlier wait is stopped first, so at most one landing coroutine runs at a time.
            checkLandingCoroutine = StartCoroutine(CheckForLandingSound());
        }
    }

    /// <summary>
    /// Mirror of CheckLandingVariables for the plain step: on a match it calls PlayStep() and
    /// clears shouldPlayLanding so the landing does not also play.
    /// </summary>
    public void CheckHasJustFallenVariables()
    {
        if (shouldPlayHasJustFallenStep && playerHasMadeContactOnFloor)
        {
            shouldPlayHasJustFallenStep = false;
            playerHasMadeContactOnFloor = false;

            if (checkHasJustFallenCoroutine != null)
            {
                StopCoroutine(checkHasJustFallenCoroutine);
                checkHasJustFallenCoroutine = null;
            }

            PlayStep();
            shouldPlayLanding = false;
        }
        else if (shouldPlayHasJustFallenStep || playerHasMadeContactOnFloor)
        {
            if (checkHasJustFallenCoroutine != null)
            {
                StopCoroutine(checkHasJustFallenCoroutine);
                checkHasJustFallenCoroutine = null;
            }
            // The earlier wait is stopped first, so at most one such coroutine runs.
            checkHasJustFallenCoroutine = StartCoroutine(CheckForHasJustFallenSound());
        }
    }

    //WE HAVE TO USE THIS COROUTINE BECAUSE OF THE ERROR ON THE FRAME WHEN THE VELOCIY IS LOW INSIDE THE PLAYERMANAGER
    IEnumerator CheckForLandingSound()
    {
        // Polls once per frame for up to 0.3 seconds, roughly 18 or 19 frames at 60 fps, for the
        // second flag. It ends early by playing the landing or when both flags have been cleared
        // elsewhere. On timeout the single flag stays set, so a later setter call can still
        // complete the pair.
        float t = 3.0f / 10.0f;
        while (t >= 0)
        {
            if (shouldPlayLanding && playerHasMadeContactOnFloor)
            {
                // Unlike CheckLandingVariables, this path leaves shouldPlayHasJustFallenStep
                // unchanged.
                shouldPlayLanding = false;
                playerHasMadeContactOnFloor = false;
                PlayLanding();
                break;
            }
            else if (!shouldPlayLanding && !playerHasMadeContactOnFloor)
            {
                break;
            }

            // deltaTime is subtracted after the check, so the first check runs in the same frame
            // the coroutine starts, before the first yield.
            t -= Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator CheckForHasJustFallenSound()
    {
        // Same 0.3-second polling as CheckForLandingSound, but for the plain step.
        float t = 3.0f / 10.0f;
        while (t >= 0)
        {
            if (shouldPlayHasJustFallenStep && playerHasMadeContactOnFloor)
            {
                // Unlike CheckHasJustFallenVariables, this path leaves shouldPlayLanding
                // unchanged.
                shouldPlayHasJustFallenStep = false;
                playerHasMadeContactOnFloor = false;
                PlayStep();
                break;
            }
            else if (!shouldPlayHasJustFallenStep && !playerHasMadeContactOnFloor)
            {
                break;
            }

            t -= Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Affects PlayStep and everything built on it, but not the jump, hurt, death, respawn, portal
    /// or fall sounds.
    /// </summary>
    public void SetIgnorePlaySteps(bool s)
    {
        ignorePlaySteps = s;
    }
}
