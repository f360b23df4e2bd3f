// Stand-in for UnityEngine.Mesh and MeshFilter (Unity rendering: plain holders of the mesh data, nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] vertexList = new Vector3[0];
        private Vector3[] normalList = new Vector3[0];
        private int[] triangleList = new int[0];

        public Mesh() { }

        internal Mesh(Mesh source)
        {
            name = source.name + " Instance";
            vertexList = source.vertices;
            normalList = source.normals;
            triangleList = source.triangles;
            bounds = source.bounds;
        }

        /// <summary>Like the engine, the arrays are copied in and out.</summary>
        public Vector3[] vertices { get => (Vector3[])vertexList.Clone(); set => vertexList = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])normalList.Clone(); set => normalList = (Vector3[])value.Clone(); }
        public int[] triangles { get => (int[])triangleList.Clone(); set => triangleList = (int[])value.Clone(); }
        public Bounds bounds { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh meshValue;
        // The copy this filter made for itself; a clone of the object starts without it and makes its own.
        private readonly HashSet<Mesh> ownCopies = new HashSet<Mesh>();

        public Mesh sharedMesh { get => meshValue; set => meshValue = value; }

        /// <summary>This filter's own mesh: the first read replaces a shared mesh with a copy (or an empty mesh when there is none), as the engine does.</summary>
        public Mesh mesh
        {
            get
            {
                if (meshValue == null || !ownCopies.Contains(meshValue))
                {
                    meshValue = meshValue == null ? new Mesh() : new Mesh(meshValue);
                    ownCopies.Add(meshValue);
                }
                return meshValue;
            }
            set => meshValue = value;
        }
    }
}
