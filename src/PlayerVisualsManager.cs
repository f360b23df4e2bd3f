/*
 * Drives the player's visual feedback: it tints body materials by health, switches and rates the
 * walking dust, and emits bursts for sprinting, jumping and the player's own burst. Awake gathers
 * the four body renderers and the particle systems, and the public methods act only on those
 * cached references, so Awake must run before any of them is called.
 */
using UnityEngine;

public class PlayerVisualsManager : MonoBehaviour
{
    //==============================================================================================
    // PRIVATE MEMBERS:

    private const int DEFAULT_JUMP_PARTICLES = 5;
    private const int DEFAULT_SPRINT_BURST_PARTICLES = 5;
    private const int DEFAULT_EXTERIOR_PARTICLES = 300;
    private const int DEFAULT_INTERIOR_PARTICLES = 50;

    private const float WALK_PARTICLES_RATE = 0.55f;
    private const float SPRINT_PARTICLES_RATE = 0.8f;

    [SerializeField]
    private ParticleSystem walkParticles;
    [SerializeField]
    private ParticleSystem sprintBurstParticles;
    [SerializeField]
    private ParticleSystem jumpParticles;
    [SerializeField]
    private ParticleSystem exteriorBurstParticles;
    [SerializeField]
    private ParticleSystem interiorBurstParticles;

    [SerializeField]
    private Projector lightProjector;

    /// <summary>
    /// Fixed order: Exterior, Interior, Ribs, Heart, all found under the first child in Awake.
    /// </summary>
    private Renderer[] playerRenderers;

    private Material[] exteriorMat;
    private Material[] interiorMat;

    private Color originalExteriorColor;
    private Color originalInteriorColor;

    private ParticleSystem.EmissionModule walkParticlesEmission;

    private bool jumpParticlesAreEnabled = true;

    private void Awake()
    {
        //Player Renderers
        playerRenderers = new Renderer[4];
        // Found by name under the first child; a missing child makes the GetComponent call throw.
        playerRenderers[0] = transform.GetChild(0).Find("Exterior").GetComponent<Renderer>();
        playerRenderers[1] = transform.GetChild(0).Find("Interior").GetComponent<Renderer>();
        playerRenderers[2] = transform.GetChild(0).Find("Ribs").GetComponent<Renderer>();
        playerRenderers[3] = transform.GetChild(0).Find("Heart").GetComponent<Renderer>();

        exteriorMat = new Material[2];
        // materials returns this renderer's own material instances, and SetHealthVisuals indexes
        // entries 0 and 1, so the Exterior renderer needs at least two materials.
        exteriorMat = playerRenderers[0].materials;
        interiorMat = new Material[3];
        interiorMat[0] = playerRenderers[1].material;
        interiorMat[1] = playerRenderers[2].material;
        interiorMat[2] = playerRenderers[3].material;

        // Health tinting always lerps toward these captured colors. The Interior renderer's color
        // is used for all three interior materials, so Ribs and Heart take that color too.
        originalExteriorColor = exteriorMat[0].color;
        originalInteriorColor = interiorMat[0].color;

        //Particles
        if (walkParticles == null) walkParticles = transform.Find("Particles Walk").GetComponent<ParticleSystem>();
        // Serialized references take priority; only unset ones are looked up by child name.
        if (sprintBurstParticles == null) sprintBurstParticles = transform.Find("Particles Sprint Burst").GetComponent<ParticleSystem>();
        if (jumpParticles == null) jumpParticles = transform.Find("Particles Jump").GetComponent<ParticleSystem>();
        if (exteriorBurstParticles == null) exteriorBurstParticles = transform.Find("Particles Exterior Burst").GetComponent<ParticleSystem>();
        if (interiorBurstParticles == null) interiorBurstParticles = transform.Find("Particles Interior Burst").GetComponent<ParticleSystem>();
        // The emission module is cached once; writes through it change the walk particle system's
        // emission.
        if (walkParticles) walkParticlesEmission = walkParticles.emission;
    }

