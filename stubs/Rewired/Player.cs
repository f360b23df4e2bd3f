// Stand-in for Rewired's Player (Rewired input library: actions computed once a frame from the enabled maps of the player's controllers; its controllers and maps).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    /// <summary>A player. Actions are read by id or by name; a button action is pressed while any bound element is, goes down
    /// in the frame a bound element goes down; an axis action sums its bindings (clamped to -1..1). GetAxis is GetAxisRaw:
    /// there is no smoothing.</summary>
    public sealed class Player
    {
        private sealed class ActionState
        {
            public float value;
            public bool pressed, down, up;
        }

        private static readonly ActionState Idle = new ActionState();
        private readonly Dictionary<int, ActionState> states = new Dictionary<int, ActionState>();
        internal readonly Dictionary<int, bool> categoryEnabled;

        internal Player(int id, Dictionary<int, bool> categoryEnabled)
        {
            this.id = id;
            this.categoryEnabled = categoryEnabled;
            controllers = new ControllerHelper(this);
        }

        public int id { get; }
        public ControllerHelper controllers { get; }

        public float GetAxis(int actionId) => GetAxisRaw(actionId);
        public float GetAxis(string actionName) => GetAxisRaw(ReInput.ActionId(actionName));
        public float GetAxisRaw(int actionId) => State(actionId).value;
        public float GetAxisRaw(string actionName) => GetAxisRaw(ReInput.ActionId(actionName));
        public bool GetButton(int actionId) => State(actionId).pressed;
        public bool GetButton(string actionName) => GetButton(ReInput.ActionId(actionName));
        public bool GetButtonDown(int actionId) => State(actionId).down;
        public bool GetButtonDown(string actionName) => GetButtonDown(ReInput.ActionId(actionName));
        public bool GetButtonUp(int actionId) => State(actionId).up;
        public bool GetButtonUp(string actionName) => GetButtonUp(ReInput.ActionId(actionName));

        private ActionState State(int actionId)
        {
            ReInput.Sync();
            return states.TryGetValue(actionId, out ActionState s) ? s : Idle;
        }

        internal void Refresh()
        {
            states.Clear();
            foreach (Controller c in ReInput.Connected)
            {
                foreach (ControllerMap map in c.maps.Where(m => m.enabled))
                {
                    foreach (ActionElementMap aem in map.elementMaps.Where(a => a.element != null))
                    {
                        if (!states.TryGetValue(aem.actionId, out ActionState s)) states[aem.actionId] = s = new ActionState();
                        int e = aem.elementIdentifierId;
                        s.value += aem.Value();
                        s.pressed |= c.Pressed(e);
                        s.down |= c.WentDown(e);
                        s.up |= c.WentUp(e);
                    }
                }
            }
            foreach (ActionState s in states.Values)
            {
                s.value = Math.Clamp(s.value, -1f, 1f);
                s.up &= !s.pressed;
            }
        }

        public sealed class ControllerHelper
        {
            internal ControllerHelper(Player player) => maps = new MapHelper(player);

            public MapHelper maps { get; }
            public bool hasKeyboard => true;
            public Keyboard Keyboard => ReInput.keyboard;
            public int joystickCount => ReInput.joystick != null ? 1 : 0;
            public IList<Joystick> Joysticks => ReInput.Connected.OfType<Joystick>().ToArray();
            public IEnumerable<Controller> Controllers => ReInput.Connected;

            /// <summary>The controller used most recently, or null before any has been used.</summary>
            public Controller GetLastActiveController()
            {
                ReInput.Sync();
                return ReInput.lastActive;
            }

            public Controller GetLastActiveController(ControllerType controllerType)
            {
                ReInput.Sync();
                if (controllerType == ControllerType.Keyboard) return ReInput.keyboardUsed ? ReInput.keyboard : null;
                return controllerType == ControllerType.Joystick ? ReInput.lastJoystick : null;
            }

            public T GetLastActiveController<T>() where T : Controller
                => GetLastActiveController(typeof(T) == typeof(Keyboard) ? ControllerType.Keyboard : ControllerType.Joystick) as T;

            public T GetController<T>(int controllerId) where T : Controller
                => ReInput.Connected.OfType<T>().FirstOrDefault(c => c.id == controllerId);

            /// <summary>The maps of the player's controllers. Changes take effect from the next frame's input.</summary>
            public sealed class MapHelper
            {
                private readonly Player player;

                internal MapHelper(Player player) => this.player = player;

                /// <summary>Enables or disables the maps of a category on every controller, and on controllers connected later.</summary>
                public void SetMapsEnabled(bool state, string categoryName)
                {
                    int category = DefaultMaps.CategoryId(categoryName);
                    if (category < 0) return;
                    player.categoryEnabled[category] = state;
                    foreach (ControllerMap map in ReInput.Connected.SelectMany(c => c.maps).Where(m => m.categoryId == category))
                        map.enabled = state;
                }

                /// <summary>Puts back the default maps of the controllers of that type (enabled as their categories are now).</summary>
                public void LoadDefaultMaps(ControllerType controllerType)
                {
                    foreach (Controller c in ReInput.Connected.Where(c => c.type == controllerType))
                        DefaultMaps.Load(c, player.categoryEnabled);
                }

                /// <summary>Replaces the controller's map of the same category and layout by the one read from XML (see ControllerMap.ToXmlString).</summary>
                public void AddMapFromXml(ControllerType controllerType, int controllerId, string xmlString)
                {
                    Controller c = ReInput.Connected.FirstOrDefault(x => x.type == controllerType && x.id == controllerId);
                    if (c != null) c.AddMap(ControllerMap.FromXml(c, xmlString));
                }

                public IEnumerable<ControllerMapSaveData> GetAllMapSaveData(ControllerType controllerType, bool userAssignableMapsOnly)
                {
                    return ReInput.Connected.Where(c => c.type == controllerType).SelectMany(c => c.maps)
                        .Where(m => !userAssignableMapsOnly || DefaultMaps.Categories.Any(k => k.id == m.categoryId && k.userAssignable))
                        .Select(m => new ControllerMapSaveData(m)).ToArray();
                }

                public ActionElementMap GetFirstElementMapWithAction(ControllerType controllerType, int actionId, bool skipDisabledMaps)
                {
                    return ReInput.Connected.Where(c => c.type == controllerType)
                        .SelectMany(c => WithAction(c, actionId, skipDisabledMaps)).FirstOrDefault();
                }

                /// <summary>Fills results (cleared first) with the controller's bindings of the action, bound or not; returns their count.</summary>
                public int GetElementMapsWithAction(Controller controller, int actionId, bool skipDisabledMaps, List<ActionElementMap> results)
                {
                    results.Clear();
                    if (controller != null) results.AddRange(WithAction(controller, actionId, skipDisabledMaps));
                    return results.Count;
                }

                private static IEnumerable<ActionElementMap> WithAction(Controller controller, int actionId, bool skipDisabledMaps)
                    => controller.maps.Where(m => m.enabled || !skipDisabledMaps).SelectMany(m => m.elementMaps).Where(a => a.actionId == actionId);
            }
        }
    }
}
