// Stand-in for Steamworks.NET's SteamAPI and callbacks (the Steam client: plain stand-in): Init succeeds with a local user id; RunCallbacks delivers what is queued.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>The local user id when STEAM_STUB_USER_ID does not give another.</summary>
        public const ulong DefaultUserId = 76561190000000001UL;

        /// <summary>Valve's public example app id; this stand-in runs as that app.</summary>
        internal const uint AppId = 480;

        internal static bool initialized;
        internal static ulong userId;

        /// <summary>Starts a session as the local user (STEAM_STUB_USER_ID, or DefaultUserId), with the achievements that
        /// user has stored before (received once the stats are requested). Always succeeds.</summary>
        public static bool Init()
        {
            string setting = Environment.GetEnvironmentVariable("STEAM_STUB_USER_ID");
            userId = string.IsNullOrEmpty(setting) ? DefaultUserId : ulong.Parse(setting);
            SteamUserStats.Load();
            initialized = true;
            return true;
        }

        /// <summary>Ends the session: registered callbacks and undelivered ones are dropped.</summary>
        public static void Shutdown()
        {
            initialized = false;
            CallbackDispatcher.Clear();
        }

        public static void RunCallbacks()
        {
            if (initialized)
            {
                CallbackDispatcher.RunPending();
            }
        }

        /// <summary>Test hook: the Steam overlay opens (true) or closes (false). The GameOverlayActivated_t is delivered
        /// on the next RunCallbacks; nothing else raises it.</summary>
        public static void RaiseGameOverlayActivated(bool active)
        {
            CallbackDispatcher.Queue(new GameOverlayActivated_t { m_bActive = (byte)(active ? 1 : 0) });
        }

        /// <summary>As Steamworks.NET, the interfaces throw when used before Init.</summary>
        internal static void TestIfAvailable()
        {
            if (!initialized)
            {
                throw new InvalidOperationException("Steamworks is not initialized.");
            }
        }
    }

    /// <summary>Callbacks waiting for RunCallbacks, and the registered handlers by callback type.</summary>
    internal static class CallbackDispatcher
    {
        private static readonly List<object> pending = new List<object>();
        private static readonly Dictionary<Type, List<Action<object>>> handlers = new Dictionary<Type, List<Action<object>>>();

        public static void Queue(object callback)
        {
            pending.Add(callback);
        }

        public static void Register(Type type, Action<object> handler)
        {
            if (!handlers.TryGetValue(type, out List<Action<object>> list))
            {
                handlers[type] = list = new List<Action<object>>();
            }
            list.Add(handler);
        }

        /// <summary>Delivers what was queued before this call; callbacks queued by a handler wait for the next call.</summary>
        public static void RunPending()
        {
            object[] batch = pending.ToArray();
            pending.Clear();
            foreach (object callback in batch)
            {
                if (callback is UserStatsReceived_t)
                {
                    SteamUserStats.OnStatsReceived();
                }
                if (handlers.TryGetValue(callback.GetType(), out List<Action<object>> list))
                {
                    foreach (Action<object> handler in list.ToArray())
                    {
                        handler(callback);
                    }
                }
            }
        }

        public static void Clear()
        {
            pending.Clear();
            handlers.Clear();
        }
    }

    /// <summary>A registered handler for callbacks of type T.</summary>
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private Callback()
        {
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            CallbackDispatcher.Register(typeof(T), param => func((T)param));
            return new Callback<T>();
        }
    }
}
