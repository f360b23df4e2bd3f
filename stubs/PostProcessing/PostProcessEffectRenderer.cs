// Stand-in for Unity's post-processing package: the effect renderer, render context, property sheets and RuntimeUtilities (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public abstract class PostProcessEffectRenderer<T> where T : PostProcessEffectSettings
    {
        public T settings { get; internal set; }

        public abstract void Render(PostProcessRenderContext context);
    }

    public sealed class PostProcessRenderContext
    {
        public CommandBuffer command { get; set; }
        public RenderTargetIdentifier source { get; set; }
        public RenderTargetIdentifier destination { get; set; }
        public PropertySheetFactory propertySheets { get; set; } = new PropertySheetFactory();
    }

    public sealed class PropertySheetFactory
    {
        private readonly Dictionary<Shader, PropertySheet> sheets = new Dictionary<Shader, PropertySheet>();

        /// <summary>The one sheet kept for that shader.</summary>
        public PropertySheet Get(Shader shader)
        {
            if (!sheets.TryGetValue(shader, out PropertySheet sheet))
            {
                sheet = new PropertySheet();
                sheets[shader] = sheet;
            }
            return sheet;
        }
    }

    public sealed class PropertySheet
    {
        internal PropertySheet() { }

        public MaterialPropertyBlock properties { get; } = new MaterialPropertyBlock();
    }

    public static class RuntimeUtilities
    {
        /// <summary>Nothing is drawn.</summary>
        public static void BlitFullscreenTriangle(CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination, PropertySheet propertySheet, int pass, bool clear = false, Rect? viewport = null) { }

        /// <summary>Destroys the volume component, with its profile and that profile's effects if asked, and its game object if asked.</summary>
        public static void DestroyVolume(PostProcessVolume volume, bool destroyProfile, bool destroyGameObject = false)
        {
            if (volume == null) return;
            if (destroyProfile && volume.profileRef != null)
            {
                foreach (PostProcessEffectSettings effect in volume.profileRef.settings) Object.Destroy(effect);
                Object.Destroy(volume.profileRef);
            }
            GameObject owner = volume.gameObject;
            Object.Destroy(volume);
            if (destroyGameObject) Object.Destroy(owner);
        }
    }
}
