// Stand-in for Slate's DirectorGUI (Slate cutscene sequencer: keeps the subtitles of the current frame; nothing is drawn).
using UnityEngine;

namespace Slate
{
    /// <summary>
    /// The cutscene overlay. Clips call UpdateSubtitles each frame they show a line; a playing cutscene clears the
    /// line at the start of each of its frames and when it stops, so a line shows only while a clip keeps it.
    /// </summary>
    public static class DirectorGUI
    {
        public static string subtitlesText { get; private set; }
        public static Color subtitlesColor { get; private set; }

        public static void UpdateSubtitles(string text, Color color)
        {
            subtitlesText = text;
            subtitlesColor = color;
        }

        internal static void ClearSubtitles()
        {
            subtitlesText = null;
        }
    }
}
