// Stand-in for UnityEngine.Renderer and MeshRenderer (Unity rendering: plain holders of their state, nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] materialList = new Material[0];
        // Copies this renderer made for itself; a clone of the object starts without any and makes its own.
        private readonly HashSet<Material> ownCopies = new HashSet<Material>();

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;

        /// <summary>The first material as this renderer's own copy: the first read replaces a shared material with a copy, as the engine does.</summary>
        public Material material
        {
            get => materialList.Length == 0 ? null : OwnCopy(0);
            set => sharedMaterial = value;
        }

        /// <summary>All materials as this renderer's own copies (see material).</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < materialList.Length; i++) OwnCopy(i);
                return (Material[])materialList.Clone();
            }
            set => sharedMaterials = value;
        }

        public Material sharedMaterial
        {
            get => materialList.Length == 0 ? null : materialList[0];
            set
            {
                if (materialList.Length == 0) materialList = new Material[1];
                materialList[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])materialList.Clone();
            set => materialList = value == null ? new Material[0] : (Material[])value.Clone();
        }

        private Material OwnCopy(int index)
        {
            Material shared = materialList[index];
            if (shared == null || ownCopies.Contains(shared)) return shared;
            var copy = new Material(shared) { name = shared.name + " (Instance)" };
            ownCopies.Add(copy);
            materialList[index] = copy;
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
