// Stand-in for the ParticleAttractor helper script (third-party particle effect: plain holder; no particles are simulated).
using UnityEngine;

/// <summary>Pulls the particles of a particle system towards this object, as strongly as attraction says.</summary>
public class ParticleAttractor : MonoBehaviour
{
    public ParticleSystem affectedParticleSystem;
    public float attraction = 1f;
}
