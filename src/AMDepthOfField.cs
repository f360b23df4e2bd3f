/*
 * Post-processing effect settings holding a single value, the focus distance, which defaults to
 * 10.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
public sealed class AMDepthOfField : PostProcessEffectSettings
{
    [Tooltip("Distance to the point of focus; what lies nearer or farther gets blurred.")]
    public FloatParameter focusDistance = new FloatParameter { value = 10f };
}
