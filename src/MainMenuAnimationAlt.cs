/*
 * Pulses a light's intensity between minIntensity and maxIntensity, starting at initialIntensity,
 * while a light is assigned.
 */
using UnityEngine;

public class MainMenuAnimationAlt : MonoBehaviour
{
    public Light mainLight;
    private float t = 0f;
    public float minIntensity = 0.2f;
    public float maxIntensity = 1f;
    public float initialIntensity = 0.2f;
    public float lightSpeed = 0.1f;
    

    private void Update()
    {
        if (mainLight != null)
        {
            // Offsetting by initialIntensity - minIntensity makes t = 0 give initialIntensity;
            // with defaults, intensity climbs from 0.2 to 1 as t reaches 0.8.
            mainLight.intensity = minIntensity + Mathf.PingPong(initialIntensity - minIntensity + t, maxIntensity - minIntensity);
            t += Time.deltaTime * lightSpeed;
        }
    }
}
