/*
 * Blends the fog of a ColorfulFog component between an initial and a final setting according to
 * how far the player has moved along this object's local z axis inside a box trigger. Start finds
 * the fog, searching the scene if none is assigned, and its camera. The trigger callbacks call
 * CheckPosition to turn the player's position into a 0–1 value, then LerpFogColor and
 * LerpFogParameters push the blended gradient and distances into the fog. The value and
 * previousValue fields are shared between these calls: changes smaller than changeEpsilon are
 * skipped, and on exit the value is snapped to whichever end the player was near.
 */
using System;
using UnityEngine;
using Util;

public class ColorfulFogTransition : MonoBehaviour
{
    public ColorfulFog colorfulFog;
    Gradient resultGradient;
    float resultStartDistance;
    float resultFogStart;
    float resultFogEnd;
    float resultDensity;

    /// <summary>
    /// Minimum change in the position value since the last applied one before the fog is updated
    /// again; with 0.01, a step from 0.40 to 0.405 is skipped.
    /// </summary>
    [Range(0.001f, 1f)]
    public float changeEpsilon = 0.01f;

    [Header("Action")]
    public bool changeColors = true;
    public bool changeParameters = true;
    /// <summary>
    /// Swap which of the initial and final settings sits at value 0, so the same volume can run its
    /// transition the other way.
    /// </summary>
    public bool reverseColors;
    public bool reverseParameters;

    [Header("General")]
    public Gradient initialGradient;
    public Gradient finalGradient;
    [Range(0, 1000)]
    public float initialStartDistance;
    [Range(0, 1000)]
    public float finalStartDistance = 20;

    [Header("LINEAR Parameters")]
    [Range(0, 1000)]
    public float initialFogStart;
    [Range(0, 1000)]
    public float initialFogEnd = 50;
    [Range(0, 1000)]
    public float finalFogStart = 50;
    [Range(0, 1000)]
    public float finalFogEnd = 150;

    [Header("EXPONENTIAL Parameters")]
    [Range(0, 1)]
    public float initialDensity = 0.03f;
    [Range(0, 1)]
    public float finalDensity = 0.01f;

    /// <summary>
    /// value is the player's position along the volume, clamped to 0..1; previousValue is the last
    /// value actually applied to the fog.
    /// </summary>
    float value;
    float previousValue;
    bool applyChange;
    private Camera cam;
    /// <summary>
    /// Remember which end of the volume the player was last seen near, so OnTriggerExit can snap
    /// the fog to that end.
    /// </summary>
    bool closerToStart;
    bool closerToEnd;

    [Header("Gizmo options:")]
    public bool solidColor = true;
    Color bodyColor = new Color(0.0f, 0.8f, 1.0f, 0.3f);
    Color outlineColor = Color.cyan;

    private void OnDrawGizmos()
    {
        BoxCollider col;
        // The assignment inside the condition relies on Unity's object-to-bool conversion, so
        // nothing is drawn without a BoxCollider.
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

    void Start()
    {
        if (colorfulFog == null)
        {
            // Falls back to the first ColorfulFog in the scene; if none exists, cam stays null,
            // and the linear-mode clamping in LerpFogParameters reads cam.
            colorfulFog = FindObjectOfType<ColorfulFog>();
        }

        if (colorfulFog != null)
        {
            cam = colorfulFog.GetComponent<Camera>();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // -1 lies at least 1 away from any clamped value, and changeEpsilon is at most 1, so
            // the first check on entry always applies the fog.
            previousValue = -1; //initialize
            CheckPosition();
            if (applyChange)
            {
                if (changeColors) LerpFogColor(value);
                if (changeParameters) LerpFogParameters(value);
            }

            // Values within 0.05 of either end mark the side the player came in from; anything in
            // between leaves the earlier flags unchanged.
            if (value <= 0.05f)
            {
                closerToStart = true;
                closerToEnd = false;
            }
            else if (value >= 0.95f)
            {
                closerToStart = false;
                closerToEnd = true;
            }
            else
            {
                //not sure in or out
            }
        }
    }

    /// <summary>
    /// Runs each physics step while the player is inside; the fog changes only when CheckPosition
    /// reports a large enough move.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            CheckPosition();

            if (applyChange)
            {
                if (changeColors) LerpFogColor(value);
                if (changeParameters) LerpFogParameters(value);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Uses the value from the last CheckPosition rather than a fresh one to decide which
            // end the player left by.
            if (value <= 0.05f)
            {
                closerToStart = true;
                closerToEnd = false;
            }
            else if (value >= 0.95f)
            {
                closerToStart = false;
                closerToEnd = true;
            }
            else
            {
                //not sure in or out
            }

            // Snapping to exactly 0 or 1 removes any leftover from skipped small changes; if
            // neither flag was ever set, the last measured value is applied as it is.
            if (closerToStart)
            {
                previousValue = value = 0;
            }
            else if (closerToEnd)
            {
                previousValue = value = 1;
            }
            else
            {

            }

            if (changeColors) LerpFogColor(value);
            if (changeParameters) LerpFogParameters(value);
        }
    }

