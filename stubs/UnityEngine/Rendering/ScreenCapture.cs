// Stand-in for UnityEngine.ScreenCapture (Unity screenshots: a blank placeholder image, nothing is rendered).
using System;
using System.IO;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        /// <summary>Writes a black PNG of the screen's size times superSize to the path.</summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            int factor = Math.Max(1, superSize);
            File.WriteAllBytes(filename, BlankPng.Encode(Screen.width * factor, Screen.height * factor));
        }
    }
}
