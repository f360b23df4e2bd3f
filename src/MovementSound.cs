/*
 * Plays the player's movement sound inside this trigger volume. Each physics step while the player
 * stays, OnTriggerStay decides whether sound should play, by default only while walking, running
 * or sprinting, then either passes water to the player's sound manager or starts and stops a
 * looping bush event held by this component. The soundIsPlaying flag and the event instance are
 * the state shared by the play and stop helpers, and OnTriggerExit switches everything off.
 */
using UnityEngine;
using FMOD.Studio;
using FMODUnity;


public class MovementSound : MonoBehaviour
{
    public enum MovementSoundType
    {
        None,
        Water,
        Bush,
        BushSmall
    };

    public MovementSoundType movementSound; 
    bool soundIsPlaying;
    EventInstance movementEventInstance;

    /// <summary>
    /// When false, standing still inside the volume also plays the sound.
    /// </summary>
    public bool onlyWhenPlayerIsMoving = true; 

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            bool playCondition = false; 
            if (onlyWhenPlayerIsMoving)
            {
                if (man.playerManager.States.isWalking || man.playerManager.States.isRunning || man.playerManager.States.isSprinting)
                {
                    playCondition = true; 
                }
                else
                {
                    playCondition = false; 
                }
            }
            else
            {
                playCondition = true; 
            }

            string movementPath = null; 
            switch (movementSound)
            {
                case MovementSoundType.None:
                    break;
                case MovementSoundType.Water:
                    // Water goes to the player's own sound manager, which receives the type and
                    // the flag on every stay step.
                    man.playerManager.SoundsManager.SetDiscreteMovementSound(movementSound, playCondition);
                    break;
                case MovementSoundType.Bush:
                    movementPath = man.fmodEventsManager.player.insideBushBig;
                    SetContinuousMovementSound(movementPath, playCondition);
                    break;
                case MovementSoundType.BushSmall:
                    movementPath = man.fmodEventsManager.player.insideBushSmall;
                    SetContinuousMovementSound(movementPath, playCondition);
                    break;
                default:
                    break;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            switch (movementSound)
            {
                case MovementSoundType.None:
                    break;
                case MovementSoundType.Water:
                    man.playerManager.SoundsManager.SetDiscreteMovementSound(MovementSoundType.None, false);
                    break;
                case MovementSoundType.Bush:
                case MovementSoundType.BushSmall:
                    SetContinuousMovementSound(null, false);
                    break;
                default:
                    break;
            }
        }
    }

    void SetContinuousMovementSound(string movementPath, bool play)
    {
        // Called every stay step, so the flag keeps a second start from running while playing, and
        // a stop happens on each step the condition is false.
        if (!soundIsPlaying && play)
        { 
            PlayContinousMovementSound(movementPath);
        }
        else if (!play)
        {
            StopContinousMovementSound();
        }
    }

    void PlayContinousMovementSound(string movementPath)
    {
        if (!soundIsPlaying)
        {
            soundIsPlaying = true;
            // A null path marks the sound as playing without starting any event.
            if (movementPath != null)
            {
                // Creates the instance only if none is valid yet.
                if (!movementEventInstance.isValid())
                {
                    man.fmodEventsManager.InitializeMovementInstance(movementPath, ref movementEventInstance, true);
                }
                if (movementEventInstance.isValid())
                {
                    PLAYBACK_STATE state;
                    movementEventInstance.getPlaybackState(out state);

                    // Skips start while the event is already playing or starting, and places it at
                    // this volume's position, not the player's.
                    if (!state.Equals(PLAYBACK_STATE.PLAYING) && !state.Equals(PLAYBACK_STATE.STARTING))
                    { 
                        movementEventInstance.start();
                        movementEventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(transform.position));
                    }
                }
            }
        }
    }

    void StopContinousMovementSound()
    {
        soundIsPlaying = false; 
        // Hands the instance to the events manager to stop and remove.
        if (!movementEventInstance.Equals(null))
        {
            man.fmodEventsManager.StopAndRemoveSFXInstance(movementEventInstance, false);
        }
    }
}
