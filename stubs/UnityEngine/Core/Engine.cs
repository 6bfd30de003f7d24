// Stand-in for the Unity engine: the player loop (lifecycle calls, frames, destroys, scene loads).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<string, bool>> loadQueue = new List<KeyValuePair<string, bool>>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static int building;
        static readonly List<GameObject> built = new List<GameObject>();

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building > 0)
                built.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.destroyed && !g.isAssetTree).ToArray();
        }

        internal static IEnumerable<GameObject> Roots()
        {
            return objects.Where(g => !g.destroyed && g.transform.parent == null).ToArray();
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = go;
            go.components.Add(component);
            return component;
        }

        internal static void ComponentAdded(Component component)
        {
            if (building == 0 && component.gameObject.activeInHierarchy)
                Wake(component);
        }

        internal static Transform MakeRectTransform(GameObject go)
        {
            var old = go.transform;
            var rect = new RectTransform { localPosition = old.localPosition, localScale = old.localScale };
            rect.gameObject = go;
            rect.parentTransform = old.parentTransform;
            if (old.parentTransform != null)
                old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rect;
            foreach (var child in old.children)
            {
                child.parentTransform = rect;
                rect.children.Add(child);
            }
            go.components[0] = rect;
            return rect;
        }

        static void Wake(Component c)
        {
            if (c.destroyed)
                return;
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Call(c, "Awake");
            }
            var b = c as Behaviour;
            if (b != null && b.enabled && !c.enableNotified && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.enableNotified = true;
                Messages.Call(c, "OnEnable");
            }
        }

        static void Disable(Component c)
        {
            if (c.enableNotified)
            {
                c.enableNotified = false;
                Messages.Call(c, "OnDisable");
            }
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                foreach (var g in Tree(child.gameObject))
                    yield return g;
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive || building > 0)
                return;
            foreach (var g in Tree(go).ToArray())
            {
                if (now && !g.activeInHierarchy)
                    continue;
                foreach (var c in g.components.ToArray())
                {
                    if (now)
                        Wake(c);
                    else
                    {
                        Disable(c);
                        var mb = c as MonoBehaviour;
                        if (mb != null)
                            mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (building > 0 || !b.gameObject.activeInHierarchy || !b.awoken)
                return;
            if (b.enabled)
                Wake(b);
            else
                Disable(b);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                foreach (var g in Tree(go).Reverse().ToArray())
                {
                    foreach (var c in g.components.ToArray())
                        DestroyComponent(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                return;
            }
            var component = obj as Component;
            // A Transform falls through to the last line and is only flagged destroyed while it
            // stays on its object; Unity instead refuses to destroy a Transform component and logs
            // an error.
            if (component != null && !(component is Transform))
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed)
                return;
            Disable(c);
            var mb = c as MonoBehaviour;
            if (mb != null)
                mb.StopAllCoroutines();
            if (c.awoken)
                Messages.Call(c, "OnDestroy");
            c.destroyed = true;
        }

        internal static void RequestLoad(string name, bool additive)
        {
            loadQueue.Add(new KeyValuePair<string, bool>(name, additive));
        }

        static void ProcessLoads()
        {
            while (loadQueue.Count > 0)
            {
                var request = loadQueue[0];
                loadQueue.RemoveAt(0);
                Action build;
                if (!scenes.TryGetValue(request.Key, out build))
                {
                    Debug.LogError("Scene '" + request.Key + "' couldn't be loaded because it has not been added to the build settings");
                    continue;
                }
                if (!request.Value)
                {
                    foreach (var root in Roots().Where(r => !r.persistent && !r.isAsset))
                        DestroyNow(root);
                    Application.loadedLevelName = request.Key;
                }
                Build(build);
            }
        }

        /// <summary>Runs a builder as a scene load: Awake/OnEnable wait until every object of it exists.</summary>
        internal static void Build(Action build)
        {
            building++;
            int first = built.Count;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            var made = built.Skip(first).ToList();
            if (building == 0)
                built.Clear();
            foreach (var go in made)
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        Wake(c);
        }

        internal static void Frame(float step)
        {
            ProcessLoads();
            Time.Advance(step);
            Input.NextFrame();

            bool any = true;
            while (any)
            {
                any = false;
                foreach (var c in LiveComponents())
                    if (!c.started && c.awoken && IsRunning(c))
                    {
                        c.started = true;
                        any = true;
                        var routine = Messages.Call(c, "Start") as System.Collections.IEnumerator;
                        var mb = c as MonoBehaviour;
                        if (routine != null && mb != null && !mb.destroyed)
                            mb.StartCoroutine(routine);
                    }
            }

            // No FixedUpdate pass runs in this frame loop, unlike Unity, which calls FixedUpdate
            // on its fixed timestep before Update; scripts that rely on it get no calls here.
            Run("Update");
            foreach (var co in coroutines.ToArray())
                if (co.Ready(false))
                    co.Step();
            Run("LateUpdate");
            foreach (var co in coroutines.ToArray())
                if (co.Ready(true))
                    co.Step();
            coroutines.RemoveAll(co => co.done);

            foreach (var entry in destroyQueue.ToArray())
                if (entry.Value <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            ProcessLoads();
        }

        static bool IsRunning(Component c)
        {
            var b = c as Behaviour;
            return !c.destroyed && c.gameObject.activeInHierarchy && (b == null || b.enabled);
        }

        static List<Component> LiveComponents()
        {
            var list = new List<Component>();
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    list.AddRange(go.components);
            return list;
        }

        static void Run(string method)
        {
            foreach (var c in LiveComponents())
                if (c.started && IsRunning(c))
                    Messages.Call(c, method);
        }

        internal static void Reset()
        {
            loadQueue.Clear();
            destroyQueue.Clear();
            foreach (var root in Roots())
                DestroyNow(root);
            objects.Clear();
            coroutines.Clear();
            Time.Reset();
            Input.Reset();
            Application.loadedLevelName = null;
        }
    }

    /// <summary>Calls methods by name like Unity's messages: the most-derived declaration, private ones too.</summary>
    internal static class Messages
    {
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo[] found;
            if (!cache.TryGetValue(key, out found))
            {
                found = new MethodInfo[0];
                for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
                {
                    var methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod).ToArray();
                    if (methods.Length > 0)
                    {
                        found = methods;
                        break;
                    }
                }
                cache[key] = found;
            }
            return found;
        }

        internal static object Call(Component c, string name)
        {
            var method = Find(c.GetType(), name).FirstOrDefault(m => m.GetParameters().Length == 0);
            return method == null ? null : Invoke(c, method, new object[0]);
        }

        internal static bool Send(Component c, string name, object value)
        {
            var methods = Find(c.GetType(), name);
            var method = methods.FirstOrDefault(m => m.GetParameters().Length == (value == null ? 0 : 1)) ?? methods.FirstOrDefault();
            if (method == null)
                return false;
            Invoke(c, method, method.GetParameters().Length == 0 ? new object[0] : new[] { value });
            return true;
        }

        static object Invoke(Component c, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
