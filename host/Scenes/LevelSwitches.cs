using Slate;
using UnityEngine;

namespace Host
{
    internal static class LevelSwitches
    {
        public static void Build(SceneMiniSetup setup, Cutscene[] story)
        {
        }
    }
}
