using Slate;
using UnityEngine;

namespace Host
{
    internal static class LevelEnemies
    {
        public static void Build(SceneMiniSetup setup, Cutscene[] story)
        {
        }
    }
}
