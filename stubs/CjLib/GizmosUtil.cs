// Stand-in for CjLib's GizmosUtil (gizmo-drawing library: the drawing calls the game makes, as no-ops; nothing is drawn).
using UnityEngine;

namespace CjLib
{
    public static class GizmosUtil
    {
        public enum Style
        {
            Wireframe,
            SolidColor,
            FlatShaded,
            SmoothShaded
        }

        public static void DrawLine(Vector3 v0, Vector3 v1, Color color) { }

        public static void DrawSphere(Vector3 center, float radius, int latSegments, int longSegments, Color color, Style style) { }

        public static void DrawCylinder(Vector3 center, Quaternion rotation, float height, float radius, int numSegments, Color color, Style style) { }
    }
}
