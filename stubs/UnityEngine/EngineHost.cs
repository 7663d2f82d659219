// Host side of the Unity stand-in (not Unity API): what the Unity player does for a scene: the
// life cycle (Awake, Start, Update, OnDestroy) called by reflection, frames, coroutines,
// Instantiate's deep copy and Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static bool loaded;

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public double resumeAt;
        }

        public static IEnumerable<GameObject> Roots
        {
            get { return roots.Select(t => t.gameObject).ToArray(); }
        }

        /// <summary>Empties the scene, as a new start of the player has it.</summary>
        public static void Reset()
        {
            roots.Clear();
            routines.Clear();
            pendingDestroy.Clear();
            loaded = false;
        }

        /// <summary>Loads the scene the host built: Awake on what is active, then Start on the first frame.</summary>
        public static void Load()
        {
            loaded = true;
            foreach (GameObject g in Walk(true).ToList())
            {
                if (g.activeInHierarchy)
                {
                    AwakeComponents(g);
                }
            }
        }

        /// <summary>Runs one frame, then frames until no coroutine is pending or the time is up.</summary>
        public static void RunUntilIdle(double seconds = 30)
        {
            Stopwatch watch = Stopwatch.StartNew();
            Frame();
            while (routines.Count > 0 && watch.Elapsed.TotalSeconds < seconds)
            {
                Thread.Sleep(5);
                Frame();
            }
        }

        public static void Frame()
        {
            // Unlike the Unity player, this frame calls no FixedUpdate, LateUpdate, OnEnable or
            // OnDisable; only Awake, Start, Update and OnDestroy are ever looked up by name.
            List<MonoBehaviour> behaviours = Walk(true).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => b.awoken && !b.started && b.enabled && Live(b)))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && b.enabled && Live(b)))
            {
                Call(b, "Update");
            }
            foreach (Routine r in routines.ToArray())
            {
                // Coroutines stop here only when their owner is destroyed; in Unity, deactivating
                // the owner's GameObject also stops them, so here they keep running on inactive
                // objects.
                if (r.owner.destroyed)
                {
                    routines.Remove(r);
                }
                else if (Ready(r))
                {
                    Step(r);
                }
            }
            Sweep();
        }

        public static void LogException(Exception e)
        {
            string where = (e.StackTrace ?? "").Split('\n')[0].Trim();
            Console.WriteLine(e.GetType().Name + ": " + e.Message + (where == "" ? "" : "\n  " + where));
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.destroyed && b.gameObject.activeInHierarchy;
        }

        internal static IEnumerable<GameObject> Walk(bool activeOnly)
        {
            return roots.ToArray().SelectMany(t => Walk(t.gameObject, activeOnly));
        }

        internal static IEnumerable<GameObject> Walk(GameObject root, bool activeOnly)
        {
            if (activeOnly && !root.activeSelf)
            {
                yield break;
            }
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
            {
                foreach (GameObject g in Walk(child.gameObject, activeOnly))
                {
                    yield return g;
                }
            }
        }

        internal static void Awaken(GameObject g)
        {
            if (loaded && g.activeInHierarchy)
            {
                foreach (GameObject child in Walk(g, true).ToList())
                {
                    AwakeComponents(child);
                }
            }
        }

        static void AwakeComponents(GameObject g)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awoken && g.activeInHierarchy)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
        }

        static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine { owner = owner };
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
        }

        static bool Ready(Routine r)
        {
            if (r.wait is AsyncOperation operation)
            {
                return operation.isDone;
            }
            return clock.Elapsed.TotalSeconds >= r.resumeAt;
        }

        static void Step(Routine r)
        {
            while (true)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    routines.Remove(r);
                    return;
                }
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0)
                    {
                        routines.Remove(r);
                        return;
                    }
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.wait = top.Current;
                // Any yielded value other than WaitForSeconds or AsyncOperation, WaitForEndOfFrame
                // included, resumes on the next frame; Unity resumes WaitForEndOfFrame later in
                // the same frame, after rendering.
                r.resumeAt = clock.Elapsed.TotalSeconds + (r.wait is WaitForSeconds w ? w.seconds : 0);
                return;
            }
        }

        internal static void Destroy(Object obj)
        {
            // Other objects, such as textures, are ignored by this stub, while Unity's Destroy
            // also frees assets.
            if (obj is GameObject || obj is Component)
            {
                pendingDestroy.Add(obj);
            }
        }

        static void Sweep()
        {
            foreach (Object obj in pendingDestroy.ToArray())
            {
                GameObject g = obj as GameObject;
                IEnumerable<Component> gone = g != null
                    ? Walk(g, false).SelectMany(x => x.components).ToList()
                    : new[] { (Component)obj };
                foreach (Component c in gone.Where(c => !c.destroyed))
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour b && b.awoken)
                    {
                        Call(b, "OnDestroy");
                    }
                }
                if (g != null)
                {
                    g.destroyed = true;
                    g.transform.SetParent(null);
                    roots.Remove(g.transform);
                }
                else
                {
                    ((Component)obj).gameObject.components.Remove((Component)obj);
                }
            }
            pendingDestroy.Clear();
        }

        /// <summary>
        /// Instantiate: a deep copy of the object, its children and their components; fields that
        /// point inside the original point at the copy, listeners included.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, parent, map);
            copy.name = source.name + "(Clone)";
            foreach (Object c in map.Values.Where(v => v is Component && !(v is Transform)).ToList())
            {
                Remap(c, map);
            }
            Awaken(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, active = source.active };
            copy.transform.SetParent(parent);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component k = (Component)c.ShallowCopy();
                if (k is MonoBehaviour b)
                {
                    b.awoken = false;
                    b.started = false;
                }
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static void Remap(Object component, Dictionary<Object, Object> map)
        {
            // Every instance field is remapped here, private and non-serialized ones included, and
            // List fields are not walked, so their items keep pointing at the original objects;
            // Unity's Instantiate works on serialized fields only and remaps references inside
            // lists as well.
            for (Type t = component.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(component);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                    {
                        f.SetValue(component, mapped);
                    }
                    else if (value is UnityEventBase e)
                    {
                        f.SetValue(component, e.CopyFor(map));
                    }
                    else if (value is Object[] array)
                    {
                        Object[] copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (copy[i] != null && map.TryGetValue(copy[i], out Object item))
                            {
                                copy[i] = item;
                            }
                        }
                        f.SetValue(component, copy);
                    }
                }
            }
        }
    }
}
