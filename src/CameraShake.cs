/*
 * Shakes the camera by adding Perlin-noise offsets along its own right and up axes every frame for
 * duration seconds. PlayShake uses magnitude alone, and PlayShakeDamage scales it by a damage
 * value. Starting either shake first stops every coroutine on this component, so only one shake
 * runs at a time. Offsets are skipped while the time scale is zero.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	[Header("#2 DURATION SHAKE")]
	public bool test;

	//shake:
	public float
		duration = 0.3f,
		magnitude = 0.15f,
		speed = 6;

	[Header("#3 CONTINOUS SHAKE")]
	//continous shake: 
	public bool testContinous;
	private bool shakeContinous;

	public float
		magnitudeContinous = 0.15f,
		speedContinous = 1;

	private Coroutine shakeCoroutine;

	#region Single or Damage Shake
	public void PlayShake()
	{
		StopAllCoroutines();
		if (shakeCoroutine != null)
		{
			StopCoroutine(shakeCoroutine);
			shakeCoroutine = null;
		}
		shakeCoroutine = StartCoroutine(Shake());
	}

	public void PlayShakeDamage(float damage)
	{
		StopAllCoroutines();
		StartCoroutine(ShakeDamage(damage));
	}

    IEnumerator Shake()
    {
        var elapsed = 0.0f;

        // A random starting point samples a different stretch of the noise, so consecutive shakes
        // differ.
        var randomStart = Random.Range(-1000.0f, 1000.0f);
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;          

            var percentComplete = elapsed / duration;         
            // Full strength for the first 75% of the duration, then a linear fade. At 0.875
            // complete, 4*0.875-3 = 0.5, so damper is 0.5; at 1.0, damper is 0.
            var damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
            var alpha = randomStart + speed * percentComplete;
            
            // PerlinNoise gives roughly 0..1, and *2-1 maps that to about -1..1. X and Y read
            // different axes of the noise, so they move independently.
            var x = Mathf.PerlinNoise(alpha, 0.0f) * 2.0f - 1.0f;
            var y = Mathf.PerlinNoise(0.0f, alpha) * 2.0f - 1.0f;
            
            x *= magnitude * damper;
            y *= magnitude * damper;

			if (!Time.timeScale.Equals(0))
				transform.position += x * transform.right + y * transform.up;

            yield return null;
        }
    }

    IEnumerator ShakeDamage(float damage)
    {
        var elapsed = 0.0f;

        var randomStart = Random.Range(-1000.0f, 1000.0f);
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            var percentComplete = elapsed / duration;
            var damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
            var alpha = randomStart + speed * percentComplete;

            var x = Mathf.PerlinNoise(alpha, 0.0f) * 2.0f - 1.0f;
            var y = Mathf.PerlinNoise(0.0f, alpha) * 2.0f - 1.0f;

            // Damage multiplies the amplitude: damage 2 turns a magnitude of 0.15 into a peak of
            // 0.3.
            x *= magnitude * damper * damage;
            y *= magnitude * damper * damage;

			if (!Time.timeScale.Equals(0))
				transform.position += x * transform.right + y * transform.up;

            yield return null;
        }
    }

	#endregion
}