    /// <summary>
    /// Maps the player's local z inside the box to 0..1 over the central 90% of its depth, so the
    /// value saturates slightly before the faces. Example: size.z 10 gives a span of 9; z -4.5
    /// yields 0, z 0 yields 0.5, z 4.5 yields 1, and z 5 is clamped to 1.
    /// </summary>
    private void CheckPosition()
    {
        Vector3 localPosition = transform.InverseTransformPoint(man.player.transform.position);

        value = (localPosition.z + (GetComponent<BoxCollider>().size.z * 0.9f)/2) / (GetComponent<BoxCollider>().size.z * 0.9f);

        if (value > 1) value = 1;
        else if (value < 0) value = 0;

        // previousValue moves only when a change is applied, so small drifts add up until together
        // they cross changeEpsilon.
        if (Mathf.Abs(value - previousValue) >= changeEpsilon)
        {
            applyChange = true;
            previousValue = value;
        }
        else
        {
            applyChange = false;
        }
    }

    /// <summary>
    /// Blends the two gradients with ColorGradientUtils.Lerp and calls ApplyGradientChanges after
    /// each assignment of the fog's gradient.
    /// </summary>
    void LerpFogColor(float t)
    {
        Gradient source;
        Gradient dest;
        if (reverseColors)
        {
            source = finalGradient;
            dest = initialGradient;
        }
        else
        {
            source = initialGradient;
            dest = finalGradient;
        }

        resultGradient = ColorGradientUtils.Lerp(source, dest, t);
        colorfulFog.gradient = resultGradient;
        colorfulFog.ApplyGradientChanges();
    }

    /// <summary>
    /// startDistance is always blended; the mode-specific values are blended only for the fog mode
    /// currently in use, so the other mode's fog fields are left as they were.
    /// </summary>
    void LerpFogParameters(float t)
    {

        float source;
        float dest;
        if (reverseParameters)
        {
            source = finalStartDistance;
            dest = initialStartDistance;
        }
        else
        {
            source = initialStartDistance;
            dest = finalStartDistance;
        }

        resultStartDistance = Mathf.Lerp(source, dest, t);
        colorfulFog.startDistance = resultStartDistance;
        if (colorfulFog.fogMode.Equals(FogMode.Linear))
        {
            float source1;
            float dest1;
            float source2;
            float dest2;

            if (reverseParameters)
            {
                source1 = finalFogStart;
                source2 = finalFogEnd;
                dest1 = initialFogStart;
                dest2 = initialFogEnd;
            }
            else
            {
                source1 = initialFogStart;
                source2 = initialFogEnd;
                dest1 = finalFogStart;
                dest2 = finalFogEnd;
            }

            resultFogStart = Mathf.Lerp(source1, dest1, t);
            resultFogEnd = Mathf.Lerp(source2, dest2, t);

            // Linear start and end are kept between the camera's near and far clip planes; this
            // branch needs cam from Start.
            if (resultFogStart < cam.nearClipPlane) {
                resultFogStart = cam.nearClipPlane; //forcing set minimum to camera near clipping plane
            }

            if (resultFogEnd < cam.nearClipPlane) {
                resultFogEnd = cam.nearClipPlane; //forcing set minimum to camera near clipping plane
            }

            if (resultFogStart > cam.farClipPlane) {
                resultFogStart = cam.farClipPlane; //forcing set maximum to camera far clipping plane
            }

            if (resultFogEnd > cam.farClipPlane) {
                resultFogEnd = cam.farClipPlane; //forcing set maximum to camera far clipping plane
            }

            colorfulFog.fogStart = resultFogStart;
            colorfulFog.fogEnd = resultFogEnd;
        }
        else if (colorfulFog.fogMode.Equals(FogMode.Exponential) || colorfulFog.fogMode.Equals(FogMode.ExponentialSquared)) {
            float source1;
            float dest1;

            if (reverseParameters)
            {
                source1 = finalDensity;
                dest1 = initialDensity;
            }
            else
            {
                source1 = initialDensity;
                dest1 = finalDensity;
            }
            // Density is written without clamping; the inspector ranges keep both ends within
            // 0..1.
            resultDensity = Mathf.Lerp(source1, dest1, t);
            colorfulFog.fogDensity = resultDensity;
        }        
    }
}
