// Stand-in for the engine's serializer: which fields it keeps, their defaults, copies and JSON overwrites.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Serialization
    {
        /// <summary>
        /// Nesting of serializable classes stops after this many levels here, while Unity's
        /// serializer allows a depth of ten.
        /// </summary>
        const int MaxDepth = 7;

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        /// <summary>Gives null arrays, lists and serializable classes an empty value, as a scene load does.</summary>
        internal static void InitDefaults(object target, int depth = 0)
        {
            if (depth > MaxDepth) return;
            foreach (var f in Fields(target.GetType()))
            {
                // Null string fields are left null here, while Unity's serializer gives them an
                // empty string.
                if (f.GetValue(target) != null) continue;
                var t = f.FieldType;
                if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsSerializableClass(t))
                {
                    var value = Activator.CreateInstance(t, true);
                    InitDefaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        internal static void CopyFields(object source, object target, Func<Object, Object> map)
        {
            foreach (var f in Fields(source.GetType())) f.SetValue(target, Copy(f.GetValue(source), f.FieldType, map, 0));
        }

        static object Copy(object value, Type type, Func<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map(o);
            if (type.IsArray)
            {
                var source = (Array)value;
                var array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) array.SetValue(Copy(source.GetValue(i), type.GetElementType(), map, depth), i);
                return array;
            }
            if (IsList(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(Copy(item, type.GetGenericArguments()[0], map, depth));
                return list;
            }
            if (IsSerializableClass(value.GetType()) && depth < MaxDepth)
            {
                var copy = Activator.CreateInstance(value.GetType(), true);
                foreach (var f in Fields(value.GetType())) f.SetValue(copy, Copy(f.GetValue(value), f.FieldType, map, depth + 1));
                return copy;
            }
            return value;
        }

        internal static void Overwrite(JObject json, object target)
        {
            foreach (var f in Fields(target.GetType()))
                if (json.TryGetValue(f.Name, out var token) && !typeof(Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(target, Read(token, f.FieldType, f.GetValue(target)));
        }

        static object Read(JToken token, Type type, object existing)
        {
            if (token.Type == JTokenType.Null) return null;
            if (type.IsArray || IsList(type))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = token.Select(t => Read(t, elementType, null)).ToList();
                if (IsList(type))
                {
                    var list = (IList)Activator.CreateInstance(type);
                    foreach (var item in items) list.Add(item);
                    return list;
                }
                var array = Array.CreateInstance(elementType, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            if (type.IsEnum) return token.Type == JTokenType.String ? Enum.Parse(type, (string)token) : Enum.ToObject(type, (int)token);
            if (IsSerializableClass(type) || (type.IsValueType && !type.IsPrimitive && type.Namespace != "UnityEngine" && Fields(type).Any()))
            {
                var value = existing ?? Activator.CreateInstance(type, true);
                Overwrite((JObject)token, value);
                return value;
            }
            return token.ToObject(type);
        }
    }

    public static class JsonUtility
    {
        /// <summary>Sets the target's serialized fields from the JSON; references to engine objects are left to the host.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            // Malformed JSON raises Newtonsoft's reader exception here, while Unity's JsonUtility
            // throws an ArgumentException.
            Serialization.Overwrite(JObject.Parse(json), objectToOverwrite);
        }
    }
}
