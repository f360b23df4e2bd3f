// Stand-in for UnityEngine.LayerMask (Unity engine maths; no Unity available here).
using System;

namespace UnityEngine
{
    // Bit mask of layers (bit n set = layer n). Layer names come from a fixed table: Unity's built-in
    // layers (the game's own layers are used by number only).
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        private static readonly string[] LayerNames = BuildLayerNames();

        private static string[] BuildLayerNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // Layer index of the name, or -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            if (layerName == null) return -1;
            for (int i = 0; i < LayerNames.Length; i++)
            {
                if (LayerNames[i] == layerName) return i;
            }
            return -1;
        }

        // Name of the layer, or "" when the layer has no name.
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= LayerNames.Length) return "";
            return LayerNames[layer] ?? "";
        }

        // Mask with the bits of the named layers; unknown names are skipped.
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
