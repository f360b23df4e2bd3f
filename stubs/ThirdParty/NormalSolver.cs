// Stand-in for the NormalSolver helper script (third-party mesh utility: recalculates a mesh's normals for real).
using System.Collections.Generic;
using UnityEngine;

public static class NormalSolver
{
    /// <summary>
    /// Recalculates the mesh's normals, smoothing across triangles that meet at the same position (even through
    /// distinct vertices) when their face normals are at most angle degrees apart; at 0 only faces with the same
    /// normal are smoothed together.
    /// </summary>
    public static void RecalculateNormals(Mesh mesh, float angle)
    {
        Vector3[] vertices = mesh.vertices;
        int[] triangles = mesh.triangles;
        float cosThreshold = Mathf.Cos(angle * Mathf.Deg2Rad) - 1e-5f;

        int triangleCount = triangles.Length / 3;
        var faceNormals = new Vector3[triangleCount];
        var byPosition = new Dictionary<(float, float, float), List<int>>();
        for (int t = 0; t < triangleCount; t++)
        {
            Vector3 p0 = vertices[triangles[t * 3]];
            Vector3 p1 = vertices[triangles[t * 3 + 1]];
            Vector3 p2 = vertices[triangles[t * 3 + 2]];
            faceNormals[t] = Vector3.Cross(p1 - p0, p2 - p0).normalized;
            for (int corner = 0; corner < 3; corner++)
            {
                Vector3 p = vertices[triangles[t * 3 + corner]];
                var position = (p.x, p.y, p.z);
                if (!byPosition.TryGetValue(position, out List<int> faces))
                {
                    faces = new List<int>();
                    byPosition[position] = faces;
                }
                if (!faces.Contains(t))
                {
                    faces.Add(t);
                }
            }
        }

        // Each corner takes the sum of the face normals at its position that are within the angle of its own face;
        // a vertex shared by several triangles adds up its corners.
        var normals = new Vector3[vertices.Length];
        for (int t = 0; t < triangleCount; t++)
        {
            for (int corner = 0; corner < 3; corner++)
            {
                int vertex = triangles[t * 3 + corner];
                Vector3 p = vertices[vertex];
                Vector3 sum = Vector3.zero;
                foreach (int other in byPosition[(p.x, p.y, p.z)])
                {
                    if (Vector3.Dot(faceNormals[t], faceNormals[other]) >= cosThreshold)
                    {
                        sum += faceNormals[other];
                    }
                }
                normals[vertex] += sum.normalized;
            }
        }
        for (int i = 0; i < normals.Length; i++)
        {
            normals[i] = normals[i].normalized;
        }
        mesh.normals = normals;
    }
}
