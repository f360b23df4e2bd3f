// Stand-in for Rewired's Controller, Keyboard, Mouse and Joystick (Rewired input library: the host's one keyboard, mouse and gamepad, read through InputDevices).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Rewired
{
    /// <summary>One element (key, button or axis) of a controller.</summary>
    public sealed class ControllerElementIdentifier
    {
        internal ControllerElementIdentifier(int id, string name, ControllerElementType elementType)
        {
            this.id = id;
            this.name = name;
            this.elementType = elementType;
        }

        public int id { get; }
        public string name { get; }
        internal ControllerElementType elementType { get; }
    }

    /// <summary>A device of the player, with its maps (one per map category).</summary>
    public abstract class Controller
    {
        internal readonly List<ControllerMap> maps = new List<ControllerMap>();

        internal Controller(int id, ControllerType type, string hardwareIdentifier, IList<ControllerElementIdentifier> elements)
        {
            this.id = id;
            this.type = type;
            this.hardwareIdentifier = hardwareIdentifier;
            ElementIdentifiers = elements;
        }

        public int id { get; }
        public ControllerType type { get; }
        public string hardwareIdentifier { get; }
        public IList<ControllerElementIdentifier> ElementIdentifiers { get; }

        public ControllerElementIdentifier GetElementIdentifierById(int elementIdentifierId)
            => ElementIdentifiers.FirstOrDefault(e => e.id == elementIdentifierId);

        /// <summary>The element's value: 0 or 1 for a button, -1..1 (0..1 for a trigger) for an axis.</summary>
        internal abstract float Value(int elementId);
        internal abstract bool Pressed(int elementId);
        internal abstract bool WentDown(int elementId);
        internal abstract bool WentUp(int elementId);

        /// <summary>True while any element is in use (what makes a controller the last active one).</summary>
        internal abstract bool active { get; }

        /// <summary>Called once a frame, before the player's actions are computed.</summary>
        internal virtual void Snapshot() { }

        internal void AddMap(ControllerMap map)
        {
            int i = maps.FindIndex(m => m.categoryId == map.categoryId && m.layoutId == map.layoutId);
            if (i >= 0) maps[i] = map;
            else maps.Add(map);
        }
    }

    /// <summary>The keyboard. Its element identifier ids are the KeyCode values (0, KeyCode.None, is no key).</summary>
    public sealed class Keyboard : Controller
    {
        private static readonly ControllerElementIdentifier[] keys = Enum.GetValues<KeyCode>()
            .Where(k => k > KeyCode.None && k < KeyCode.Mouse0)
            .Select(k => new ControllerElementIdentifier((int)k, Regex.Replace(k.ToString(), "(?<=[a-z])(?=[A-Z])", " "), ControllerElementType.Button))
            .ToArray();

        internal Keyboard() : base(0, ControllerType.Keyboard, "Keyboard", Array.AsReadOnly(keys)) { }

        internal override float Value(int elementId) => Pressed(elementId) ? 1f : 0f;
        internal override bool Pressed(int elementId) => InputDevices.IsHeld((KeyCode)elementId);
        internal override bool WentDown(int elementId) => InputDevices.WentDown((KeyCode)elementId);
        internal override bool WentUp(int elementId) => InputDevices.WentUp((KeyCode)elementId);
        internal override bool active => InputDevices.HeldKeys.Any(k => k > KeyCode.None && k < KeyCode.Mouse0);
    }

    /// <summary>The mouse: its two axes (0 horizontal, 1 vertical) give how far it moves this frame.</summary>
    public sealed class Mouse : Controller
    {
        private static readonly ControllerElementIdentifier[] axes =
        {
            new ControllerElementIdentifier(0, "Mouse Horizontal", ControllerElementType.Axis),
            new ControllerElementIdentifier(1, "Mouse Vertical", ControllerElementType.Axis)
        };

        internal Mouse() : base(0, ControllerType.Mouse, "Mouse", Array.AsReadOnly(axes)) { }

        internal override float Value(int elementId) => elementId == 0 ? InputDevices.MouseDelta.x : elementId == 1 ? InputDevices.MouseDelta.y : 0f;
        internal override bool Pressed(int elementId) => Value(elementId) != 0f;
        internal override bool WentDown(int elementId) => Pressed(elementId);
        internal override bool WentUp(int elementId) => false;
        internal override bool active => InputDevices.MouseDelta != Vector2.zero;
    }

    /// <summary>The gamepad. Elements 0-5 are the host's pad axes (left stick x/y, right stick x/y, left and right trigger);
    /// elements 6-19 are pad buttons 0-13: A, B, X, Y, left and right shoulder, Back, Start, left and right stick press,
    /// d-pad up, right, down, left. An axis counts as pressed beyond half way. Vibration is kept as state.</summary>
    public sealed class Joystick : Controller
    {
        private const int AxisCount = 6;
        private const float PressThreshold = 0.5f;

        private static readonly ControllerElementIdentifier[] elements = new[]
            {
                "Left Stick X", "Left Stick Y", "Right Stick X", "Right Stick Y", "Left Trigger", "Right Trigger",
                "A", "B", "X", "Y", "Left Shoulder", "Right Shoulder", "Back", "Start", "Left Stick Button", "Right Stick Button",
                "D-Pad Up", "D-Pad Right", "D-Pad Down", "D-Pad Left"
            }
            .Select((name, i) => new ControllerElementIdentifier(i, name, i < AxisCount ? ControllerElementType.Axis : ControllerElementType.Button))
            .ToArray();

        private readonly float[] axes = new float[AxisCount];
        private readonly float[] previousAxes = new float[AxisCount];
        private readonly float[] vibration = new float[2];

        internal Joystick() : base(0, ControllerType.Joystick, "Gamepad", Array.AsReadOnly(elements)) { }

        public bool supportsVibration => true;
        public int vibrationMotorCount => vibration.Length;

        /// <summary>Sets a motor's level (0..1); it stays until changed or stopped.</summary>
        public void SetVibration(int motorIndex, float motorLevel)
        {
            if (motorIndex >= 0 && motorIndex < vibration.Length) vibration[motorIndex] = Mathf.Clamp01(motorLevel);
        }

        public float GetVibration(int motorIndex) => motorIndex >= 0 && motorIndex < vibration.Length ? vibration[motorIndex] : 0f;

        public void StopVibration() => Array.Clear(vibration);

        internal override void Snapshot()
        {
            Array.Copy(axes, previousAxes, AxisCount);
            for (int i = 0; i < AxisCount; i++) axes[i] = InputDevices.GetPadAxis(i);
        }

        private static KeyCode Button(int elementId) => KeyCode.JoystickButton0 + (elementId - AxisCount);

        internal override float Value(int elementId) => elementId < AxisCount ? axes[elementId] : Pressed(elementId) ? 1f : 0f;

        internal override bool Pressed(int elementId)
            => elementId < AxisCount ? Mathf.Abs(axes[elementId]) > PressThreshold : InputDevices.IsHeld(Button(elementId));

        internal override bool WentDown(int elementId)
            => elementId < AxisCount ? Pressed(elementId) && Mathf.Abs(previousAxes[elementId]) <= PressThreshold : InputDevices.WentDown(Button(elementId));

        internal override bool WentUp(int elementId)
            => elementId < AxisCount ? !Pressed(elementId) && Mathf.Abs(previousAxes[elementId]) > PressThreshold : InputDevices.WentUp(Button(elementId));

        internal override bool active => elements.Any(e => Pressed(e.id));
    }
}
