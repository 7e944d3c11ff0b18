// The engine editor's part for the host: making objects and setting the fields that its inspector
// would fill.
using System;
using System.Reflection;
using UnityEngine;

namespace Example
{
    public static class Builder
    {
        public const int IgnoreRaycastLayer = 2, UILayer = 5, PlayerLayer = 8, EnemyLayer = 9;

        public static GameObject Obj(string name, GameObject parent = null, Vector3 position = default, bool active = true,
            string tag = "Untagged", int layer = 0)
        {
            GameObject go = new GameObject(name) { tag = tag, layer = layer };
            go.transform.SetParent(parent?.transform);
            go.transform.localPosition = position;
            go.SetActive(active);
            return go;
        }

        // Adds a component and sets its fields, given as name and value pairs.
        public static T Add<T>(this GameObject go, params object[] fields) where T : Component
        {
            T component = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) component.Set((string)fields[i], fields[i + 1]);
            return component;
        }

        // Sets a field or property at any access level, as the inspector does.
        public static T Set<T>(this T target, string member, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(member, flags);
                PropertyInfo property = type.GetProperty(member, flags);
                if (field != null) field.SetValue(target, value);
                else property?.SetValue(target, value);
                if (field != null || property != null) return target;
            }
            throw new MissingMemberException(target.GetType().Name, member);
        }

        public static UILabel Label(string name, GameObject parent) => Obj(name, parent).Add<UILabel>();

        public static AudioClip Clip(string name) => new AudioClip { name = name };

        public static LayerMask Mask(params int[] layers)
        {
            int mask = 0;
            foreach (int layer in layers) mask |= 1 << layer;
            return mask;
        }
    }
}
