// Stand-in for the engine's player loop. For hosts and tests only: frames, prefab registration, scene clearing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The game time that one frame advances.</summary>
        public static float timeStep = 1f / 60f;
        public static bool quitRequested { get; internal set; }
        /// <summary>Exceptions that scripts threw from messages and coroutines, as the engine logs them.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>Makes a GameObject that stands for a prefab asset: it is not in the scene and gets no messages.</summary>
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, false) { isAsset = true };
        }

        /// <summary>Lets Resources.Load find the prefab under that path.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefabs[path] = prefab;
        }

        /// <summary>
        /// A frame runs only Start, Update, coroutines, LateUpdate and the destroy queue, so unlike
        /// Unity nothing calls FixedUpdate, OnGUI or physics messages.
        /// </summary>
        public static void RunFrame()
        {
            Time.frameCount++;
            // Game time grows by exactly timeStep per frame, whatever real time has passed, where
            // Unity measures each frame's real duration.
            Time.time += timeStep;
            Time.unscaledTime += timeStep;
            Time.deltaTime = timeStep;
            var live = Live().ToList();
            foreach (var b in live.Where(b => !b.started && IsLive(b)))
            {
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine) ((MonoBehaviour)b).StartCoroutine(routine);
            }
            foreach (var b in live.Where(b => b.started && IsLive(b))) Call(b, "Update");
            Coroutine.StepAll();
            foreach (var b in live.Where(b => b.started && IsLive(b))) Call(b, "LateUpdate");
            ProcessDestroyQueue();
        }

        /// <summary>Runs frames until the condition holds, the application quits or maxFrames have run.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 100000)
        {
            for (int i = 0; i < maxFrames && !quitRequested; i++)
            {
                if (condition()) return true;
                RunFrame();
                if (WWW.pending > 0) Thread.Sleep(1);
            }
            return condition();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) RunFrame();
        }

        /// <summary>Clears the scene and the engine's state.</summary>
        public static void Reset()
        {
            // Objects are only marked destroyed, with no OnDisable or OnDestroy sent, unlike
            // unloading a scene in Unity, which sends both.
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            destroyQueue.Clear();
            prefabs.Clear();
            errors.Clear();
            Coroutine.running.Clear();
            quitRequested = false;
            Time.time = Time.unscaledTime = Time.deltaTime = 0;
            Time.frameCount = 0;
            Screen.fullScreen = false;
            Application.ResetSettings();
            PlayerPrefs.loadedFrom = null;
            WebPage.Close();
        }

        static IEnumerable<Behaviour> Live()
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<Behaviour>();
        }

        static bool IsLive(Behaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeSelf) return;
            foreach (var c in go.components.ToList()) Activate(c);
            foreach (var child in go.transform.children.ToList()) Activate(child.gameObject);
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
        }

        internal static void Deactivate(GameObject go)
        {
            if (!go.activeSelf) return;
            foreach (var c in go.components.ToList())
                if (c.awoken && c is Behaviour b && b.enabled) Call(c, "OnDisable");
            foreach (var child in go.transform.children.ToList()) Deactivate(child.gameObject);
        }

        static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj.destroyed) continue;
                if (obj is GameObject go)
                {
                    if (go.activeInHierarchy) Deactivate(go);
                    foreach (var t in go.transform.Hierarchy().ToList())
                    {
                        foreach (var c in t.gameObject.components.ToList())
                        {
                            if (c.awoken) Call(c, "OnDestroy");
                            c.destroyed = true;
                        }
                        t.gameObject.destroyed = true;
                        objects.Remove(t.gameObject);
                    }
                    if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                }
                else if (obj is Component c)
                {
                    if (c.awoken && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
                    if (c.awoken) Call(c, "OnDestroy");
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
                else
                {
                    Call(obj, "OnDisable");
                    Call(obj, "OnDestroy");
                    obj.destroyed = true;
                }
            }
        }

        /// <summary>Calls a script's message by name, whatever its access; what it throws is logged, as the engine does.</summary>
        internal static object Call(object target, string name, object argument = null)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = target.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                methods[key] = method;
            }
            if (method == null) return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 1 ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                errors.Add(e.InnerException);
                return null;
            }
        }
    }
}
