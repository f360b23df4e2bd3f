using Slate;
using UnityEngine;

namespace Host
{
    internal static class LevelPlatforms
    {
        public static void Build(SceneMiniSetup setup, Cutscene[] story)
        {
        }
    }
}
