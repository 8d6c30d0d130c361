// Stand-in for the engine's Object: identity, destruction at the end of the frame, instantiation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int instanceId = ++lastId;
        internal bool destroyed;

        public virtual string name { get; set; }

        public int GetInstanceID() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsMissing(a), bNull = IsMissing(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>Destroyed, or a component made with new and never attached, which has no engine object.</summary>
        static bool IsMissing(Object o) { return ReferenceEquals(o, null) || o.destroyed || (o is Component c && ReferenceEquals(c.gameObject, null)); }

        public static implicit operator bool(Object o) { return o != null; }

        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null)) Engine.destroyQueue.Add(obj);
        }

        /// <summary>
        /// Has no effect here, while Unity keeps the target's root object alive when a new scene is
        /// loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.objects.ToList())
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, position, rotation);
        }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return Clone(original, go.transform.position, go.transform.rotation);
            if (original is Component c) return Clone(original, c.transform.position, c.transform.rotation);
            return Clone(original, Vector3.zero, Quaternion.identity);
        }

        static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Serialization.CopyFields(so, copy, o => o);
                copy.name = so.name + "(Clone)";
                copy.Created();
                return copy;
            }
            var source = original is Component comp ? comp.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var clone = CloneHierarchy(source, map, pairs);
            foreach (var pair in pairs)
                Serialization.CopyFields(pair.Key, pair.Value, o => map.TryGetValue(o, out var mapped) ? mapped : o);
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (var go in clone.transform.Hierarchy()) Engine.objects.Add(go.gameObject);
            if (clone.activeSelf) Engine.Activate(clone);
            return original is Component ? map[original] : clone;
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name, false);
            go.activeSelf = source.activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in source.transform.children)
                CloneHierarchy(child.gameObject, map, pairs).transform.SetParent(go.transform, false);
            return go;
        }
    }
}
