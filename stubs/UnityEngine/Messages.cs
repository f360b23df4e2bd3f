// Part of the Unity engine stand-in: finds and calls a script's messages (Awake, Update, OnTriggerEnter, ...) by name, as the engine does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        public static MethodInfo Find(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
            }
            cache[key] = found;
            return found;
        }

        /// <summary>Calls the message that takes no argument; an exception is logged, as the engine does.</summary>
        public static object Send(Object target, string name) => Invoke(target, Find(target.GetType(), name, 0), null);

        /// <summary>Calls the message that takes one argument.</summary>
        public static object Send(Object target, string name, object arg) => Invoke(target, Find(target.GetType(), name, 1), arg);

        /// <summary>SendMessage's lookup: without a value, a method with no parameter or with one.</summary>
        public static object SendAny(Object target, string name, object arg)
            => arg != null ? Send(target, name, arg) : Invoke(target, Find(target.GetType(), name, 0) ?? Find(target.GetType(), name, 1), null);

        private static object Invoke(Object target, MethodInfo m, object arg)
        {
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
