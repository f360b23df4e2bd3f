/*
 * Runs the sequence for a player entering a portal. TriggerEnterPortalEvents picks ground or air
 * timings, disables the player and starts ReorientPlayerAndDoActionCoroutine, which waits, turns
 * the player toward this object and then calls DoAction. DoAction either bursts the player into
 * particles and calls TriggerEnd after loadingTimer, or calls TriggerEnd at once. It may also move
 * the camera toward the portal and widen its field of view at the same time. The three Coroutine
 * fields keep each stage from starting twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnteringPortalTrigger : MonoBehaviour
{
    [SerializeField]
    EndTrigger endTrigger;
    public bool triggerCutsceneMode;

    [Header("Initialization")]

    [Range(0f, 5f)]
    public float initialWaitTimerOnGround = 0f;
    [Range(0f, 5f)]
    public float initialWaitTimerOnAir = 0f;
    /// <summary>
    /// Copied from the OnGround or OnAir setting on each entry, like reorientationTimer; the
    /// coroutine reads these copies.
    /// </summary>
    float initialWaitTimer;

    [Header("Reorientation")]

    public bool reorientPlayer = true;
    [Range(0f, 5f)]
    public float reorientationTimerOnGround = 1f;
    [Range(0f, 5f)]
    public float reorientationTimerOnAir = 1f;
    float reorientationTimer;
    /// <summary>
    /// Air entries turn the player only when this is set, and then skip the ground projection, so
    /// the player may also pitch toward the portal.
    /// </summary>
    public bool reorientOnAir = false;
    bool enterOnGround;

    public AnimationCurve reorientationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    /// <summary>
    /// Nothing here sets this back to null, so after the first entry later calls to
    /// TriggerEnterPortalEvents do nothing.
    /// </summary>
    Coroutine enterPortalCoroutine;

    [Header("Sound")]

    [Range(0f, 5f)]
    public float soundTimer = 0.5f;

    [Header("Action")]

    [Range(0f, 5f)]
    public float actionTimer = 1f;

    [Header("Particles Absorption")]

    public bool burstIntoParticles = true;
    [Range(0f, 10f)]
    public float exteriorParticlesTimer = 1f;
    [Range(-20f, 20f)]
    public float exteriorParticlesMultiplier = 1f;
    public AnimationCurve exteriorParticlesAbsorptionCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    [Range(0f, 10f)]
    public float interiorParticlesTimer = 1f;
    [Range(-20f, 20f)]
    public float interiorParticlesMultiplier = 1f;
    public AnimationCurve interiorParticlesAbsorptionCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    public ParticleAttractor exteriorParticleAttractor;
    public ParticleAttractor interiorParticleAttractor;

    Coroutine burstCoroutine;

    [Header("Camera")]

    public bool doCameraAction = true;
    [Range(0f, 1f)]
    public float movementProportion = 0.85f;
    [Range(10f, 175f)]
    public float maxFOV = 85f;
    [Range(0f, 10f)]
    public float cameraTimer = 3f;    
    public AnimationCurve cameraCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    Coroutine cameraCoroutine;

    [Header("Loading")]

    [Range(0f, 5f)]
    public float loadingTimer = 0f;

    /// <summary>
    /// Turns cutscene mode off again, to match the ManageCutsceneMode(true) call made on entry.
    /// </summary>
    void OnDisable()
    {
        if(triggerCutsceneMode)
            man.cutsceneManager.ManageCutsceneMode(false);
    }

    public void TriggerEnterPortalEvents()
    {
        if(enterPortalCoroutine == null)
        {
            // Jumping or falling counts as an air entry, which selects the OnAir times and tells
            // the coroutine to skip the ground projection.
            if(man.playerManager.States.isJumping || man.playerManager.States.isFalling)
            {
                enterOnGround = false;

                initialWaitTimer = initialWaitTimerOnAir;
                reorientationTimer = reorientationTimerOnAir;
            }
            else
            {
                enterOnGround = true;

                initialWaitTimer = initialWaitTimerOnGround;
                reorientationTimer = reorientationTimerOnGround;
            }

            if(triggerCutsceneMode)
                man.cutsceneManager.ManageCutsceneMode(true);

            // StartCoroutine runs the coroutine up to its first yield at once. With zero wait
            // times, the first rotation step, or even DoAction, happens before the player is
            // disabled on the next line.
            enterPortalCoroutine = StartCoroutine(ReorientPlayerAndDoActionCoroutine());

            man.playerManager.SetEnteringPortalAndDisablePlayer();
            man.playerManager.SoundsManager.PlayEnterPortal();
            man.rumbleManager.PlayRumble(RumbleManager.RumbleTypes.GeneralLevelPortal, false);
        }
    }

    IEnumerator ReorientPlayerAndDoActionCoroutine()
    {
        // Each wait counts down by frame time and clamps at zero, so a zero setting skips its loop
        // without waiting a frame.
        float timer = initialWaitTimer;
        while(timer > 0f)
        {            
            timer -= Time.deltaTime;
            if(timer < 0f)
                timer = 0f;

            yield return null;
        }

        if(reorientPlayer)
        {
            if(enterOnGround || reorientOnAir)
            {
                timer = reorientationTimer;
                Vector3 initialForward = man.player.transform.forward;
                // Points from the player's centre to this trigger. On the ground it is flattened
                // onto the surface plane from GetNormal, so only the heading changes.
                Vector3 finalForward = (transform.position - man.playerManager.GetCenter()).normalized;
                if(enterOnGround)
                    finalForward = Vector3.ProjectOnPlane(finalForward, man.playerManager.GetNormal());            
                while(timer > 0f)
                {
                    // Progress runs from 0 to 1. With reorientationTimer 1 and 0.25 s gone, timer
                    // is 0.75 and t is 0.25. The loop only runs when reorientationTimer is above
                    // zero, so the division is never by zero.
                    float t = 1f - timer / reorientationTimer;
                    Vector3 currentForward = Vector3.Lerp(initialForward, finalForward, reorientationCurve.Evaluate(t));
                    Quaternion finalRot = Quaternion.LookRotation(currentForward, man.player.transform.up);
                    man.playerManager.transform.rotation = finalRot;

                    timer -= Time.deltaTime;
                    if(timer < 0f)
                        timer = 0f;

                    yield return null;
                }

                // The last loop frame used a t below 1, so the rotation is set once more at curve
                // value 1 to end exactly on the target direction.
                Vector3 currentForwardFinal = Vector3.Lerp(initialForward, finalForward, reorientationCurve.Evaluate(1f));
                man.playerManager.transform.rotation = Quaternion.LookRotation(currentForwardFinal, man.player.transform.up);
            }
        }

        timer = actionTimer;
        while(timer > 0f)
        {
            timer -= Time.deltaTime;
            if(timer < 0)
                timer = 0f;

            yield return null;
        }

        DoAction();
    }

    private void DoAction()
    {
        // With bursting on, TriggerEnd waits for the end of BurstIntoParticles; with it off,
        // TriggerEnd runs now. The camera move is not waited for.
        if(burstIntoParticles && burstCoroutine == null)
            burstCoroutine = StartCoroutine(BurstIntoParticles());
        else if(!burstIntoParticles)
            TriggerEnd();
        if(doCameraAction && cameraCoroutine == null)
            cameraCoroutine = StartCoroutine(CameraAction());
    }

    IEnumerator BurstIntoParticles()
    {
        man.playerManager.VisualsManager.EmitPlayerBurstParticles();
        // The player's body and light projector are hidden, leaving only its burst particles.
        man.playerManager.VisualsManager.EnableRenderers(false);
        man.playerManager.VisualsManager.EnableLightProjector(false);

        if(!exteriorParticleAttractor.enabled)
            exteriorParticleAttractor.enabled = true;

        // An attractor with no particle system gets the player's burst system through the ref
        // argument, which writes straight into its field.
        if(exteriorParticleAttractor.affectedParticleSystem == null)
            man.playerManager.VisualsManager.GetExteriorBurstParticles(ref exteriorParticleAttractor.affectedParticleSystem);

        if(!interiorParticleAttractor.enabled)
            interiorParticleAttractor.enabled = true;

        if(interiorParticleAttractor.affectedParticleSystem == null)
            man.playerManager.VisualsManager.GetInteriorBurstParticles(ref interiorParticleAttractor.affectedParticleSystem);

        // Both absorption ramps run on their own and are not awaited. TriggerEnd can fire after
        // loadingTimer while a longer ramp is still going.
        StartCoroutine(SetParticleAttractor(exteriorParticleAttractor, exteriorParticlesAbsorptionCurve, exteriorParticlesMultiplier, exteriorParticlesTimer));
        StartCoroutine(SetParticleAttractor(interiorParticleAttractor, interiorParticlesAbsorptionCurve, interiorParticlesMultiplier, interiorParticlesTimer));

        float timer = loadingTimer;
        while(timer > 0f)
        {
            timer -= Time.deltaTime;
            if(timer < 0f)
                timer = 0f;

            yield return null;
        }

        TriggerEnd();
    }

    IEnumerator SetParticleAttractor(ParticleAttractor attractor, AnimationCurve curve, float multiplier, float timer)
    {
        // A zero duration applies the end attraction at once. Otherwise t rises by frame time
        // divided by timer, so timer 2 takes about two seconds. A negative multiplier flips the
        // sign of the curve's attraction.
        if(timer <= 0f)
        {
            attractor.attraction = curve.Evaluate(1f) * multiplier;
        }
        else
        {
            float t = 0f;
            while(t < 1f)
            {
                attractor.attraction = curve.Evaluate(t) * multiplier;

                t += Time.deltaTime * (1f / timer);
                if(t >= 1f)
                    t = 1f;

                yield return null;
            }
        }
    }

    IEnumerator CameraAction()
    {
        // Without a positive duration or any one of the camera references, the camera is left
        // alone.
        if(cameraTimer <= 0f || man.cameraManager == null  || man.cameraManager.cameraMovementComponent == null || man.cameraManager.cameraComponent == null || man.cameraManager.cam == null)
            yield break;

        // The movement component is turned off so it does not fight the positions written below.
        man.cameraManager.cameraMovementComponent.enabled = false;

        Camera cam = man.cameraManager.cameraComponent;
        Transform camTransform = man.cameraManager.cam.transform;

        float originalFOV = cam.fieldOfView;        
        Vector3 originalPos = camTransform.position;
        // The target lies movementProportion of the way to this trigger. A camera at (0,0,0), a
        // portal at (0,0,10) and 0.85 give (0,0,8.5).
        Vector3 finalPos = ((transform.position - camTransform.position) * movementProportion) + camTransform.position;

        float t = 0f;
        while(t < 1f)
        {
            camTransform.position = Vector3.Lerp(originalPos, finalPos, cameraCurve.Evaluate(t));
            cam.fieldOfView = Mathf.Lerp(originalFOV, maxFOV, cameraCurve.Evaluate(t));

            t += Time.deltaTime * (1f / cameraTimer);

            yield return null;
        }

        // The loop exits without evaluating at t 1, so the exact end position and field of view
        // are written here.
        camTransform.position = finalPos;
        cam.fieldOfView = maxFOV;
    }

    void TriggerEnd()
    {
        if(endTrigger != null)
            endTrigger.ManageEndTrigger();
    }
}
