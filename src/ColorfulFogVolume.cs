/*
 * Switches the fog of a ColorfulFog component to this volume's gradient, start distance, linear
 * range and density when the player enters the trigger, and optionally back when they leave. Start
 * records the fog's current settings as the originals to revert to, so the fog has to be found
 * there before any trigger fires. Changes are applied either at once by ApplyFogChanges or over
 * time by the LerpFogChanges coroutine; a new coroutine stops the previous one, so only one runs
 * per volume. The enter flag of both methods picks the direction: true goes from the originals to
 * this volume, false goes back.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Util;

public class ColorfulFogVolume : MonoBehaviour
{
    public ColorfulFog colorfulFog;

    private Camera cam;

    /// <summary>
    /// With triggerOnce, only the first player entry applies the change; exits are not limited by
    /// it.
    /// </summary>
    public bool triggerOnce;
    /// <summary>
    /// Exit restores the settings captured in Start, not the ones present when the player entered.
    /// </summary>
    public bool revertOnExit;

    [Header("Action")]
    public bool changeColors = true;
    public bool changeParameters = true;

    public bool instantChange = true;
    /// <summary>
    /// Amount the blend parameter falls per second; a blend takes about 1/lerpSpeed seconds, so 2
    /// gives half a second.
    /// </summary>
    [Range(0.1f, 10)]
    public float lerpSpeed = 1;

    [Header("General")]
    public Gradient colorGradient;
    Gradient originalColorGradient;
    [Range(0, 1000)]
    public float startDistance = 20;
    float originalStartDistance;

    [Header("LINEAR Parameters")]
    [Range(0, 1000)]
    public float fogStart = 50;
    float originalFogStart;
    [Range(0, 1000)]
    public float fogEnd = 150;
    float originalFogEnd;

    [Header("EXPONENTIAL Parameters")]
    [Range(0, 1)]
    public float fogDensity = 0.01f;
    float originalFogDensity;

    /// <summary>
    /// Running blend, kept so that a new entry or exit can stop it before starting another, and two
    /// coroutines never write the fog at once.
    /// </summary>
    Coroutine lerpCoroutine;
    bool hasTriggered;

    [Header("Gizmo options:")]
    public bool solidColor = true;
    Color bodyColor = new Color(0.0f, 0.8f, 1.0f, 0.3f);
    Color outlineColor = Color.cyan;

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
        if (other.CompareTag("Player"))
        {
            if (!triggerOnce || !hasTriggered)
            {

                hasTriggered = true;

                if (instantChange)
                {
                    ApplyFogChanges();
                }
                else
                {
                    // The new blend begins from the fixed start set for its direction, not from
                    // the fog's current values.
                    if (lerpCoroutine != null)
                    {
                        StopCoroutine(lerpCoroutine);
                        lerpCoroutine = null;
                    }

                    lerpCoroutine = StartCoroutine(LerpFogChanges());
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (revertOnExit)
            {
                if (instantChange)
                {
                    ApplyFogChanges(false);
                }
                else
                {
                    if (lerpCoroutine != null)
                    {
                        StopCoroutine(lerpCoroutine);
                        lerpCoroutine = null;
                    }

                    lerpCoroutine = StartCoroutine(LerpFogChanges(false));
                }
            }
        }
    }

    void Start()
    {
        if (colorfulFog == null)
        {
            colorfulFog = FindObjectOfType<ColorfulFog>();
        }

        if (colorfulFog != null)
        {
            cam = colorfulFog.GetComponent<Camera>();
            originalColorGradient = colorfulFog.gradient;
            originalStartDistance = colorfulFog.startDistance;
            originalFogStart = colorfulFog.fogStart;
            originalFogEnd = colorfulFog.fogEnd;
            originalFogDensity = colorfulFog.fogDensity;
        }

        // Originals below the near clip plane are raised to it, matching the clamp ApplyFogChanges
        // uses on entry.
        if (originalFogStart < cam.nearClipPlane)
        {
            originalFogStart = cam.nearClipPlane; //forcing set minimum to camera near clipping plane
        }

        if (originalFogEnd < cam.nearClipPlane)
        {
            originalFogEnd = cam.nearClipPlane; //forcing set minimum to camera near clipping plane
        }
    }

    /// <summary>
    /// Writes either this volume's settings (enter) or the captured originals; colors and
    /// parameters are gated separately by changeColors and changeParameters.
    /// </summary>
    void ApplyFogChanges(bool enter = true)
    {
        if (enter)
        {
            if (changeColors)
            {
                colorfulFog.gradient = colorGradient;
                colorfulFog.ApplyGradientChanges();
            }

            if (changeParameters)
            {
                colorfulFog.startDistance = startDistance;

                // The clamp overwrites the serialized fogStart and fogEnd fields themselves, so
                // later blends also use the raised values.
                if (fogStart < cam.nearClipPlane)
                {
                    fogStart = cam.nearClipPlane; //forcing set minimum to camera near clipping plane
                }

                if (fogEnd < cam.nearClipPlane)
                {
                    fogEnd = cam.nearClipPlane; //forcing set minimum to camera near clipping plane
                }

                colorfulFog.fogStart = fogStart;
                colorfulFog.fogEnd = fogEnd;
                // Density and the linear range are both written whatever the fog's mode is.
                colorfulFog.fogDensity = fogDensity;
            }
        }
        else
        {
            if (changeColors)
            {
                colorfulFog.gradient = originalColorGradient;
                colorfulFog.ApplyGradientChanges();
            }

            if (changeParameters)
            {
                colorfulFog.startDistance = originalStartDistance;
                colorfulFog.fogStart = originalFogStart;
                colorfulFog.fogEnd = originalFogEnd;
                colorfulFog.fogDensity = originalFogDensity;
            }
        }
    }

    /// <summary>
    /// t counts down from 1 to 0, and each Lerp takes (target, start, t), so t 1 gives the start
    /// values and t 0 the target ones. Example: lerpSpeed 1 at 60 frames per second lowers t by
    /// about 0.0167 per frame and reaches 0 after about 60 frames.
    /// </summary>
    IEnumerator LerpFogChanges(bool enter = true)
    {
        Gradient inGradient;
        float inStartDistance;
        float inFogStart;
        float inFogEnd;
        float inFogDensity;

        Gradient outGradient;
        float outStartDistance;
        float outFogStart;
        float outFogEnd;
        float outFogDensity;

        // Entering blends from the originals to this volume's settings; leaving blends the other
        // way.
        if (enter)
        {
            inGradient = originalColorGradient;
            inStartDistance = originalStartDistance;
            inFogStart = originalFogStart;
            inFogEnd = originalFogEnd;
            inFogDensity = originalFogDensity;

            outGradient = colorGradient;
            outStartDistance = startDistance;
            outFogStart = fogStart;
            outFogEnd = fogEnd;
            outFogDensity = fogDensity;
        }
        else
        {
            inGradient = colorGradient;
            inStartDistance = startDistance;
            inFogStart = fogStart;
            inFogEnd = fogEnd;
            inFogDensity = fogDensity;

            outGradient = originalColorGradient;
            outStartDistance = originalStartDistance;
            outFogStart = originalFogStart;
            outFogEnd = originalFogEnd;
            outFogDensity = originalFogDensity;
        }


        float t = 1;
        while(t > 0)
        {
            if (changeColors)
            {
                colorfulFog.gradient = Util.ColorGradientUtils.Lerp(outGradient, inGradient, t);
                colorfulFog.ApplyGradientChanges();
            }

            if (changeParameters)
            {
                colorfulFog.startDistance = Mathf.Lerp(outStartDistance, inStartDistance, t);

                // Parameters are blended only when changeParameters is set, as in instant mode.
                colorfulFog.fogStart = Mathf.Lerp(outFogStart, inFogStart, t);
                colorfulFog.fogEnd = Mathf.Lerp(outFogEnd, inFogEnd, t);

                colorfulFog.fogDensity = Mathf.Lerp(outFogDensity, inFogDensity, t);
            }

            t -= lerpSpeed * Time.deltaTime;
            // Yields once per frame, so the fog is written at most once per frame.
            yield return null;
        }

        //final frame
        t = 0;
        // The stepped t usually ends below 0; one last write at exactly 0 leaves the fog at the
        // target values.
        if (changeColors)
        {
            colorfulFog.gradient = Util.ColorGradientUtils.Lerp(outGradient, inGradient, t);
            colorfulFog.ApplyGradientChanges();
        }

        if (changeParameters)
        {
            colorfulFog.startDistance = Mathf.Lerp(outStartDistance, inStartDistance, t);

            colorfulFog.fogStart = Mathf.Lerp(outFogStart, inFogStart, t);
            colorfulFog.fogEnd = Mathf.Lerp(outFogEnd, inFogEnd, t);

            colorfulFog.fogDensity = Mathf.Lerp(outFogDensity, inFogDensity, t);
        }
    }
}
