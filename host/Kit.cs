using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What a scene file would hold, made by code: named objects, their components, and the serialized fields that the
    /// engine would fill from the scene (private ones too).
    /// </summary>
    internal static class Kit
    {
        public static GameObject Go(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            if (!active) go.SetActive(false);
            return go;
        }

        public static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

        public static T Add<T>(string name, Transform parent = null) where T : Component => Go(name, parent).AddComponent<T>();

        /// <summary>Sets a field (or property) by name, as the scene's serialized data would.</summary>
        public static T Set<T>(T target, string member, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo field = t.GetField(member, flags);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return target;
                }
                PropertyInfo property = t.GetProperty(member, flags);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, value);
                    return target;
                }
            }
            throw new MissingMemberException(target.GetType().Name, member);
        }

        /// <summary>"Main Camera", tagged MainCamera, with its Camera: the camera Camera.main finds.</summary>
        public static GameObject MainCamera()
        {
            GameObject cam = Go("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            return cam;
        }

        public static Text Label(string name, Transform parent, string text = "")
        {
            Text label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        public static LocalizedText LocalizedLabel(string name, Transform parent, string key)
        {
            Text label = Label(name, parent);
            LocalizedText localized = label.gameObject.AddComponent<LocalizedText>();
            localized.key = key;
            localized.locText = label;
            return localized;
        }
    }
}
