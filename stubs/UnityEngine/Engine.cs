// Stand-in for the Unity engine (UnityEngine): the frame loop that the host drives, and the
// engine's time, input, randomness, log and application values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// Not part of Unity: what the host calls in place of the engine's player loop.
    /// </summary>
    public static class Engine {
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(float time, int order, MonoBehaviour target, string method)> invokes = new List<(float, int, MonoBehaviour, string)>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static int nextId, frame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>One frame: Start, Update, coroutines, invokes, then the destroys of the frame.</summary>
        public static void Step(float deltaTime) {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour mb in Live()) {
                if (mb.live && !mb.started) {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in Live()) {
                if (mb.live && mb.started) Call(mb, "Update");
            }
            foreach (Coroutine c in routines.ToArray()) {
                if (!c.done && c.frame < frame && c.Ready) {
                    c.frame = frame;
                    c.Step();
                }
            }
            routines.RemoveAll(c => c.done);
            while (true) {
                var due = invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ThenBy(i => i.order).ToList();
                if (due.Count == 0) break;
                invokes.Remove(due[0]);
                Call(due[0].target, due[0].method);
            }
            foreach (GameObject go in destroyQueue.ToArray()) DestroyNow(go);
            destroyQueue.Clear();
            Input.keys.Clear();
            // Keys and touches the host adds last for one Step only; in Unity a touch stays across
            // frames, moving through its phases.
            Input.touches.Clear();
        }

        public static void PressKey(KeyCode key) { Input.keys.Add(key); }

        public static void Touch(Vector2 position, TouchPhase phase) {
            Input.touches.Add(new Touch { position = position, phase = phase });
        }

        public static void SendApplicationPause(bool isPaused) {
            foreach (MonoBehaviour mb in Live()) Call(mb, "OnApplicationPause", isPaused);
        }

        /// <summary>Destroys every object at once and sets the clock back to 0, for a new scene.</summary>
        public static void Reset() {
            foreach (GameObject go in components.Select(c => c.gameObject).Where(g => g.transform.parent is null).Distinct().ToList()) DestroyNow(go);
            components.Clear();
            routines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            // Unity's Time.time keeps counting across scene loads; this stub sets it back to 0
            // here.
            Time.time = 0;
            Social.localUser = new SocialPlatforms.LocalUser();
        }

        static MonoBehaviour[] Live() => components.OfType<MonoBehaviour>().Where(mb => mb.live).ToArray();

        static IEnumerable<Component> Subtree(GameObject go) =>
            go.components.Concat(go.transform.children.ToArray().SelectMany(t => Subtree(t.gameObject)));

        /// <summary>Runs Awake, OnEnable or OnDisable where a change of activity calls for it, in creation order.</summary>
        internal static void Refresh(GameObject root) {
            foreach (MonoBehaviour mb in Subtree(root).OfType<MonoBehaviour>().OrderBy(c => c.id).ToArray()) {
                bool active = mb.gameObject.activeInHierarchy;
                if (active && !mb.live) Activate(mb);
                else if (!active && mb.live) Deactivate(mb);
            }
        }

        internal static void Activate(MonoBehaviour mb) {
            if (!mb.awoken) {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.gameObject.activeInHierarchy && !mb.live && !mb.destroyed) {
                mb.live = true;
                Call(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb) {
            mb.live = false;
            mb.StopAllCoroutines();
            Call(mb, "OnDisable");
        }

        static void DestroyNow(GameObject go) {
            foreach (Component c in Subtree(go).OrderBy(c => c.id).ToArray()) {
                if (c is MonoBehaviour mb) {
                    if (mb.live) Deactivate(mb);
                    invokes.RemoveAll(i => i.target == mb);
                }
                c.destroyed = true;
                c.gameObject.destroyed = true;
                components.Remove(c);
            }
            go.transform.parent?.children.Remove(go.transform);
        }

        /// <summary>
        /// Copies the hierarchy with its components, and points fields that referred inside the
        /// original at the copies.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent, (Vector3 position, Quaternion rotation)? place) {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>()) {
                for (Type t = c.GetType(); t.Assembly != typeof(Engine).Assembly; t = t.BaseType) {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        object value = f.GetValue(c);
                        if (value is Object o && map.TryGetValue(o, out Object mapped)) {
                            f.SetValue(c, mapped);
                        } else if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType())) {
                            var copied = (Array)array.Clone();
                            for (int i = 0; i < copied.Length; i++) {
                                if (copied.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copied.SetValue(m, i);
                            }
                            f.SetValue(c, copied);
                        }
                    }
                }
            }
            if (parent is not null) copy.transform.SetParent(parent);
            if (place != null) {
                copy.transform.position = place.Value.position;
                copy.transform.rotation = place.Value.rotation;
            }
            copy.SetActive(original.activeSelf);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map) {
            var copy = new GameObject(original.name) { active = false };
            if (parent is not null) {
                copy.transform.SetParent(parent);
                copy.active = original.activeSelf;
            }
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localAngle = original.transform.localAngle;
            foreach (Component c in original.components.Skip(1)) {
                var clone = c.CloneComponent();
                if (clone is MonoBehaviour mb) mb.awoken = mb.live = mb.started = false;
                map[c] = copy.Attach(clone);
            }
            foreach (Transform child in original.transform) Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        internal static void Call(MonoBehaviour mb, string name, params object[] args) {
            var key = (mb.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method)) {
                for (Type t = mb.GetType(); method == null && t != null; t = t.BaseType) {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                methods[key] = method;
            }
            try {
                method?.Invoke(mb, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Only these keys exist in this stub, where Unity's KeyCode lists every key.
    /// </summary>
    public enum KeyCode { Space, Escape, LeftArrow, RightArrow, UpArrow, DownArrow, T }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>
    /// Only a position and a phase are held, where Unity's Touch also carries a finger id, deltas
    /// and more.
    /// </summary>
    public struct Touch {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Random {
        static System.Random random = new System.Random();

        public static void InitState(int seed) { random = new System.Random(seed); }
        /// <summary>max is excluded.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug {
        /// <summary>Set by the host.</summary>
        public static bool isDebugBuild { get; set; }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception) { Console.WriteLine(exception); }
    }

    /// <summary>Values the host sets.</summary>
    public static class Application {
        /// <summary>
        /// A fixed default that the host may overwrite; in Unity the version is read-only and comes
        /// from the project's player settings.
        /// </summary>
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// This stays null until the host sets it, where Unity gives a folder path for the
        /// platform.
        /// </summary>
        public static string persistentDataPath { get; set; }
    }

    public static class Screen {
        /// <summary>
        /// A fixed 160 unless the host sets it; in Unity this is read-only and reports the device's
        /// value.
        /// </summary>
        public static float dpi { get; set; } = 160;
    }
}
