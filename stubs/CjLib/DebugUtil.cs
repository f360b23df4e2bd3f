// Stand-in for CjLib's DebugUtil (debug-drawing library: the drawing calls the game makes, as no-ops; nothing is drawn).
using UnityEngine;

namespace CjLib
{
    public static class DebugUtil
    {
        public static void DrawSphere(Vector3 center, float radius, int latSegments, int longSegments, Color color) { }
    }
}
