// Stand-in for the Unity engine (Object.Instantiate): copies an object tree and what Unity would serialize of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position)
        {
            var sourceGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Engine.Build(() =>
            {
                copy = CopyTree(sourceGo, map);
                copy.name = sourceGo.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component)
                        CopyFields(pair.Key, pair.Value, map);
                if (parent != null)
                    copy.transform.SetParent(parent, false);
                if (position.HasValue)
                    copy.transform.position = position.Value;
            });
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.tag = source.tag;
            go.layer = source.layer;
            if (!source.activeSelf)
                go.SetActive(false);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                var made = Engine.CreateComponent(go, c.GetType());
                var b = made as Behaviour;
                if (b != null)
                    b.enabled = ((Behaviour)c).enabled;
                map[c] = made;
            }
            foreach (Transform child in source.transform)
                CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f))
                        f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        /// <summary>Unity's rule: public or [SerializeField] fields of serializable types; the engine's own
        /// components keep all their state but the bookkeeping marked [NonSerialized].</summary>
        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral)
                return false;
            if (f.DeclaringType.Assembly == typeof(Object).Assembly)
                return true;
            bool marked = f.IsPublic || f.GetCustomAttributes(true).Any(a => a.GetType().Name == "SerializeField");
            return marked && IsSerializable(f.FieldType);
        }

        static bool IsSerializable(Type type)
        {
            // Nested lists and jagged arrays pass this check, though Unity does not serialize a
            // list or array whose elements are themselves lists or arrays.
            if (type.IsArray)
                return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(type.GetGenericArguments()[0]);
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || type.Assembly == typeof(Object).Assembly && !type.IsInterface && !typeof(Delegate).IsAssignableFrom(type)
                || (type.IsSerializable && !type.IsInterface && !typeof(IDictionary).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly);
        }

        /// <summary>
        /// Plain objects are copied as their runtime type and null stays null, whereas Unity
        /// serializes such a field by its declared type and gives a new object in place of null.
        /// </summary>
        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
                return null;
            var uo = value as Object;
            if (uo != null)
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            var type = value.GetType();
            // Past depth 7 the value is returned as is, so the clone shares it with the original;
            // Unity instead stops serializing at a depth limit of 10.
            if (type.IsPrimitive || type.IsEnum || value is string || depth > 7)
                return value;
            var array = value as Array;
            if (array != null)
            {
                var result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    result.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return result;
            }
            var list = value as IList;
            if (list != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var result = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                    result.Add(CopyValue(item, map, depth + 1));
                return result;
            }
            var dictionary = value as IDictionary;
            if (dictionary != null && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var result = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                    result[entry.Key] = CopyValue(entry.Value, map, depth + 1);
                return result;
            }
            // A struct is returned as is, so Object references inside it still point at the
            // original's objects, whereas Unity remaps them like any other serialized field.
            if (type.IsValueType || typeof(Delegate).IsAssignableFrom(type) || type.Assembly == typeof(object).Assembly)
                return value;
            var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly)
                        f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
            return copy;
        }
    }
}
