// Stand-in for the NormalSolver helper script (third-party mesh utility: plain holder; nothing reads the normals here).
using UnityEngine;

public static class NormalSolver
{
    /// <summary>Recalculates the mesh's normals, smoothing where faces meet within angle degrees; nothing is drawn here.</summary>
    public static void RecalculateNormals(Mesh mesh, float angle)
    {
    }
}
