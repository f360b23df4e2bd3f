/*
 * Tracks player health between 0 and 10 each frame. Health regenerates while the player is neither
 * in danger nor dead, drains quickly after death, and calls SetIsDead when it falls below zero.
 * The health fraction is passed to the visuals manager until health is full again. RemoveHealth
 * scales by frame time, so callers pass a per-second rate and repeat it every frame.
 */
using UnityEngine;

public class PlayerHealthManager : MonoBehaviour
{
    private PlayerManager playerMan = null;

    private const float MAX_HEALTH = 10f;
    /// <summary>
    /// Kept in the range 0 to MAX_HEALTH, because Update clamps both ends.
    /// </summary>
    private float health = MAX_HEALTH;
    private float healthRecoverySpeed = 2f;
    private const float ORIGINAL_HEALTH_RECOVERY_SPEED = 2f;
    private const float RESPAWN_HEALTH_RECOVERY_SPEED = 8f;

    private bool applyHealthVisuals = false;

    private void Start()
    {
        // Player Manager check ---------------
        if (man.playerManager == null)
        {
            GlobalManagers.CheckPlayerVariables();
        }
        playerMan = man.playerManager;
        // ------------------------------------

        health = MAX_HEALTH;
        healthRecoverySpeed = ORIGINAL_HEALTH_RECOVERY_SPEED;
    }

    private void Update()
    {
        // Retries the lookup each frame while playerMan is still null.
        if (playerMan == null)
        {
            // Player Manager check ---------------
            if (man.playerManager == null)
            {
                GlobalManagers.CheckPlayerVariables();
            }
            playerMan = man.playerManager;
            // ------------------------------------
        }

        if (playerMan != null)
        {
            if (!playerMan.States.isInDanger)
            {
                if (!playerMan.States.isDead)
                {
                    if (!playerMan.States.isDeadByFall)
                    {
                        if (health < MAX_HEALTH)
                        {
                            // Regenerates only while alive and out of danger; at 2 per second, an
                            // empty bar refills in 5 s.
                            health += healthRecoverySpeed * Time.deltaTime;
                        }
                        else if (health >= MAX_HEALTH)
                        {
                            health = MAX_HEALTH;
                            healthRecoverySpeed = ORIGINAL_HEALTH_RECOVERY_SPEED;
                            playerMan.hasJustDied = false;
                            playerMan.hasJustDiedForItemControl = false;
                        }
                    }
                }
            }

            if (playerMan.States.isDead || playerMan.States.isDeadByFall)
            {
                // At 20 per second, a full bar of 10 drains in 0.5 s.
                RemoveHealth(20f); // Makes health reach 0 faster than usual
            }

            if (health < 0f)
            {
                health = 0f;
                // Reaching zero kills the player only if no death state is set yet, so SetIsDead
                // is called once.
                if (!playerMan.States.isDead)
                {
                    if (!playerMan.States.isDeadByFall)
                    {
                        playerMan.SetIsDead();
                    }
                }
            }

            float val;
            // While health is below full by more than 0.0001, the fraction goes to the visuals
            // (health 5 gives 0.5); once full, 1 is sent one last time and the updates stop.
            if ((MAX_HEALTH - health) > 0.0001f)
            {
                val = health / MAX_HEALTH;
                applyHealthVisuals = true;
            }
            else
            {
                val = 1f;
            }

            if (applyHealthVisuals)
            {
                playerMan.VisualsManager.SetHealthVisuals(val);
                if (val >= 1f)
                {
                    applyHealthVisuals = false;
                }
            }
        }
    }

    public void RemoveHealth(float damage)
    {
        if (health > 0f) // Control to make no health value feedback after death (health 0)
        {
            // Damage is a per-second rate; RemoveHealth(4f) every frame for 1 s removes 4 health.
            health -= (damage * Time.deltaTime);
        }
    }

    public void SetHealth(float h)
    {
        health = h;
    }

    public void SetRespawnHealthProperties()
    {
        // A respawn starts at 0.1 and refills at 8 per second, reaching 10 in about 1.24 s, after
        // which Update restores the normal speed.
        SetHealth(0.1f);
        healthRecoverySpeed = RESPAWN_HEALTH_RECOVERY_SPEED;
    }
}
