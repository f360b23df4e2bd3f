// Stand-in for UnityEngine.Input and KeyCode, reading one keyboard and one gamepad (InputDevices) that the host feeds each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Quote = 39, Comma = 44, Minus = 45,
        Period = 46, Slash = 47, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Semicolon = 59,
        Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPeriod, KeypadDivide,
        KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
        JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13,
        JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
    }

    /// <summary>Not Unity API: the one keyboard (with mouse buttons and the mouse's movement) and the one gamepad that the host
    /// feeds. Pad buttons are the JoystickButton key codes; pad axes are numbered (0 left stick x, 1 left stick y, 2 right stick
    /// x, 3 right stick y, 4 left trigger, 5 right trigger).</summary>
    public static class InputDevices
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>();
        private static readonly float[] padAxes = new float[6];
        private static Vector2 mouseDelta;

        public static bool GamepadConnected { get; set; }

        /// <summary>Presses the key for the coming frame only: down this frame, up the next.</summary>
        public static void Press(KeyCode key)
        {
            SetKey(key, true);
            tapped.Add(key);
        }

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed && held.Remove(key)) up.Add(key);
        }

        public static void SetPadAxis(int axis, float value) => padAxes[axis] = Mathf.Clamp(value, -1f, 1f);

        public static float GetPadAxis(int axis) => padAxes[axis];

        /// <summary>Moves the mouse by this much during the coming frame only.</summary>
        public static void MoveMouse(Vector2 delta) => mouseDelta = delta;

        /// <summary>How far the mouse moves this frame.</summary>
        public static Vector2 MouseDelta => mouseDelta;

        public static bool IsHeld(KeyCode key) => held.Contains(key);
        public static bool WentDown(KeyCode key) => down.Contains(key);
        public static bool WentUp(KeyCode key) => up.Contains(key);
        public static bool AnyDown => down.Count > 0;
        public static IEnumerable<KeyCode> HeldKeys => held;

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode key in tapped)
                if (held.Remove(key)) up.Add(key);
            tapped.Clear();
            mouseDelta = Vector2.zero;
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            tapped.Clear();
            for (int i = 0; i < padAxes.Length; i++) padAxes[i] = 0f;
            mouseDelta = Vector2.zero;
            GamepadConnected = false;
        }
    }

    public static class Input
    {

        public static bool GetKey(KeyCode key) => InputDevices.IsHeld(key);
        public static bool GetKeyDown(KeyCode key) => InputDevices.WentDown(key);
        public static bool GetMouseButton(int button) => InputDevices.IsHeld(KeyCode.Mouse0 + button);

        /// <summary>The default input axes: Horizontal and Vertical from the arrows, WASD and the left stick; the mouse does not move.</summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Mathf.Clamp(Keys(KeyCode.RightArrow, KeyCode.D) - Keys(KeyCode.LeftArrow, KeyCode.A) + InputDevices.GetPadAxis(0), -1f, 1f);
                case "Vertical": return Mathf.Clamp(Keys(KeyCode.UpArrow, KeyCode.W) - Keys(KeyCode.DownArrow, KeyCode.S) + InputDevices.GetPadAxis(1), -1f, 1f);
                default: return 0f;
            }
        }

        private static float Keys(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;

        internal static void EndFrame() => InputDevices.EndFrame();

        internal static void Reset() => InputDevices.Reset();
    }
}
