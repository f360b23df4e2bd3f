using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Launches the game as the engine does: registers the build scenes, loads scene 0 and runs the frame loop at 60 frames
    /// a second until Application.Quit. Each line typed on standard input is one input: a key (a KeyCode name such as
    /// DownArrow, Return, Escape, Space, W) pressed for one frame, or held ("hold W") until it is let go ("release W"); the
    /// gamepad plugged in or out ("pad connect", "pad disconnect"), a pad button ("pad A") or a stick or trigger pushed
    /// ("pad LeftStick 0 1", "pad RightTrigger 1") for one frame, or held and let go the same way ("hold pad A",
    /// "release pad LeftStick"); the mouse moved during a frame ("mouse 5 0"); the Steam overlay opened or closed
    /// ("overlay on", "overlay off"). Scene loads and the selected menu item are printed.
    /// </summary>
    public static class Program
    {
        /// <summary>Frames between two typed keys, so that the menus see each key as a separate press.</summary>
        private const int FramesBetweenKeys = 12;

        /// <summary>The pad's buttons by name, in the order of their JoystickButton key codes.</summary>
        private static readonly string[] PadButtons = { "A", "B", "X", "Y", "LB", "RB", "Back", "Start", "LS", "RS", "Up", "Right", "Down", "Left" };

        /// <summary>The pad's sticks and triggers by name, with their first axis (a stick's y follows its x).</summary>
        private static readonly (string name, int axis, int count)[] PadAxes =
            { ("LeftStick", 0, 2), ("RightStick", 2, 2), ("LeftTrigger", 4, 1), ("RightTrigger", 5, 1) };

        /// <summary>What ends a one-frame input at the next frame (a stick pushed for a frame goes back to rest).</summary>
        private static Action nextFrame;

        public static void Main(string[] args)
        {
            // Each typed input, as what it does at its frame.
            var inputs = new ConcurrentQueue<Action>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    Action input = Parse(line.Trim());
                    if (input != null) inputs.Enqueue(input);
                    else if (line.Trim().Length > 0) Console.WriteLine("Unknown input: " + line.Trim());
                }
            }) { IsBackground = true };
            reader.Start();

            int lastKeyFrame = -FramesBetweenKeys;
            EngineLoop.BeforeFrame += () =>
            {
                Action ending = nextFrame;
                nextFrame = null;
                ending?.Invoke();
                if (Time.frameCount - lastKeyFrame >= FramesBetweenKeys && inputs.TryDequeue(out Action input))
                {
                    input();
                    lastKeyFrame = Time.frameCount;
                }
            };
            Start();

            string shown = null;
            var clock = Stopwatch.StartNew();
            for (long frame = 1; !EngineLoop.QuitRequested; frame++)
            {
                EngineLoop.Frame();
                GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
                // Printed again when the selection, or its label or value text, changes.
                string line = selected != null ? "Selected: " + selected.name + Label(selected) : null;
                if (line != shown && line != null) Console.WriteLine(line);
                shown = line;
                long wait = (long)(frame * 1000 / 60.0) - clock.ElapsedMilliseconds;
                if (wait > 0) Thread.Sleep((int)wait);
            }
            Console.WriteLine("Quit");
        }

        /// <summary>What a typed line does, or null when it names no input.</summary>
        private static Action Parse(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Pressed for a frame (null), held (true) or let go (false).
            bool? hold = words.Length > 1 && words[0] == "hold" ? true : words.Length > 1 && words[0] == "release" ? false : null;
            if (hold != null) words = words[1..];
            if (words.Length == 0) return null;
            if (words[0] == "pad") return Pad(words[1..], hold);
            if (hold == null && words.Length == 3 && words[0] == "mouse" && Number(words[1], out float x) && Number(words[2], out float y))
                return () => InputDevices.MoveMouse(new Vector2(x, y));
            if (hold == null && words.Length == 2 && words[0] == "overlay" && (words[1] == "on" || words[1] == "off"))
                return () => SteamAPI.RaiseGameOverlayActivated(words[1] == "on");
            return words.Length == 1 && Enum.TryParse(words[0], true, out KeyCode key) ? Key(key, hold) : null;
        }

        private static Action Key(KeyCode key, bool? hold)
            => hold == null ? () => InputDevices.Press(key) : () => InputDevices.SetKey(key, hold.Value);

        /// <summary>A pad line: connect or disconnect, a button by name, or a stick or trigger with its values (none to let go).</summary>
        private static Action Pad(string[] words, bool? hold)
        {
            if (words.Length == 0) return null;
            if (words.Length == 1 && hold == null && (words[0] == "connect" || words[0] == "disconnect"))
                return () => InputDevices.GamepadConnected = words[0] == "connect";
            int button = Array.FindIndex(PadButtons, b => string.Equals(b, words[0], StringComparison.OrdinalIgnoreCase));
            if (button >= 0) return words.Length == 1 ? Key(KeyCode.JoystickButton0 + button, hold) : null;
            int a = Array.FindIndex(PadAxes, p => string.Equals(p.name, words[0], StringComparison.OrdinalIgnoreCase));
            if (a < 0) return null;
            (string _, int axis, int count) = PadAxes[a];
            var values = new float[count];
            if (words.Length != (hold == false ? 1 : count + 1)) return null;
            for (int i = 1; i < words.Length; i++)
                if (!Number(words[i], out values[i - 1])) return null;
            return () =>
            {
                for (int i = 0; i < count; i++) InputDevices.SetPadAxis(axis + i, values[i]);
                if (hold == null) nextFrame = () => { for (int i = 0; i < count; i++) InputDevices.SetPadAxis(axis + i, 0f); };
            };
        }

        private static bool Number(string word, out float value) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        /// <summary>The text the selected item shows, as the screen would: a row's value text, else its first text.</summary>
        private static string Label(GameObject selected)
        {
            UnityEngine.UI.Text text = (selected.transform.Find("Value Text") ?? selected.transform).GetComponentInChildren<UnityEngine.UI.Text>();
            return text != null && text.text.Length > 0 ? " (" + text.text + ")" : "";
        }

        /// <summary>Registers the scenes and loads scene 0, as the engine does at launch.</summary>
        public static void Start()
        {
            // The project's physics settings: casts do not hit trigger volumes (the player walks into items, switches and ends).
            Physics.queriesHitTriggers = false;
            BuildScenes.Register();
            SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Scene loaded: " + scene.buildIndex + " " + scene.name);
            SceneManager.LoadScene((int)LevelsManager.SceneNames.GlobalScene);
        }
    }
}
