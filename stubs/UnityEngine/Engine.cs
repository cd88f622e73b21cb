// Stand-in for the Unity engine (not Unity itself): the player loop that a host steps once per
// frame, scenes that the host registers, coroutines, destruction and cloning.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> delayedDestroys = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        static readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static (string name, AsyncOperation op) pendingScene;
        internal static string activeScene = "";
        internal static int frame;
        internal static bool quit;

        public static bool QuitRequested => quit;

        /// <summary>Registers a scene by name with the function that builds its objects.</summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Runs an action on the main thread at the next step.</summary>
        public static void Post(Action action) => mainThread.Enqueue(action);

        public static void PressKey(KeyCode key) => keysDown.Add(key);

        /// <summary>Every object in the active and kept scenes.</summary>
        public static IReadOnlyList<GameObject> Objects => objects.ToArray();

        /// <summary>One frame: a pending scene load, main-thread work, Start, Update, coroutines.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            if (pendingScene.name != null) LoadPendingScene();
            while (mainThread.TryDequeue(out var action)) Guard(action);
            foreach (var b in AllBehaviours().Where(b => b.awoken && !b.started && b.isActiveAndEnabled))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in AllBehaviours().Where(b => b.started && b.isActiveAndEnabled))
                Send(b, "Update");
            foreach (var c in coroutines.ToArray())
            {
                if (c.owner == null || !c.owner.isActiveAndEnabled) coroutines.Remove(c);
                else if (Ready(c)) Advance(c);
            }
            foreach (var d in delayedDestroys.Where(d => d.at <= Time.time).ToList())
            {
                delayedDestroys.Remove(d);
                DestroyNow(d.obj);
            }
            keysDown.Clear();
        }

        /// <summary>Steps at the given rate until Application.Quit.</summary>
        public static void Run(int fps = 60)
        {
            var frameTime = TimeSpan.FromSeconds(1.0 / fps);
            while (!quit)
            {
                var started = DateTime.UtcNow;
                Step(1f / fps);
                var left = frameTime - (DateTime.UtcNow - started);
                if (left > TimeSpan.Zero) Thread.Sleep(left);
            }
        }

        internal static AsyncOperation RequestScene(string name)
        {
            var op = new AsyncOperation();
            pendingScene = (name, op);
            return op;
        }

        static void LoadPendingScene()
        {
            var (name, op) = pendingScene;
            pendingScene = default;
            foreach (var go in objects.ToArray().Where(go => go.transform.parent is null && !go.kept))
                DestroyNow(go);
            activeScene = name;
            Console.WriteLine($"[Scene] {name}");
            if (scenes.TryGetValue(name, out var build)) Guard(build);
            else Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been registered.");
            op.Complete();
        }

        static IEnumerable<Behaviour> AllBehaviours() => objects.ToArray().SelectMany(go => go.components.OfType<Behaviour>()).ToArray();

        internal static IEnumerable<Behaviour> Behaviours(GameObject go) => go.GetComponentsInChildren<Behaviour>();

        internal static void Awaken(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.isActiveAndEnabled && !b.destroyed) Send(b, "OnEnable");
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        internal static void Send(Component target, string name)
        {
            var method = FindMethod(target.GetType(), name);
            if (method != null && method.GetParameters().Length == 0) Guard(() => method.Invoke(target, null));
        }

        /// <summary>Logs an exception thrown by a callback, as Unity does, and goes on.</summary>
        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static bool Ready(Coroutine c) => c.waitingOn switch
        {
            WaitForSeconds _ => Time.time >= c.waitUntil - 1e-4f,
            AsyncOperation op => op.isDone,
            CustomYieldInstruction y => !y.keepWaiting,
            Coroutine other => other.done,
            _ => frame > c.frame,
        };

        static void Advance(Coroutine c)
        {
            while (true)
            {
                if (c.stack.Count == 0)
                {
                    c.done = true;
                    coroutines.Remove(c);
                    return;
                }
                var top = c.stack.Peek();
                bool moved = false, failed = true;
                Guard(() => { moved = top.MoveNext(); failed = false; });
                if (failed) c.stack.Clear();
                else if (!moved) c.stack.Pop();
                if (!moved) continue;
                if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingOn = top.Current;
                c.frame = frame;
                if (top.Current is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
                return;
            }
        }

        internal static void DestroyLater(Object obj, float delay) => delayedDestroys.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var component in go.components.ToArray()) DestroyNow(component);
                go.destroyed = true;
                go.transform.parent = null;
                objects.Remove(go);
            }
            else if (obj is Component component)
            {
                if (component is Behaviour b && b.awoken)
                {
                    if (b.isActiveAndEnabled) Send(b, "OnDisable");
                    Send(b, "OnDestroy");
                }
                coroutines.RemoveAll(c => ReferenceEquals(c.owner, component));
                component.destroyed = true;
                if (!(component is Transform)) component.gameObject.components.Remove(component);
            }
            else obj.destroyed = true;
        }

        /// <summary>Clones an object with its components and children, as Instantiate does.</summary>
        internal static GameObject Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(source, parent, map);
            clone.name = source.name + "(Clone)";
            foreach (var component in map.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                for (var t = component.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is Object o && map.TryGetValue(o, out var mapped))
                            field.SetValue(component, mapped);
            }
            if (clone.activeInHierarchy)
                foreach (var b in Behaviours(clone).Where(b => b.gameObject.activeInHierarchy).ToList()) Awaken(b);
            return clone;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.active = source.activeSelf;
            go.transform.parent = parent;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)memberwiseClone.Invoke(component, null);
                copy.gameObject = go;
                if (copy is Behaviour b) b.awoken = b.started = false;
                go.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.children.ToArray()) CloneTree(child.gameObject, go.transform, map);
            return go;
        }
    }

    public class YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float waitUntil;
        internal int frame;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; protected set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
