// Stand-in for Slate's DirectorGUI (Slate cutscene sequencer: the cutscene overlay; nothing is drawn).
using UnityEngine;

namespace Slate
{
    public static class DirectorGUI
    {
        /// <summary>Clips call this each frame they show a line; nothing is drawn, so the line is not kept.</summary>
        public static void UpdateSubtitles(string text, Color color)
        {
        }
    }
}
