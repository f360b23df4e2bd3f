// Stand-in for UnityEngine.Resources (Unity asset loading). There are no asset files here, so nothing is found.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The game's assets (models, sounds, voice clips) are not available here: always null, as the engine gives for a missing path.</summary>
        public static Object Load(string path, Type systemTypeInstance) => null;
    }
}
