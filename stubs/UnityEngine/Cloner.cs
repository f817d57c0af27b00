// Stand-in for the game engine's Instantiate, written for this project: a deep copy of a GameObject
// hierarchy whose serialized fields are copied, with references inside the hierarchy pointing at the
// copies. It is not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original)
        {
            // Only components are accepted here: a GameObject original fails this cast, whereas
            // Unity's Instantiate also copies a GameObject passed directly.
            var c = (Component)original;
            var copy = CloneTree(c.gameObject);
            return copy.components[c.gameObject.components.IndexOf(c)];
        }

        private static GameObject CloneTree(GameObject source)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            bool wasLoading = EngineLoop.loading;
            EngineLoop.loading = true;
            var root = Build(source, null, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            root.transform.position = source.transform.position;
            root.transform.rotation = source.transform.rotation;
            root.name = source.name + "(Clone)";
            foreach (var (_, to) in pairs)
            {
                if (!(to is Transform)) EngineLoop.Register(to);
            }
            EngineLoop.loading = wasLoading;
            if (root.activeInHierarchy)
            {
                foreach (var go in EngineLoop.Subtree(root).ToList()) EngineLoop.WakeObject(go);
            }
            return root;
        }

        private static GameObject Build(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name);
            if (source.transform is RectTransform) copy.ReplaceTransform(new RectTransform());
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            copy.transform.SetParent(parent, false);
            map[source] = copy;
            foreach (var c in source.components)
            {
                if (c.destroyed) continue;
                Component n = c is Transform ? copy.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform))
                {
                    n.gameObject = copy;
                    copy.components.Add(n);
                }
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in source.transform.children.ToList())
            {
                Build(child.gameObject, copy.transform, map, pairs);
            }
            return copy;
        }

        private static bool IsEngineType(Type t)
        {
            var ns = t.Namespace ?? "";
            return ns.StartsWith("UnityEngine") || ns == "TMPro";
        }

        private static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || typeof(Delegate).IsAssignableFrom(f.FieldType))) continue;
                    yield return f;
                }
            }
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Serialized(from.GetType()))
            {
                f.SetValue(to, CloneValue(f.GetValue(from), map));
            }
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Delegate _:
                    return null;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
                    return copy;
            }
            var type = value.GetType();
            if (type.IsValueType) return value;
            // Any UnityEngine.Events value becomes a fresh empty instance, so listeners set on the
            // original are not copied, whereas Unity copies an event's persistent listeners.
            if ((type.Namespace ?? "").StartsWith("UnityEngine.Events")) return Activator.CreateInstance(type, true);
            if (value is IList list && type.IsGenericType)
            {
                var newList = (IList)Activator.CreateInstance(type);
                foreach (var item in list) newList.Add(CloneValue(item, map));
                return newList;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(type))
            {
                var instance = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, instance, map);
                return instance;
            }
            // Other class values become null, so a public field of a class without [Serializable]
            // is nulled in the copy, whereas Unity leaves such a field as the clone's constructor
            // and initializers set it.
            return null;
        }
    }
}
