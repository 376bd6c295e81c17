// Stand-in for the game engine's JSON serializer; not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Maps public and [SerializeField] fields (inherited too) of ints, floats, bools, strings,
    /// [Serializable] classes, and lists/arrays of those.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            using MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
            {
                Write(writer, obj, obj.GetType());
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return default;
            }
            using JsonDocument document = JsonDocument.Parse(json);
            // Here a top-level array or a plain value is read as well. Unity accepts only an
            // object type at the top and throws otherwise.
            return (T)Read(document.RootElement, typeof(T));
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                List<FieldInfo> own = new List<FieldInfo>();
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serializable(f.FieldType))
                    {
                        own.Add(f);
                    }
                }
                fields.InsertRange(0, own);
            }
            return fields;
        }

        static Type Element(Type type) => type.IsArray ? type.GetElementType()
            : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;

        /// <summary>
        /// Enums, other number types such as long or double, and engine structs such as Vector3
        /// fail this check here, so fields of those types are skipped. Unity serializes them,
        /// writing enums as integers.
        /// </summary>
        static bool Serializable(Type type)
        {
            Type element = Element(type);
            if (element != null)
            {
                return Element(element) == null && Serializable(element);
            }
            return type == typeof(int) || type == typeof(float) || type == typeof(bool) || type == typeof(string)
                || (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsPrimitive && !type.IsEnum && !type.IsAbstract && !type.IsGenericType);
        }

        static void Write(Utf8JsonWriter writer, object value, Type type)
        {
            if (type == typeof(int))
            {
                writer.WriteNumberValue((int)value);
            }
            else if (type == typeof(float))
            {
                writer.WriteNumberValue((float)value);
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? "");
            }
            else if (Element(type) != null)
            {
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)value ?? Array.Empty<object>())
                {
                    Write(writer, item, Element(type));
                }
                writer.WriteEndArray();
            }
            else
            {
                writer.WriteStartObject();
                // A null nested object is written as an empty object in this stub. Unity never
                // writes null for it and instead writes a default instance with all its fields.
                foreach (FieldInfo f in value == null ? Array.Empty<FieldInfo>() : Fields(type))
                {
                    writer.WritePropertyName(f.Name);
                    Write(writer, f.GetValue(value), f.FieldType);
                }
                writer.WriteEndObject();
            }
        }

        static object Read(JsonElement json, Type type)
        {
            if (type == typeof(int))
            {
                return json.GetInt32();
            }
            if (type == typeof(float))
            {
                return json.GetSingle();
            }
            if (type == typeof(bool))
            {
                return json.GetBoolean();
            }
            if (type == typeof(string))
            {
                return json.GetString();
            }
            Type element = Element(type);
            if (element != null)
            {
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JsonElement item in json.ValueKind == JsonValueKind.Array ? json.EnumerateArray() : (IEnumerable<JsonElement>)Array.Empty<JsonElement>())
                {
                    list.Add(Read(item, element));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            object obj = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            foreach (FieldInfo f in Fields(type))
            {
                if (json.TryGetProperty(f.Name, out JsonElement value))
                {
                    f.SetValue(obj, Read(value, f.FieldType));
                }
                else if (f.GetValue(obj) == null && Element(f.FieldType) != null)
                {
                    f.SetValue(obj, Read(default, f.FieldType));
                }
            }
            return obj;
        }
    }
}
