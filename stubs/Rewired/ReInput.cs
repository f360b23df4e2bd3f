// Stand-in for Rewired's ReInput (Rewired input library: small working replacement with one player, the host's keyboard, mouse and gamepad read through InputDevices).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rewired.Dev;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Rewired
{
    /// <summary>Entry point: the players, and the controller connection events. Input is read once a frame, at the first
    /// question of the frame; a hidden "Rewired Input Manager" object makes sure that happens every frame, raises the
    /// connection events when the gamepad comes or goes, and lets the InputMapper listen after the scripts' Updates.
    /// When the engine is reset (that object is gone), everything starts afresh: default maps, no listeners.</summary>
    public static class ReInput
    {
        private static Updater updater;
        private static int syncedFrame;
        private static Action<ControllerStatusChangedEventArgs> connected;
        private static Action<ControllerStatusChangedEventArgs> disconnected;
        private static Dictionary<string, int> actionIds;
        private static readonly PlayerHelper playerHelper = new PlayerHelper();
        private static readonly ControllerHelper controllerHelper = new ControllerHelper();

        internal static Player player;
        internal static Keyboard keyboard;
        internal static Mouse mouse;
        internal static Joystick joystick;          // null while the host has no gamepad connected
        internal static Controller lastActive;
        internal static bool keyboardUsed;
        internal static Joystick lastJoystick;

        public static PlayerHelper players
        {
            get
            {
                EnsureStarted();
                return playerHelper;
            }
        }

        public static ControllerHelper controllers
        {
            get
            {
                EnsureStarted();
                return controllerHelper;
            }
        }

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent
        {
            add
            {
                EnsureStarted();
                connected += value;
            }
            remove
            {
                EnsureStarted();
                connected -= value;
            }
        }

        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent
        {
            add
            {
                EnsureStarted();
                disconnected += value;
            }
            remove
            {
                EnsureStarted();
                disconnected -= value;
            }
        }

        internal static IEnumerable<Controller> Connected => joystick != null ? new Controller[] { keyboard, mouse, joystick } : new Controller[] { keyboard, mouse };

        internal static void EnsureStarted()
        {
            if (updater != null) return;
            var go = new GameObject("Rewired Input Manager");
            Object.DontDestroyOnLoad(go);
            updater = go.AddComponent<Updater>();
            syncedFrame = -1;
            connected = disconnected = null;
            player = new Player(0, DefaultMaps.Categories.ToDictionary(c => c.id, c => c.enabled));
            keyboard = new Keyboard();
            DefaultMaps.Load(keyboard, player.categoryEnabled);
            mouse = new Mouse();
            DefaultMaps.Load(mouse, player.categoryEnabled);
            joystick = null;
            if (InputDevices.GamepadConnected) joystick = NewJoystick();
            lastActive = null;
            lastJoystick = null;
            keyboardUsed = false;
            InputMapper.ResetDefault();
        }

        private static Joystick NewJoystick()
        {
            var j = new Joystick();
            DefaultMaps.Load(j, player.categoryEnabled);
            return j;
        }

        /// <summary>Reads the devices and computes the player's actions, once a frame.</summary>
        internal static void Sync()
        {
            EnsureStarted();
            if (syncedFrame == Time.frameCount) return;
            syncedFrame = Time.frameCount;
            foreach (Controller c in Connected) c.Snapshot();
            bool keys = keyboard.active, pad = joystick != null && joystick.active;
            if (keys) keyboardUsed = true;
            if (pad) lastJoystick = joystick;
            if (pad && !keys) lastActive = joystick;
            else if (keys && (!pad || lastActive == null)) lastActive = keyboard;
            else if (!keys && !pad && mouse.active) lastActive = mouse;
            player.Refresh();
        }

        /// <summary>Adds or removes the gamepad when the host connects or disconnects it (a new one has the default maps)
        /// and raises the matching event. The keyboard and the mouse are always connected.</summary>
        private static void CheckConnection()
        {
            EnsureStarted();
            if (InputDevices.GamepadConnected == (joystick != null)) return;
            if (joystick == null)
            {
                joystick = NewJoystick();
                connected?.Invoke(new ControllerStatusChangedEventArgs(ControllerType.Joystick, joystick.id));
                return;
            }
            Joystick gone = joystick;
            joystick = null;
            if (lastJoystick == gone) lastJoystick = null;
            if (lastActive == gone) lastActive = keyboard;
            disconnected?.Invoke(new ControllerStatusChangedEventArgs(ControllerType.Joystick, gone.id));
        }

        /// <summary>The id of the action with this name (the friendlyName of its RewiredConsts.Action constant), or -1.</summary>
        internal static int ActionId(string actionName)
        {
            if (actionIds == null)
            {
                Type consts = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("RewiredConsts.Action")).FirstOrDefault(t => t != null);
                if (consts == null) return -1;
                actionIds = new Dictionary<string, int>();
                foreach (FieldInfo f in consts.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    ActionIdFieldInfoAttribute info = f.GetCustomAttribute<ActionIdFieldInfoAttribute>();
                    if (info != null) actionIds.TryAdd(info.friendlyName, (int)f.GetRawConstantValue());
                }
            }
            return actionIds.TryGetValue(actionName, out int id) ? id : -1;
        }

        public sealed class PlayerHelper
        {
            internal PlayerHelper() { }

            public IList<Player> Players
            {
                get
                {
                    EnsureStarted();
                    return new[] { player };
                }
            }

            /// <summary>Player 0, the only player; null for any other id.</summary>
            public Player GetPlayer(int playerId)
            {
                EnsureStarted();
                return playerId == 0 ? player : null;
            }
        }

        /// <summary>Rewired's controller helper; the game only checks that it exists (controllers are reached through the player).</summary>
        public sealed class ControllerHelper
        {
            internal ControllerHelper() { }
        }

        /// <summary>The hidden object that drives the library each frame.</summary>
        private sealed class Updater : MonoBehaviour
        {
            private void Update()
            {
                CheckConnection();
                Sync();
            }

            private void LateUpdate() => InputMapper.PollDefault();
        }
    }
}
