// Engine stand-in: the player loop that Unity runs (Awake, OnEnable, Start, Update, LateUpdate,
// coroutines, Invoke, SendMessage, Destroy at the end of the frame, Instantiate, scene loading and
// Resources), plus the calls through which the host program plays Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string name;
        public bool loaded;
        public SceneData(string name) => this.name = name;
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<(string scene, LoadSceneMode mode, AsyncOperation op)> loads = new List<(string, LoadSceneMode, AsyncOperation)>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Task> web = new List<Task>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene, building;
        static readonly SceneData assets = new SceneData("assets");
        static readonly SceneData kept = new SceneData("DontDestroyOnLoad") { loaded = true };

        /// <summary>Every error and exception logged since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>What was shown or played that a printed screen can't hold (a shake, a sound, the
        /// recorder's playback and share sheet), until the host takes it.</summary>
        public static readonly List<string> Happened = new List<string>();
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        internal static SceneData Target => building ?? activeScene ?? kept;
        internal static bool Dormant(GameObject go)
        {
            SceneData scene = go.transform.root.gameObject.sceneData;
            return scene == assets || scene == building;
        }

        /// <summary>Starts a fresh engine: no scenes, time zero, the app's folders under dataRoot.</summary>
        public static void Reset(string dataRoot)
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); loads.Clear();
            web.Clear(); scenes.Clear(); Errors.Clear(); Happened.Clear(); sceneBuilders.Clear(); resources.Clear();
            activeScene = building = null;
            QuitRequested = false;
            Time.Reset();
            Input.EndFrame();
            Application.SetRoot(dataRoot);
            RemoteSettings.Load();
            AndroidJavaObject.calls.Clear();
            Everyplay.Reset();
        }

        /// <summary>The object's names from its root down, joined by '/'.</summary>
        public static string PathOf(GameObject go) => go.transform.parent is null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

        public static void RegisterScene(string name, Action build) => sceneBuilders[name] = build;

        /// <summary>Builds objects outside every scene, as assets: they never wake. Used for prefabs.</summary>
        public static T Asset<T>(Func<T> make)
        {
            SceneData outer = building;
            building = assets;
            try { return make(); }
            finally { building = outer; }
        }

        public static void RegisterResource(string path, Object asset) => resources[path] = asset;
        internal static Object LoadResource(string path) => resources.TryGetValue(path, out Object o) ? o : null;

        /// <summary>Names of the loaded scenes, the active one first.</summary>
        public static IEnumerable<string> LoadedScenes => scenes.OrderBy(s => s != activeScene).Select(s => s.name);

        /// <summary>The root objects of the loaded scenes and of DontDestroyOnLoad.</summary>
        public static IEnumerable<GameObject> Roots() =>
            objects.Where(g => !g.destroyed && g.transform.parent is null && g.sceneData is { loaded: true }).ToList();

        /// <summary>Loads a scene at once, as the player does with the first scene of the build.</summary>
        public static void LoadFirstScene(string name) => DoLoad(name, LoadSceneMode.Single);

        public static void Frame()
        {
            Time.Advance();
            RunLoads();
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.isActiveAndEnabled)
                    Call(b, "Update");
            }
            foreach (var invoke in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(invoke);
                if (!invoke.owner.destroyed)
                    Call(invoke.owner, invoke.method);
            }
            WaitForWeb();
            foreach (Coroutine routine in routines.ToArray())
            {
                if (routine.owner.destroyed)
                    routines.Remove(routine);
                else if (routine.Ready())
                    Step(routine);
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.isActiveAndEnabled)
                    Call(b, "LateUpdate");
            }
            if (Time.frameCount == 1)
                RemoteSettings.RaiseUpdated();
            FlushDestroyed();
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));
            for (int i = 0; i < frames && !QuitRequested; i++)
                Frame();
        }

        static void WaitForWeb()
        {
            Task[] pending = web.ToArray();
            web.Clear();
            try { Task.WaitAll(pending, TimeSpan.FromSeconds(30)); }
            catch (AggregateException) { }
        }

        // ---- Lifecycle ----

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (Dormant(go))
                return;
            if (nowActive)
                Activate(go, null);
            else
                Deactivate(go, true);
        }

        /// <summary>Wakes and enables the behaviours of an object that became active, and of its active
        /// children; with only set, wakes that one behaviour.</summary>
        internal static void Activate(GameObject go, MonoBehaviour only)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in only != null ? new Component[] { only } : go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        behaviours.Add(b);
                        Call(b, "Awake");
                    }
                    if (b.enabled && go.activeInHierarchy)
                        Call(b, "OnEnable");
                }
            }
            if (only == null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    Activate(child.gameObject, null);
            }
        }

        static void Deactivate(GameObject go, bool top)
        {
            if (!top && !go.active)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && b.enabled)
                {
                    StopCoroutines(b);
                    Call(b, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                Deactivate(child.gameObject, false);
        }

        internal static object Call(MonoBehaviour target, string method, params object[] args)
        {
            MethodInfo info = FindMethod(target.GetType(), method, args.Length);
            if (info == null)
                return null;
            try
            {
                object result = info.Invoke(target, info.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine)
                    StartCoroutine(target, routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name + args), out MethodInfo cached))
                return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= args)
                    .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
            }
            return methods[(type, name + args)] = found;
        }

        internal static void SendMessage(GameObject go, string method, object value)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b)
                    Call(b, method, value);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.time + delay));

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            Step(co);
            if (!co.done)
                routines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in routines.Where(r => r.owner == (object)owner).ToArray())
            {
                co.done = true;
                routines.Remove(co);
            }
        }

        static void Step(Coroutine co)
        {
            co.steppedAt = Time.frameCount;
            try
            {
                while (co.stack.Count > 0)
                {
                    IEnumerator top = co.stack.Peek();
                    if (!top.MoveNext())
                    {
                        co.stack.Pop();
                        continue;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        co.stack.Push(nested);
                        continue;
                    }
                    co.Wait(top.Current);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            co.done = true;
            routines.Remove(co);
        }

        // ---- Destroy and Instantiate ----

        internal static void Destroy(Object o)
        {
            if (!(o is null) && !o.destroyed && !doomed.Contains(o))
                doomed.Add(o);
        }

        static void FlushDestroyed()
        {
            while (doomed.Count > 0)
            {
                Object[] batch = doomed.ToArray();
                doomed.Clear();
                foreach (Object o in batch)
                    Kill(o);
            }
        }

        static void Kill(Object o)
        {
            if (o.destroyed)
                return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy)
                    Deactivate(go, true);
                KillTree(go);
                go.transform.parentTransform?.children.Remove(go.transform);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    if (b.isActiveAndEnabled)
                        Call(b, "OnDisable");
                    Call(b, "OnDestroy");
                    behaviours.Remove(b);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void KillTree(GameObject go)
        {
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    Call(b, "OnDestroy");
                    behaviours.Remove(b);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children.ToArray())
                KillTree(child.gameObject);
        }

        internal static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            go.transform.root.gameObject.sceneData = kept;
        }

        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Object> copies = new List<Object>();
            Copy(source, map, copies);
            foreach (Object copy in copies)
            {
                Remap(copy, map);
                copy.OnCloned();
            }
            GameObject root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            root.transform.parentTransform = null;
            root.sceneData = Target;
            if (!Dormant(root))
                Activate(root, null);
            return (Object)map[original];
        }

        static void Copy(GameObject go, Dictionary<object, object> map, List<Object> copies)
        {
            Object copy = go.Clone();
            map[go] = copy;
            copies.Add(copy);
            objects.Add((GameObject)copy);
            foreach (Component c in go.components)
            {
                Object componentCopy = c.Clone();
                map[c] = componentCopy;
                copies.Add(componentCopy);
            }
            foreach (Transform child in go.transform.children)
                Copy(child.gameObject, map, copies);
        }

        /// <summary>Points every reference into the copied hierarchy at its copy; events start empty.</summary>
        static void Remap(object target, Dictionary<object, object> map)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(target);
                    if (value is Object && map.TryGetValue(value, out object mapped))
                        f.SetValue(target, mapped);
                    else if (value is UnityEventBase)
                        f.SetValue(target, Activator.CreateInstance(value.GetType()));
                    else if (value is IList list && list.Cast<object>().Any(x => x != null && map.ContainsKey(x)))
                    {
                        IList copy = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType(), list);
                        for (int i = 0; i < copy.Count; i++)
                        {
                            if (copy[i] != null && map.TryGetValue(copy[i], out object item))
                                copy[i] = item;
                        }
                        f.SetValue(target, copy);
                    }
                }
            }
        }

        // ---- Scenes ----

        internal static void QueueLoad(string scene, LoadSceneMode mode, AsyncOperation op) => loads.Add((scene, mode, op));

        static void RunLoads()
        {
            foreach (var load in loads.ToArray())
            {
                if (load.op.progress < 0.9f)
                {
                    load.op.progress = Math.Min(0.9f, load.op.progress + 0.3f);
                    continue;
                }
                if (!load.op.allowSceneActivation)
                    continue;
                loads.Remove(load);
                DoLoad(load.scene, load.mode);
                load.op.progress = 1f;
                load.op.isDone = true;
            }
        }

        static void DoLoad(string name, LoadSceneMode mode)
        {
            if (!sceneBuilders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in scenes.ToArray())
                    Unload(s);
            }
            SceneData scene = new SceneData(name);
            building = scene;
            try { build(); }
            finally { building = null; }
            scene.loaded = true;
            scenes.Add(scene);
            if (mode == LoadSceneMode.Single || activeScene == null)
                activeScene = scene;
            foreach (GameObject root in objects.Where(g => g.sceneData == scene && g.transform.parent is null).ToArray())
                Activate(root, null);
        }

        internal static AsyncOperation UnloadScene(string name)
        {
            SceneData scene = scenes.FirstOrDefault(s => s.name == name);
            if (scene != null)
                Unload(scene);
            return new AsyncOperation { isDone = true, progress = 1f };
        }

        static void Unload(SceneData scene)
        {
            foreach (GameObject root in objects.Where(g => g.sceneData == scene && g.transform.parent is null).ToArray())
                Kill(root);
            scene.loaded = false;
            scenes.Remove(scene);
            if (activeScene == scene)
                activeScene = scenes.FirstOrDefault();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool done;
        internal Func<bool> finished;
        public bool isDone { get => done || (finished?.Invoke() ?? false); internal set => done = value; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int steppedAt;
        object waitingFor;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Wait(object instruction)
        {
            waitingFor = instruction;
            if (instruction is WaitForSeconds wait)
                resumeAt = Time.time + wait.seconds;
        }

        internal bool Ready() => steppedAt < Time.frameCount && waitingFor switch
        {
            WaitForSeconds _ => Time.time >= resumeAt - 1e-4f,
            AsyncOperation op => op.isDone,
            Coroutine co => co.done,
            _ => true,
        };
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.LoadResource(path);
    }
}
