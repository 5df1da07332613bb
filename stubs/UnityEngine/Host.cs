// Stand-in for the Unity engine (a host, not rebuilt): the frame loop, messages, coroutines,
// cloning and destruction that the scripts rely on. Host itself is not Unity API: it is the
// host-facing side that the example and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<Object> objects = new List<Object>();
        internal static readonly List<(Object obj, float at)> pending = new List<(Object, float)>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int frame;

        /// <summary>
        /// Runs one frame: Start for behaviours not yet started, Update, coroutines, LateUpdate, then
        /// what was destroyed this frame goes.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Each("Start");
            Each("Update");
            foreach (var c in coroutines.ToArray())
                Resume(c);
            Each("LateUpdate");
            foreach (var p in pending.ToArray())
                if (p.at <= Time.time)
                {
                    pending.Remove(p);
                    DestroyNow(p.obj);
                }
        }

        /// <summary>Destroys every object and asset and resets the clock, between runs.</summary>
        public static void Clear()
        {
            foreach (var o in objects.ToArray())
                if (!(o is Component))
                    DestroyNow(o);
            coroutines.Clear();
            pending.Clear();
            axes.Clear();
            Time.time = 0;
        }

        /// <summary>Sets what Input.GetAxis answers for the axis.</summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        /// <summary>Sets a serialized field as the engine's loader fills it from a scene or an asset.</summary>
        public static T Serialized<T>(T target, string field, object value)
        {
            object boxed = target;
            boxed.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(boxed, value);
            return (T)boxed;
        }

        static MonoBehaviour[] Running()
        {
            return objects.OfType<MonoBehaviour>().Where(b => b.awake && b.gameObject.activeInHierarchy).ToArray();
        }

        /// <summary>Start goes to the behaviours not yet started, the other messages to the started ones.</summary>
        static void Each(string message)
        {
            foreach (var b in Running())
                if (b && b.gameObject.activeInHierarchy && b.started == (message != "Start"))
                {
                    b.started = true;
                    Send(b, message);
                }
        }

        /// <summary>Runs the message declared by the most derived class, private ones included.</summary>
        internal static void Send(Object target, string message)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = key.Item1; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>Awake for each behaviour of an active hierarchy that has not had it.</summary>
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
                if (!b.awake && b)
                {
                    b.awake = true;
                    Send(b, "Awake");
                }
            foreach (var child in go.transform.children.ToArray())
                Wake(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (var component in go.components.ToArray())
                    DestroyNow(component);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour b && b.awake)
                    Send(b, "OnDestroy");
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
            objects.Remove(obj);
        }

        /// <summary>
        /// Clones the whole hierarchy with its components' serialized fields; references into the
        /// hierarchy point at the clones, references outside it stay.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source, parent, map);
            root.name = source.name + "(Clone)";
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.localRotation = rotation;
            }
            foreach (var pair in map)
                if (!(pair.Key is Transform) && pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            Wake(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components)
                if (!(component is Transform))
                    map[component] = copy.Attach(component.GetType());
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        var value = f.GetValue(from);
                        f.SetValue(to, value is Object o && map.TryGetValue(o, out var cloned) ? cloned : value);
                    }
        }

        /// <summary>Runs the routine to its first yield at once; the rest runs in later frames.</summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            do
            {
                if (!c.routine.MoveNext())
                {
                    coroutines.Remove(c);
                    return;
                }
            } while (c.routine.Current is WaitUntil u && u.predicate());
            c.frame = frame;
            c.since = Time.time;
        }

        /// <summary>A coroutine of a destroyed or inactive behaviour stops.</summary>
        static void Resume(Coroutine c)
        {
            if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                coroutines.Remove(c);
            else if (c.frame < frame && coroutines.Contains(c))
            {
                var ready = c.routine.Current switch
                {
                    WaitForSeconds w => Time.time - c.since >= w.seconds,
                    WaitUntil u => u.predicate(),
                    _ => true,
                };
                if (ready)
                    Step(c);
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float since;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }
}
