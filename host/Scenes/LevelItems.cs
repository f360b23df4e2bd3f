using Slate;
using UnityEngine;

namespace Host
{
    internal static class LevelItems
    {
        public static void Build(SceneMiniSetup setup, Cutscene[] story)
        {
        }
    }
}
