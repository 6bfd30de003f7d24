// Stand-in for the Unity engine (UnityEngine.Object): identity, "destroyed equals null", find, destroy, instantiate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;

        [NonSerialized] internal int instanceId = nextId++;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return this == other as Object;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
                Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    result.Add(go);
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                        result.Add(c);
            }
            return result.ToArray();
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // The rotation argument is never passed on to the cloner, so the copy cannot take it;
            // Unity sets both the position and the rotation of the clone.
            return Cloner.Clone(original, null, position);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, null);
        }
    }
}
