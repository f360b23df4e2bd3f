using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
[PostProcess(typeof(AMDepthOfFieldRenderer), PostProcessEvent.AfterStack, "AM/Depth Of Field", true)]
public sealed class AMDepthOfField : PostProcessEffectSettings
{
    [Tooltip("Distance to the point of focus; what lies nearer or farther gets blurred.")]
    public FloatParameter focusDistance = new FloatParameter { value = 10f };
}

public sealed class AMDepthOfFieldRenderer : PostProcessEffectRenderer<AMDepthOfField>
{
    public override void Render(PostProcessRenderContext context)
    {
        // Shader.Find only sees shaders included in the build, so this shader must be in the build
        // or it is missing at runtime.
        var sheet = context.propertySheets.Get(Shader.Find("Hidden/AM/DepthOfField"));
        sheet.properties.SetFloat("_FocusDistance", settings.focusDistance);
        // Pass 0 of the shader blurs each pixel by how far its depth lies from _FocusDistance.
        RuntimeUtilities.BlitFullscreenTriangle(context.command, context.source, context.destination, sheet, 0);
    }
}
