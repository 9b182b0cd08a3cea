// Stand-in for the Unity engine (UnityEngine): not the engine, and it draws nothing. It runs the
// game's scripts headless with the parts of Unity's behaviour that they rely on. This file: objects,
// components, scripts and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        public virtual string name { get; set; }

        // A destroyed object counts as null, as in Unity.
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) {
            bool aliveA = a, aliveB = b;
            return aliveA && aliveB ? ReferenceEquals(a, b) : aliveA == aliveB;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) {
            // Destroying a component does nothing in this stub, while Unity removes that component
            // from its game object.
            if (obj is GameObject go && go) Engine.destroyQueue.Add(go);
        }

        /// <summary>
        /// Only a GameObject can be cloned here, and passing a component throws an invalid cast;
        /// Unity instead clones the component's game object and returns the copied component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original, null, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original, parent, (position, rotation));

        /// <summary>Components of that type on active objects.</summary>
        public static Object[] FindObjectsOfType(Type type) =>
            Engine.components.Where(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy).ToArray();
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public Transform transform { get; }

        public GameObject(string name) {
            this.name = name;
            transform = (Transform)Attach(new Transform());
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.Refresh(this);
        }

        internal Component Attach(Component c) {
            c.gameObject = this;
            c.id = Engine.nextId++;
            components.Add(c);
            Engine.components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy) Engine.Activate(mb);
            return c;
        }

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>Depth first, active objects only.</summary>
        public T[] GetComponentsInChildren<T>() {
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found) {
            if (!go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform) Collect(child.gameObject, found);
        }
    }

    public class Component : Object {
        internal int id;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        internal Component CloneComponent() => (Component)MemberwiseClone();
    }

    /// <summary>
    /// Awake, OnEnable, Start, Update, OnDisable and OnApplicationPause are found by name, at any
    /// access, and called by the engine.
    /// </summary>
    public class MonoBehaviour : Component {
        internal bool awoken, live, started;

        public Coroutine StartCoroutine(IEnumerator routine) {
            var c = new Coroutine { routine = routine, owner = this };
            if (!gameObject.activeInHierarchy) {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                c.done = true;
                return c;
            }
            Engine.routines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines() {
            foreach (Coroutine c in Engine.routines) if (c.owner == this) c.done = true;
        }

        public void Invoke(string methodName, float time) {
            Engine.invokes.Add((Time.time + time, Engine.nextId++, this, methodName));
        }

        public void CancelInvoke(string methodName) {
            Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        }
    }

    public sealed class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Runs to its first yield when started, then once a frame while what it waits for is done.</summary>
    public sealed class Coroutine {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal int frame = Engine.frame;
        object wait;
        float resumeAt;

        internal bool Ready => wait is Coroutine c ? c.done : Time.time >= resumeAt;

        internal void Step() {
            try {
                if (routine.MoveNext()) {
                    wait = routine.Current;
                    resumeAt = wait is WaitForSeconds w ? Time.time + w.seconds : 0;
                } else {
                    done = true;
                }
            } catch (Exception e) {
                done = true;
                Debug.LogException(e);
            }
        }
    }
}
