using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Launches the game as the engine does: registers the build scenes, loads scene 0 and runs the frame loop at 60 frames
    /// a second until Application.Quit. Each line typed on standard input names a key (a KeyCode name such as DownArrow,
    /// Return, Escape, Space, W) that is pressed for one frame, or holds it ("hold W") until it is let go ("release W").
    /// Scene loads and the selected menu item are printed.
    /// </summary>
    public static class Program
    {
        /// <summary>Frames between two typed keys, so that the menus see each key as a separate press.</summary>
        private const int FramesBetweenKeys = 12;

        public static void Main(string[] args)
        {
            // Each typed key with what to do with it: press for a frame (null), hold (true) or let go (false).
            var keys = new ConcurrentQueue<(KeyCode, bool?)>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    bool? hold = words.Length == 2 && words[0] == "hold" ? true : words.Length == 2 && words[0] == "release" ? false : null;
                    if ((words.Length == 1 || hold != null) && Enum.TryParse(words[words.Length - 1], true, out KeyCode key)) keys.Enqueue((key, hold));
                    else if (words.Length > 0) Console.WriteLine("Unknown key: " + line.Trim());
                }
            }) { IsBackground = true };
            reader.Start();

            int lastKeyFrame = -FramesBetweenKeys;
            EngineLoop.BeforeFrame += () =>
            {
                if (Time.frameCount - lastKeyFrame >= FramesBetweenKeys && keys.TryDequeue(out (KeyCode key, bool? hold) typed))
                {
                    if (typed.hold == null) InputDevices.Press(typed.key);
                    else InputDevices.SetKey(typed.key, typed.hold.Value);
                    lastKeyFrame = Time.frameCount;
                }
            };
            Start();

            GameObject shown = null;
            var clock = Stopwatch.StartNew();
            for (long frame = 1; !EngineLoop.QuitRequested; frame++)
            {
                EngineLoop.Frame();
                GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
                if (selected != shown && selected != null) Console.WriteLine("Selected: " + selected.name + Label(selected));
                shown = selected;
                long wait = (long)(frame * 1000 / 60.0) - clock.ElapsedMilliseconds;
                if (wait > 0) Thread.Sleep((int)wait);
            }
            Console.WriteLine("Quit");
        }

        /// <summary>The text the selected item shows, as the screen would.</summary>
        private static string Label(GameObject selected)
        {
            UnityEngine.UI.Text text = selected.GetComponentInChildren<UnityEngine.UI.Text>();
            return text != null && text.text.Length > 0 ? " (" + text.text + ")" : "";
        }

        /// <summary>Registers the scenes and loads scene 0, as the engine does at launch.</summary>
        public static void Start()
        {
            // The project's physics settings: casts do not hit trigger volumes (the player walks into items, switches and ends).
            Physics.queriesHitTriggers = false;
            BuildScenes.Register();
            SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Scene loaded: " + scene.buildIndex + " " + scene.name);
            SceneManager.LoadScene(0);
        }
    }
}
