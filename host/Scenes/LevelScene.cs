using UnityEngine;

namespace Host
{
    /// <summary>Build scenes 3 to 11: a playable level (player, camera, spawn points, scene setup).</summary>
    public static class LevelScene
    {
        public static void Build(int buildIndex)
        {
            Kit.Go("Level " + buildIndex);
        }
    }
}
