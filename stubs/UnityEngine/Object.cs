// Stand-in for the game engine's UnityEngine.Object (identity, Instantiate, Destroy, lookup); not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        internal string objectName;

        public string name
        {
            get { return this is Component c ? c.gameObject.objectName : objectName; }
            set
            {
                if (this is Component c)
                {
                    c.gameObject.objectName = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            Transform source = Source(original);
            return Copier.Instantiate(original, null, source == null ? Vector3.zero : source.position, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            Transform source = Source(original);
            return Copier.Instantiate(original, parent, source == null ? Vector3.zero : source.localPosition, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Copier.Instantiate(original, null, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null))
            {
                EngineLoop.ScheduleDestroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // This stub sets the flag on any object, child or root. Unity's DontDestroyOnLoad
            // works only on root GameObjects or on components of root GameObjects.
            go.dontDestroyOnLoad = true;
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            return (T[])FindObjectsOfType(typeof(T), includeInactive);
        }

        public static Object[] FindObjectsOfType(Type type, bool includeInactive = false)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in EngineLoop.ActiveObjects(includeInactive))
            {
                // Only components of scene objects are searched, so asking for GameObject or a
                // loaded asset type such as a ScriptableObject finds nothing here. Unity returns
                // those as well.
                found.AddRange(go.components.FindAll(type.IsInstanceOfType));
            }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result.SetValue(found[i], i);
            }
            return (Object[])result;
        }

        public static bool operator ==(Object x, Object y)
        {
            if (IsNull(x) || IsNull(y))
            {
                return IsNull(x) && IsNull(y);
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        static Transform Source(Object original)
        {
            return (original as GameObject)?.transform ?? (original as Component)?.transform;
        }
    }

    /// <summary>
    /// Deep copy for Instantiate: objects of the copied tree are remapped to their copies, other engine
    /// objects are shared, lists/arrays/plain classes are copied, delegates and [NonSerialized] fields are not.
    /// </summary>
    static class Copier
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static T Instantiate<T>(T original, Transform parent, Vector3 position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                return (T)Copy(original, map, true);
            }
            Collect(source.transform, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            GameObject copy = (GameObject)map[source];
            copy.objectName = source.objectName + "(Clone)";
            copy.transform.parentTransform = null;
            copy.transform.localPosition = position;
            if (rotation.HasValue)
            {
                copy.transform.rotation = rotation.Value;
            }
            EngineLoop.AddRoot(copy.transform);
            foreach (object o in map.Values)
            {
                if (o is MonoBehaviour mb)
                {
                    EngineLoop.Register(mb);
                }
            }
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            EngineLoop.Refresh(copy);
            return (T)map[original];
        }

        static void Collect(Transform t, Dictionary<object, object> map)
        {
            GameObject go = t.gameObject;
            map[go] = RuntimeHelpers.GetUninitializedObject(typeof(GameObject));
            foreach (Component c in go.components)
            {
                map[c] = New(c.GetType());
            }
            foreach (Transform child in t.children)
            {
                Collect(child, map);
            }
        }

        static object New(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in FieldsOf(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), map, false));
            }
        }

        static List<FieldInfo> FieldsOf(Type type)
        {
            if (!fieldCache.TryGetValue(type, out List<FieldInfo> list))
            {
                list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        // Every field without [NonSerialized] is copied here, including private
                        // fields that lack [SerializeField] and dictionary fields. Unity's
                        // Instantiate copies only what its serializer keeps, so in Unity such
                        // fields start at their initial values in the clone.
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        {
                            list.Add(f);
                        }
                    }
                }
                fieldCache[type] = list;
            }
            return list;
        }

        static object Copy(object value, Dictionary<object, object> map, bool root)
        {
            if (value == null || value is string || value is Type || value is Delegate)
            {
                return value is Delegate ? null : value;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            if (value is Object && !root)
            {
                return value;
            }
            if (type.IsValueType)
            {
                CopyFields(value, value, map);
                return value;
            }
            if (value is Array array)
            {
                Array arrayCopy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = arrayCopy;
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(Copy(array.GetValue(i), map, false), i);
                }
                return arrayCopy;
            }
            if (type.Assembly == typeof(object).Assembly && !(value is IList || value is IDictionary))
            {
                return value;
            }
            object copy = New(type);
            map[value] = copy;
            if (value is IList list)
            {
                foreach (object item in list)
                {
                    if (!(item is Delegate))
                    {
                        ((IList)copy).Add(Copy(item, map, false));
                    }
                }
            }
            else if (value is IDictionary dictionary)
            {
                foreach (DictionaryEntry entry in dictionary)
                {
                    ((IDictionary)copy)[Copy(entry.Key, map, false)] = Copy(entry.Value, map, false);
                }
            }
            else
            {
                CopyFields(value, copy, map);
            }
            return copy;
        }
    }
}
