// Stand-in for UnityEngine.Material and MaterialPropertyBlock (Unity rendering: plain holders of the values set, nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Values are kept by property id (Shader.PropertyToID), so a name and its id reach the same value.
    /// A property never set reads as zero, as on a shader without that property.</summary>
    public class Material : Object
    {
        private static readonly int ColorId = Shader.PropertyToID("_Color");
        private static readonly int MainTexId = Shader.PropertyToID("_MainTex");

        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        private readonly Dictionary<int, Vector2> textureOffsets = new Dictionary<int, Vector2>();
        private readonly HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>A copy of the source's shader, name, values and keywords.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<int, float>(source.floats);
            colors = new Dictionary<int, Color>(source.colors);
            vectors = new Dictionary<int, Vector4>(source.vectors);
            textureOffsets = new Dictionary<int, Vector2>(source.textureOffsets);
            keywords = new HashSet<string>(source.keywords);
        }

        public Shader shader { get; set; }

        public Color color { get => GetColor(ColorId); set => SetColor(ColorId, value); }

        public Vector2 mainTextureOffset { get => GetTextureOffset(MainTexId); set => SetTextureOffset(MainTexId, value); }

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float v) ? v : 0f;

        /// <summary>Kept as a float, as the engine does.</summary>
        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetInt(int nameID, int value) => SetFloat(nameID, value);

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => colors[nameID] = value;
        private Color GetColor(int nameID) => colors.TryGetValue(nameID, out Color c) ? c : default;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));

        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
        public void SetVector(int nameID, Vector4 value) => vectors[nameID] = value;

        public void SetTextureOffset(string name, Vector2 value) => SetTextureOffset(Shader.PropertyToID(name), value);
        public void SetTextureOffset(int nameID, Vector2 value) => textureOffsets[nameID] = value;
        private Vector2 GetTextureOffset(int nameID) => textureOffsets.TryGetValue(nameID, out Vector2 v) ? v : default;

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
    }

    /// <summary>Stand-in for UnityEngine.MaterialPropertyBlock: values kept by property id, nothing is drawn.</summary>
    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public void SetFloat(string name, float value) => floats[Shader.PropertyToID(name)] = value;
        public float GetFloat(string name) => floats.TryGetValue(Shader.PropertyToID(name), out float v) ? v : 0f;
    }
}
