// Stand-in for the Unity engine's JsonUtility: the public (and [SerializeField]) fields of
// [Serializable] classes, written and read with System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return Write(obj).ToJsonString();
        }

        public static T FromJson<T>(string json)
        {
            return (T)Read(JsonNode.Parse(json), typeof(T));
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && f.GetCustomAttribute<NonSerializedAttribute>() == null);
        }

        static JsonNode Write(object v)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (v is string || t.IsPrimitive) return JsonSerializer.SerializeToNode(v, t);
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt32(v));
            // A list or array passed to ToJson at top level is written here as a JSON array,
            // whereas Unity's JsonUtility does not support top-level arrays and gives an empty
            // object.
            if (v is IList list)
            {
                var a = new JsonArray();
                foreach (object e in list) a.Add(Write(e));
                return a;
            }
            var o = new JsonObject();
            foreach (FieldInfo f in Fields(t)) o[f.Name] = Write(f.GetValue(v));
            return o;
        }

        static object Read(JsonNode n, Type t)
        {
            if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return n.GetValue<string>();
            if (t.IsEnum) return Enum.ToObject(t, n.GetValue<int>());
            if (t == typeof(bool)) return n.GetValue<bool>();
            if (t.IsPrimitive) return Convert.ChangeType(n.GetValue<double>(), t);
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = n.AsArray().Select(x => Read(x, e)).ToList();
                if (!t.IsArray)
                {
                    var l = (IList)Activator.CreateInstance(t);
                    foreach (object x in items) l.Add(x);
                    return l;
                }
                Array arr = Array.CreateInstance(e, items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                return arr;
            }
            // As the engine does, a class without a parameterless constructor is made without one.
            object obj = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            JsonObject o = n.AsObject();
            foreach (FieldInfo f in Fields(t))
                if (o.ContainsKey(f.Name)) f.SetValue(obj, Read(o[f.Name], f.FieldType));
            return obj;
        }
    }
}
