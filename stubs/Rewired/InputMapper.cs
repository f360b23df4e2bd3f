// Stand-in for Rewired's InputMapper (Rewired input library: listens for the next key, button or axis of a controller and binds it to an action).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    /// <summary>Start(context) listens on the controller of context.controllerMap. From the next frame on, after the scripts'
    /// Updates, the first element that goes down (and that the options allow) replaces the element of
    /// context.actionElementMapToReplace, or is added to the map as a new binding; listening then ends and InputMappedEvent
    /// is raised. Stop ends listening early.</summary>
    public sealed class InputMapper
    {
        private static InputMapper defaultMapper;
        private readonly Dictionary<int, float> modifierDownTimes = new Dictionary<int, float>();
        private Context context;
        private bool listening;
        private int startFrame;

        private InputMapper() { }

        public static InputMapper Default
        {
            get
            {
                ReInput.EnsureStarted();
                return defaultMapper;
            }
        }

        public Options options { get; } = new Options();

        public event Action<InputMappedEventData> InputMappedEvent;

        internal static void ResetDefault() => defaultMapper = new InputMapper();

        internal static void PollDefault() => defaultMapper?.Poll();

        /// <summary>Starts listening; false (and nothing starts) without a map to bind into.</summary>
        public bool Start(Context context)
        {
            if (context?.controllerMap == null) return false;
            this.context = context;
            listening = true;
            startFrame = Time.frameCount;
            modifierDownTimes.Clear();
            return true;
        }

        public void Stop() => listening = false;

        /// <summary>Stops listening, without events, and removes every event listener.</summary>
        public void Clear()
        {
            listening = false;
            InputMappedEvent = null;
        }

        /// <summary>Removes the event listeners that are methods of this object.</summary>
        public void RemoveEventListeners(object owner)
        {
            InputMappedEvent = Without(InputMappedEvent, owner);
        }

        private static T Without<T>(T handlers, object owner) where T : Delegate
            => handlers == null ? null : (T)Delegate.Combine(handlers.GetInvocationList().Where(d => d.Target != owner).ToArray());

        private void Poll()
        {
            if (!listening || Time.frameCount <= startFrame) return;
            Controller controller = context.controllerMap.controller;
            if (!ReInput.Connected.Contains(controller)) return;
            foreach (ControllerElementIdentifier e in controller.ElementIdentifiers)
            {
                if (!(e.elementType == ControllerElementType.Axis ? options.allowAxes : options.allowButtons)) continue;
                if (!Triggered(controller, e.id)) continue;
                if (options.isElementAllowedCallback != null && !options.isElementAllowedCallback(new ControllerPollingInfo(controller.type, e.id))) continue;
                Map(e.id);
                return;
            }
        }

        /// <summary>An element went down; a modifier key counts once held for holdDurationToMapKeyboardModifierKeyAsPrimary.</summary>
        private bool Triggered(Controller controller, int elementId)
        {
            KeyCode key = (KeyCode)elementId;
            bool modifier = controller is Keyboard && key >= KeyCode.RightShift && key <= KeyCode.LeftAlt;
            if (!modifier) return controller.WentDown(elementId);
            if (!options.allowKeyboardModifierKeyAsPrimary) return false;
            if (controller.WentDown(elementId)) modifierDownTimes[elementId] = Time.unscaledTime;
            return controller.Pressed(elementId) && modifierDownTimes.TryGetValue(elementId, out float since)
                && Time.unscaledTime - since >= options.holdDurationToMapKeyboardModifierKeyAsPrimary;
        }

        private void Map(int elementId)
        {
            listening = false;
            ActionElementMap aem = context.actionElementMapToReplace
                ?? context.controllerMap.Add(context.actionId, elementId, ControllerElementType.Button, Pole.Positive, AxisRange.Full);
            aem.elementIdentifierId = elementId;
            aem.axisRange = AxisRange.Full;
            if (context.actionRange != AxisRange.Full) aem.axisContribution = context.actionRange == AxisRange.Negative ? Pole.Negative : Pole.Positive;
            InputMappedEvent?.Invoke(new InputMappedEventData(aem));
        }

        /// <summary>What to bind: the action, the map to bind into, the direction (Positive or Negative binds a key to that
        /// side of an axis action; Full keeps the replaced binding's direction), and the binding to replace, if any.</summary>
        public sealed class Context
        {
            public int actionId { get; set; }
            public ControllerMap controllerMap { get; set; }
            public AxisRange actionRange { get; set; }
            public ActionElementMap actionElementMapToReplace { get; set; }
        }

        /// <summary>What may be bound. Mouse axes and conflict checks are kept as settings only (the game listens on the
        /// keyboard and the pad only, and conflicts are not looked for).</summary>
        public sealed class Options
        {
            public bool allowAxes { get; set; } = true;
            public bool allowButtons { get; set; } = true;
            public bool allowKeyboardModifierKeyAsPrimary { get; set; } = true;
            public float holdDurationToMapKeyboardModifierKeyAsPrimary { get; set; }
            public Func<ControllerPollingInfo, bool> isElementAllowedCallback { get; set; }
            public bool ignoreMouseXAxis { get; set; } = true;
            public bool ignoreMouseYAxis { get; set; } = true;
            public bool checkForConflicts { get; set; } = true;
        }

        public sealed class InputMappedEventData
        {
            internal InputMappedEventData(ActionElementMap actionElementMap) => this.actionElementMap = actionElementMap;

            /// <summary>The binding that now holds the new element.</summary>
            public ActionElementMap actionElementMap { get; }
        }

        public sealed class StartedEventData
        {
            internal StartedEventData() { }
        }

        public sealed class CanceledEventData
        {
            internal CanceledEventData() { }
        }
    }
}
