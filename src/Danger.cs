using UnityEngine;


/// <summary>
/// Hazard trigger that drains player health every physics step while the player is inside it and
/// can shake the camera.
/// </summary>
public class Danger : MonoBehaviour {

    public enum DamageShake {none,duration,durationWithDamage}
    public DamageShake shakeType = DamageShake.none;
    PlayerHealthManager playerHealthMan;
    CameraShake cam;

    public float damage = 1f;

    void Start()
    {
        playerHealthMan = man.playerManager.HealthManager;
        cam = man.cameraManager.cam.GetComponent<CameraShake>();
    }

    void OnTriggerEnter(Collider other) {
        if (enabled && other.CompareTag("Player"))
        {
            man.playerManager.SetIsInDanger(true);
        }

    }


    void OnTriggerStay(Collider other)
    {
        if (enabled && other.CompareTag("Player"))
        {
            // Re-flags danger in case another zone's exit or OnDisable cleared it while the player
            // is still inside this one.
            if (!man.playerManager.States.isInDanger)
                man.playerManager.SetIsInDanger(true);

           // Damage is applied per OnTriggerStay call, not scaled by time, so the total loss
           // depends on the physics rate.
           playerHealthMan.RemoveHealth(damage);
            if (shakeType == DamageShake.duration)
            {
                if (!man.playerManager.States.isDead && !man.playerManager.States.isDeadByFall)
                {
                    cam.PlayShake();
                }
            }
            else if (shakeType == DamageShake.durationWithDamage)
            {
                cam.PlayShakeDamage(damage);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {

        if (enabled && other.CompareTag("Player"))
        {
            man.playerManager.SetIsInDanger(false);
        }
    }

    void OnDisable()
    {
        // Clears danger even if the player was not inside, which can unset a flag held by an
        // overlapping zone.
        man.playerManager.SetIsInDanger(false);
    }


}
