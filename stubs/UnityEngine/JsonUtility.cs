// Stand-in for the engine's JsonUtility (no engine is served here): serializable fields over reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null)
                return "";
            MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(writer, obj, obj.GetType(), 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json))
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            // Any type is created here, through its parameterless constructor or else
            // uninitialized, and then filled; Unity instead throws an ArgumentException when
            // FromJson is asked for a MonoBehaviour or ScriptableObject type.
            object obj = Create(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrWhiteSpace(json) || objectToOverwrite == null)
                return;
            JsonNode root;
            try
            {
                root = JsonNode.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            if (!(root is JsonObject o))
                throw new ArgumentException("JSON must represent an object type.");
            Populate(o, objectToOverwrite);
        }

        static List<FieldInfo> Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out List<FieldInfo> list))
                return list;
            list = new List<FieldInfo>();
            if (type.BaseType != null && type.BaseType != typeof(object) && type.BaseType != typeof(ValueType))
                list.AddRange(Fields(type.BaseType));
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Supported(f.FieldType, true))
                    list.Add(f);
            }
            return fieldCache[type] = list;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static bool IsCustom(Type t) => !t.IsPrimitive && !t.IsEnum && !t.IsGenericType && !t.IsAbstract && (t.Namespace == null || !t.Namespace.StartsWith("System"))
            && (t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine"));

        static bool Supported(Type t, bool allowCollection)
        {
            if (t.IsPrimitive)
                return t != typeof(IntPtr) && t != typeof(UIntPtr) && t != typeof(char);
            if (t == typeof(string) || t.IsEnum || IsCustom(t))
                return true;
            return allowCollection && ((t.IsArray && t.GetArrayRank() == 1) || IsList(t)) && Supported(ElementType(t), false);
        }

        static object Create(Type t)
        {
            if (t == typeof(string))
                return "";
            if (t.IsArray)
                return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        static void Write(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string))
                w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool))
                w.WriteBooleanValue((bool)v);
            else if (t.IsEnum || (t.IsPrimitive && t != typeof(float) && t != typeof(double) && t != typeof(ulong)))
                w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(ulong))
                w.WriteNumberValue((ulong)v);
            else if (t == typeof(float) || t == typeof(double))
            {
                double d = Convert.ToDouble(v);
                if (!double.IsFinite(d))
                    w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
                else if (t == typeof(float))
                    w.WriteNumberValue((float)v);
                else
                    w.WriteNumberValue(d);
            }
            else if (t.IsArray || IsList(t))
            {
                w.WriteStartArray();
                if (v != null)
                    foreach (object item in (IList)v)
                        Write(w, item, ElementType(t), depth);
                w.WriteEndArray();
            }
            else
            {
                w.WriteStartObject();
                if (depth <= 10)
                {
                    v ??= Create(t);
                    foreach (FieldInfo f in Fields(t))
                    {
                        w.WritePropertyName(f.Name);
                        Write(w, f.GetValue(v), f.FieldType, depth + 1);
                    }
                }
                w.WriteEndObject();
            }
        }

        static void Populate(JsonObject o, object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (o.TryGetPropertyValue(f.Name, out JsonNode node))
                    f.SetValue(target, Read(node, f.FieldType, f.GetValue(target)));
            }
        }

        static object Read(JsonNode node, Type t, object current)
        {
            if (node == null)
                return current;
            if (node is JsonArray a)
            {
                if (!t.IsArray && !IsList(t))
                    return current;
                Type et = ElementType(t);
                IList list = t.IsArray ? Array.CreateInstance(et, a.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < a.Count; i++)
                {
                    object item = Read(a[i], et, Create(et));
                    if (t.IsArray)
                        list[i] = item;
                    else
                        list.Add(item);
                }
                return list;
            }
            if (node is JsonObject o)
            {
                if (!IsCustom(t))
                    return current;
                object obj = current ?? Create(t);
                Populate(o, obj);
                return obj;
            }
            JsonElement e = node.GetValue<JsonElement>();
            try
            {
                if (t == typeof(string))
                    return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
                if (t == typeof(bool))
                    return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
                double d = e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble();
                if (t == typeof(float) || t == typeof(double))
                    return Convert.ChangeType(d, t);
                if (e.ValueKind == JsonValueKind.Number && e.TryGetInt64(out long l))
                    return t.IsEnum ? Enum.ToObject(t, l) : Convert.ChangeType(l, t);
                return t.IsEnum ? Enum.ToObject(t, (long)d) : Convert.ChangeType(Math.Round(d), t);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is OverflowException || ex is InvalidCastException)
            {
                return current;
            }
        }
    }
}
