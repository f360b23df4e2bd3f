/*
 * Puts the player into simulated walking and/or cutscene mode when the player enters this trigger,
 * and keeps sending a movement direction every frame until StopAction is called or the component
 * is disabled. TriggerAction and StopAction switch cutscene mode and the player's simulated-move
 * flag on and off together, and actionTriggered records which of the two states the component is
 * in.
 */
using UnityEngine;
using System;

public class EnterCutsceneModeWalking : MonoBehaviour
{
    /// <summary>
    /// Movement is sent every frame only while an action is active and player movement is enabled;
    /// a trigger set for cutscene mode alone sends nothing.
    /// </summary>
    void Update()
    {
        if (actionTriggered && triggerPlayerMovement)
        {
            KeepMoving();
        }
    }

    /// <summary>
    /// Disabling in the middle of an action turns off cutscene mode and simulated movement along
    /// with it.
    /// </summary>
    private void OnDisable()
    {
        if (actionTriggered)
        {
            StopAction();
        }
    }

    [Header("Player Movement")]
    public bool triggerPlayerMovement;
    public EtherbornUtils.Direction movementDirection;
    public bool setActivatePlayerToFalse;

    [Header("Cutscene Mode")]
    public bool triggerCutsceneMode;

    bool actionTriggered;

    [Range(0, 1)]
    public float inputParameter = 1;
    [Range(0, 1)]
    public float runSprintParameter = 1;

    /// <summary>
    /// Always true and not serialized, so every action switches simulated movement on and off.
    /// </summary>
    bool setSimulateMovementInPlayer = true;

    [Header("Gizmo options:")]
    public bool solidColor = true;
    Color bodyColor = new Color(0.4f, 0.4f, 0.4f, 0.3f);
    Color outlineColor = new Color(0.4f, 0.4f, 0.4f, 1);

    private void OnDrawGizmos()
    {
        BoxCollider col;
        if (col = GetComponent<BoxCollider>())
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
    private void OnDrawGizmosSelected()
    {
        BoxCollider col;
        if (col = GetComponent<BoxCollider>())
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = Color.white;
            Gizmos.DrawWireCube(col.center, col.size);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            // Entry is ignored during a cutscene, a high fall or a fall to death, and while an
            // action is already running.
            if (!man.playerManager.States.isInCutscene && !man.playerManager.States.isFallingHigh && !man.playerManager.States.isFallingToDeath && !actionTriggered)
            {
                if (triggerPlayerMovement || triggerCutsceneMode)
                {
                    TriggerAction();
                }
            }
        }
    }

    public void TriggerAction()
    {
        if(triggerCutsceneMode && man.cutsceneManager != null)
        {
            man.cutsceneManager.ManageCutsceneMode(true);
        }

        if(setSimulateMovementInPlayer && man.playerManager != null)
        {
            man.playerManager.SetIsSimulatingMove(true);
        }

        actionTriggered = true;
    }

    public void StopAction(bool activatePlayer = false)
    {
        if (triggerCutsceneMode && man.cutsceneManager != null)
        {
            man.cutsceneManager.ManageCutsceneMode(false);
        }

        if (setSimulateMovementInPlayer && man.playerManager != null)
        {
            man.playerManager.SetIsSimulatingMove(false);
        }

        // When movement was told to deactivate the player, stopping activates the player again.
        if (setActivatePlayerToFalse && man.playerManager != null)
        {
            man.playerManager.SetActivePlayer(true);
        }

        actionTriggered = false;
    }

    void KeepMoving()
    {
        // The chosen direction is turned into an axis vector each frame and passed on with the
        // input and run parameters.
        Vector3 direction = EtherbornUtils.CheckClosestAxis(movementDirection);
        
        man.playerManager.SimulateMoving(direction, inputParameter, runSprintParameter, setActivatePlayerToFalse); //moving to direction
    }
}
