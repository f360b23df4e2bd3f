/*
 * Destroys its own GameObject once the attached ParticleSystem has no live particles; an object
 * without one is never destroyed.
 */
using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour
{
    private ParticleSystem ps;

    public void Start() {
        ps = GetComponent<ParticleSystem>();
    }

    public void Update()
    {
        if (ps) {
            if (ps.IsAlive() == false) {
                UnityEngine.Object.Destroy (gameObject);
            }
        }
    }
}
