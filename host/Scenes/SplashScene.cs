/*
 * Builds the splash scene: a main camera, a canvas, and a SplashScreenManager whose two localized
 * messages are labels on that canvas, along with its colours and speed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>Build scene 1: the splash screen's camera and messages.</summary>
    public static class SplashScene
    {
        public static void Build()
        {
            Kit.MainCamera();
            Transform canvas = Kit.Add<Canvas>("Splash Canvas").transform;
            SplashScreenManager splash = Kit.Add<SplashScreenManager>("Splash Screen Manager");
            splash.messageObjects = new[]
            {
                Kit.LocalizedLabel("Publisher Message", canvas, "splash_publisher").gameObject,
                Kit.LocalizedLabel("Developer Message", canvas, "splash_developer").gameObject,
            };
            // One flag per entry of messageObjects; a new bool array starts all false.
            splash.messagesToSkipOnConsole = new bool[2];
            // White with alpha 0, so the start colour is fully transparent.
            splash.startColor = new Color(1f, 1f, 1f, 0f);
            splash.endColor = Color.white;
            splash.backgroundColor = Color.black;
            splash.speed = 1f;
        }
    }
}