    /// <summary>
    /// t runs from 0 (black) to 1 (original color), and Color.Lerp clamps it, so values outside
    /// that range act as 0 or 1. For example, t = 0.5 halves each RGB channel of the original
    /// color.
    /// </summary>
    public void SetHealthVisuals(float t)
    {
        exteriorMat[0].SetColor("_Color", Color.Lerp(Color.black, originalExteriorColor, t));
        exteriorMat[0].SetColor("_EmissionColor", Color.Lerp(Color.black, originalExteriorColor, t));
        exteriorMat[1].SetColor("_Emission", Color.Lerp(Color.black, originalExteriorColor, t));

        for (int i = 0; i < interiorMat.Length; i++)
        {
            interiorMat[i].SetColor("_Color", Color.Lerp(Color.black, originalInteriorColor, t));
            interiorMat[i].SetColor("_Emission", Color.Lerp(Color.black, originalInteriorColor, t));
        }
    }


    /// <summary>
    /// Writes only when the state actually changes.
    /// </summary>
    public void EnableWalkParticles(bool e)
    {
        if (e && !walkParticlesEmission.enabled)
        {
            walkParticlesEmission.enabled = e;
        }
        else if (!e && walkParticlesEmission.enabled)
        {
            walkParticlesEmission.enabled = e;
        }
    }

    public void EnableJumpParticles(bool e)
    {
        jumpParticlesAreEnabled = e;
    }

    /// <summary>
    /// Sets the walk rate as if grounded. When sprinting starts, it places the burst at the player,
    /// facing myForward with GetNormal() as up, and emits five particles.
    /// </summary>
    public void SetSprintParticles(bool s)
    {
        SetParticlesRate(true, s);

        if (s)
        {
            sprintBurstParticles.transform.SetPositionAndRotation(transform.position, Quaternion.LookRotation(man.playerManager.myForward, man.playerManager.GetNormal()));
            sprintBurstParticles.Emit(DEFAULT_SPRINT_BURST_PARTICLES);
        }
    }

    /// <summary>
    /// The rate is per distance travelled: 0.8 when running, 0.55 when walking, and 0 in the air.
    /// Each branch writes only when the value differs.
    /// </summary>
    public void SetParticlesRate(bool grounded, bool running)
    {
        if (grounded)
        {
            if (running && walkParticlesEmission.rateOverDistanceMultiplier != SPRINT_PARTICLES_RATE)
            {
                walkParticlesEmission.rateOverDistanceMultiplier = SPRINT_PARTICLES_RATE;
            }
            else if (!running && walkParticlesEmission.rateOverDistanceMultiplier != WALK_PARTICLES_RATE)
            {
                walkParticlesEmission.rateOverDistanceMultiplier = WALK_PARTICLES_RATE;
            }
        }
        else
        {
            if (walkParticlesEmission.rateOverDistanceMultiplier != 0)
            {
                walkParticlesEmission.rateOverDistanceMultiplier = 0;
            }

        }

    }

    /// <summary>
    /// Does nothing while EnableJumpParticles(false) is in effect; otherwise emits the given count,
    /// five by default.
    /// </summary>
    public void EmitJumpParticles(int particles = DEFAULT_JUMP_PARTICLES)
    {
        if (jumpParticlesAreEnabled)
        {
            jumpParticles.Emit(particles);
        }
    }

    /// <summary>
    /// Defaults are 300 exterior and 50 interior particles.
    /// </summary>
    public void EmitPlayerBurstParticles(int exteriorParticles = DEFAULT_EXTERIOR_PARTICLES, int interiorParticles = DEFAULT_INTERIOR_PARTICLES)
    {
        exteriorBurstParticles.Emit(exteriorParticles);
        interiorBurstParticles.Emit(interiorParticles);
    }

    public void EnableLightProjector(bool e)
    {
        lightProjector.enabled = e;
    }

    /// <summary>
    /// Switches all four body renderers together; the light projector has its own switch.
    /// </summary>
    public void EnableRenderers(bool e)
    {
        for (int i = 0; i < playerRenderers.Length; i++)
        {
            playerRenderers[i].enabled = e;
        }
    }

    /// <summary>
    /// Hands out the cached system by reference, so callers use the same instance this component
    /// emits from.
    /// </summary>
    public void GetExteriorBurstParticles(ref ParticleSystem extParticles)
    {
        extParticles = exteriorBurstParticles;
    }

    public void GetInteriorBurstParticles(ref ParticleSystem intParticles)
    {
        intParticles = interiorBurstParticles;
    }
}
