// Stand-in of the Unity engine's player loop (one thread): objects and scenes, Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy by reflection, Destroy at the end of the frame.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static int HoldActivation;
        internal static readonly List<SceneData> Scenes = new List<SceneData>();
        internal static SceneData Active;
        internal static SceneData Building;
        internal static SceneData DontDestroy;
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        internal static readonly List<Action> PendingLoads = new List<Action>();
        private static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        private static readonly List<KeyValuePair<Object, float>> PendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> Methods = new Dictionary<string, MethodInfo>();
        internal static bool QuitRequested;

        internal static SceneData TargetScene()
        {
            if (Building != null)
            {
                return Building;
            }
            if (Active == null)
            {
                Active = new SceneData("");
                Active.isLoaded = true;
                Scenes.Add(Active);
            }
            return Active;
        }

        internal static SceneData DontDestroyScene()
        {
            if (DontDestroy == null)
            {
                DontDestroy = new SceneData("DontDestroyOnLoad");
                DontDestroy.isLoaded = true;
            }
            return DontDestroy;
        }

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            go._scene = scene;
            if (scene != null)
            {
                scene.roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            if (go._scene != null)
            {
                go._scene.roots.Remove(go);
            }
            go._scene = null;
        }

        internal static void MoveRootToScene(GameObject go, SceneData scene)
        {
            RemoveRoot(go);
            AddRoot(go, scene);
        }

        internal static List<Transform> RootTransforms(GameObject go)
        {
            if (go._scene == null)
            {
                return null;
            }
            return go._scene.roots.ConvertAll(r => r.transform);
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            var roots = go._scene == null ? null : go._scene.roots;
            if (roots != null)
            {
                roots.Remove(go);
                roots.Insert(Math.Max(0, Math.Min(index, roots.Count)), go);
            }
        }

        internal static void Register(Component c)
        {
            var b = c as Behaviour;
            if (b != null)
            {
                Behaviours.Add(b);
            }
        }

        internal static bool IsLive(GameObject go)
        {
            var scene = go.transform.root._go._scene;
            return scene != null && scene.isLoaded && !go._destroyed;
        }

        // Brings the behaviours under go to the state Unity gives them: Awake once active in a loaded scene,
        // OnEnable/OnDisable as activity and enabled change; coroutines stop when the object is deactivated.
        internal static void UpdateActivation(GameObject go)
        {
            if (HoldActivation > 0 || ReferenceEquals(go, null) || go._destroyed)
            {
                return;
            }
            foreach (var c in go._components.ToArray())
            {
                var b = c as Behaviour;
                if (b == null || b._destroyed)
                {
                    continue;
                }
                if (!b._awoken && IsLive(go) && go.activeInHierarchy)
                {
                    b._awoken = true;
                    Send(b, "Awake");
                }
                bool active = IsLive(go) && go.activeInHierarchy;
                bool want = active && b._awoken && b.enabled && !b._destroyed;
                if (want && !b._onEnabled)
                {
                    b._onEnabled = true;
                    Send(b, "OnEnable");
                }
                else if (!want && b._onEnabled)
                {
                    b._onEnabled = false;
                    Send(b, "OnDisable");
                }
                if (!active && b is MonoBehaviour)
                {
                    Coroutines.StopAll((MonoBehaviour)b);
                }
            }
            foreach (var child in go.transform._children.ToArray())
            {
                UpdateActivation(child._go);
            }
        }

        internal static object Send(Behaviour b, string message, params object[] args)
        {
            var m = FindMethod(b.GetType(), message, args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                LogException(e);
            }
            return null;
        }

        private static MethodInfo FindMethod(Type type, string message, int argc)
        {
            var key = type.AssemblyQualifiedName + "|" + message;
            MethodInfo found;
            if (Methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == message && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            Methods[key] = found;
            return found;
        }

        internal static void LogException(Exception e)
        {
            Console.Error.WriteLine("[Exception] " + e);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunPendingDestroys()
        {
            foreach (var entry in PendingDestroy.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    PendingDestroy.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj))
            {
                return;
            }
            var go = obj as GameObject;
            if (go != null)
            {
                DisableTree(go);
                DestroyTree(go);
                var t = go.transform;
                if (ReferenceEquals(t._parent, null))
                {
                    RemoveRoot(go);
                }
                else
                {
                    t._parent._children.Remove(t);
                }
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            var c = obj as Component;
            if (c != null)
            {
                DestroyComponent(c, true);
                c._go._components.Remove(c);
                return;
            }
            obj._destroyed = true;
        }

        private static void DisableTree(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                var b = c as Behaviour;
                if (b != null && b._onEnabled)
                {
                    b._onEnabled = false;
                    Send(b, "OnDisable");
                }
            }
            foreach (var child in go.transform._children.ToArray())
            {
                DisableTree(child._go);
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                DestroyComponent(c, false);
            }
            go._destroyed = true;
            foreach (var child in go.transform._children.ToArray())
            {
                DestroyTree(child._go);
            }
        }

        private static void DestroyComponent(Component c, bool disable)
        {
            var b = c as Behaviour;
            if (b != null)
            {
                if (disable && b._onEnabled)
                {
                    b._onEnabled = false;
                    Send(b, "OnDisable");
                }
                if (b._awoken)
                {
                    Send(b, "OnDestroy");
                }
                if (b is MonoBehaviour)
                {
                    Coroutines.StopAll((MonoBehaviour)b);
                }
                Behaviours.Remove(b);
            }
            c._destroyed = true;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            var scenes = new List<SceneData>(Scenes);
            if (DontDestroy != null)
            {
                scenes.Add(DontDestroy);
            }
            var found = new List<Object>();
            foreach (var scene in scenes)
            {
                if (!scene.isLoaded)
                {
                    continue;
                }
                foreach (var root in scene.roots.ToArray())
                {
                    if (type == typeof(GameObject))
                    {
                        CollectGameObjects(root, found);
                    }
                    else
                    {
                        foreach (var c in root.GetComponentsInChildren<Component>())
                        {
                            if (type.IsInstanceOfType(c))
                            {
                                found.Add(c);
                            }
                        }
                    }
                }
            }
            return found;
        }

        private static void CollectGameObjects(GameObject go, List<Object> found)
        {
            if (go.activeInHierarchy)
            {
                found.Add(go);
                foreach (var child in go.transform._children)
                {
                    CollectGameObjects(child._go, found);
                }
            }
        }

        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static double _lastFrameAt;

        internal static double RealTime
        {
            get { return Clock.Elapsed.TotalSeconds; }
        }

        /// <summary>
        /// Unlike Unity's player loop, a frame here sends no FixedUpdate, OnGUI or render messages;
        /// it only runs Start, Update, queued scene loads, coroutines, LateUpdate and destroys.
        /// </summary>
        internal static void Step()
        {
            var now = RealTime;
            var unscaled = Math.Min(now - _lastFrameAt, 1.0 / 3.0);
            _lastFrameAt = now;
            Time._frameCount++;
            Time._deltaTime = (float)(unscaled * Time.timeScale);
            Time._time += Time._deltaTime;
            Input.BeginFrame();

            RunStarts();
            foreach (var b in Behaviours.ToArray())
            {
                if (b._onEnabled && b._started && !b._destroyed)
                {
                    Send(b, "Update");
                }
            }
            foreach (var load in PendingLoads.ToArray())
            {
                PendingLoads.Remove(load);
                load();
            }
            Coroutines.Resume(false);
            foreach (var b in Behaviours.ToArray())
            {
                if (b._onEnabled && b._started && !b._destroyed)
                {
                    Send(b, "LateUpdate");
                }
            }
            RunPendingDestroys();
            Coroutines.Resume(true);
            RunPendingDestroys();
            Input.EndFrame();
        }

        // Start runs once, before the first Update, for each behaviour that is enabled and active.
        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var b in Behaviours.ToArray())
                {
                    if (b._onEnabled && !b._started && !b._destroyed)
                    {
                        any = true;
                        b._started = true;
                        var routine = Send(b, "Start") as System.Collections.IEnumerator;
                        if (routine != null && b is MonoBehaviour && Object.IsAlive(b) && b._onEnabled)
                        {
                            ((MonoBehaviour)b).StartCoroutine(routine);
                        }
                    }
                }
            }
        }

        internal static void Reset()
        {
            var all = new List<SceneData>(Scenes);
            if (DontDestroy != null)
            {
                all.Add(DontDestroy);
            }
            foreach (var scene in all)
            {
                foreach (var root in scene.roots.ToArray())
                {
                    DestroyNow(root);
                }
                scene.isLoaded = false;
            }
            Scenes.Clear();
            Active = null;
            Building = null;
            DontDestroy = null;
            HoldActivation = 0;
            Builders.Clear();
            PendingLoads.Clear();
            Behaviours.Clear();
            PendingDestroy.Clear();
            Coroutines.All.Clear();
            Resources.ClearCache();
            QuitRequested = false;
            Time.Restart();
            _lastFrameAt = RealTime;
            Input.Clear();
        }
    }

    public static class EngineHost
    {
        public static void Reset(string persistentDataPath)
        {
            Engine.Reset();
            Application.persistentDataPath = persistentDataPath;
        }

        public static void RegisterScene(string name, Action build)
        {
            Engine.Builders[name] = build;
        }

        public static bool RunUntil(Func<bool> done, double timeoutSeconds)
        {
            var start = Engine.RealTime;
            while (!done())
            {
                if (Engine.QuitRequested || Engine.RealTime - start >= timeoutSeconds)
                {
                    return done();
                }
                var frameStart = Engine.RealTime;
                Engine.Step();
                // With targetFrameRate zero or less, frames here are paced at 60 per second, while
                // Unity instead uses its platform default rate.
                var rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
                var rest = 1.0 / rate - (Engine.RealTime - frameStart);
                if (rest > 0)
                {
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(rest));
                }
            }
            return true;
        }

        public static void RunFor(double seconds)
        {
            RunUntil(() => false, seconds);
        }

        public static bool QuitRequested
        {
            get { return Engine.QuitRequested; }
        }

        internal static void RequestQuit()
        {
            Engine.QuitRequested = true;
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        /// <summary>The screen point Input.mousePosition reports (a click's point; zero when it ends).</summary>
        public static void PointAt(Vector2 point)
        {
            Input.mousePosition = point;
        }

        /// <summary>The app goes to (true) or comes back from (false) the background: OnApplicationPause to the active behaviours.</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                Engine.Send(b, "OnApplicationPause", paused);
            }
        }

        // A saved scene's root object; a UI scene's root holds its Canvas.
        public static GameObject CreatePlaceholder(string name)
        {
            var go = Serialization.NewPlaceholder(name);
            Engine.AddRoot(go, Engine.TargetScene());
            go.AddComponentInternal(typeof(Canvas), null);
            return go;
        }

        public static void FillSerializedFields(Component c)
        {
            Engine.HoldActivation++;
            try
            {
                Serialization.Fill(c, c.gameObject, new List<Type> { c.GetType() });
            }
            finally
            {
                Engine.HoldActivation--;
            }
            Engine.UpdateActivation(c.gameObject);
        }
    }

    public static class Time
    {
        internal static int _frameCount;
        internal static float _time;
        internal static float _deltaTime;
        private static double _startedAt;

        public static float time
        {
            get { return _time; }
        }

        public static float deltaTime
        {
            get { return _deltaTime; }
        }

        /// <summary>
        /// Unlike Unity, where it counts from application start, here it counts from the last
        /// Engine.Reset.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)(Engine.RealTime - _startedAt); }
        }

        public static int frameCount
        {
            get { return _frameCount; }
        }

        public static float timeScale { get; set; } = 1f;

        internal static void Restart()
        {
            _frameCount = 0;
            _time = 0f;
            _deltaTime = 0f;
            timeScale = 1f;
            _startedAt = Engine.RealTime;
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only Escape is defined here, while Unity's KeyCode lists every key and also gives Escape
        /// the value 27.
        /// </summary>
        Escape = 27
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>The screen point of the pointer: where the host's click points during that click, else (0,0).</summary>
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Unity's Input also has GetKey, GetKeyUp and touch queries; here only a key given to
        /// EngineHost.PressKey shows, and it reads as down only during the next Step.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return Down.Contains(key);
        }

        internal static void Press(KeyCode key)
        {
            Pressed.Add(key);
        }

        internal static void BeginFrame()
        {
            Down.Clear();
            Down.UnionWith(Pressed);
            Pressed.Clear();
        }

        internal static void EndFrame()
        {
            Down.Clear();
        }

        internal static void Clear()
        {
            Pressed.Clear();
            Down.Clear();
            multiTouchEnabled = true;
            mousePosition = Vector3.zero;
        }
    }
}
