// Stand-in for the Unity engine (UnityEngine): transforms in the plane. Rotation turns about z only;
// world position, rotation and scale go through the parents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// Parent and child tree in the plane, whose world position, turn and scale are worked out
    /// through the parents on every read.
    /// </summary>
    public class Transform : Component, IEnumerable {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        internal float localAngle;

        public Transform parent => parentTransform;
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public int childCount => children.Count;

        public Vector3 lossyScale => parent is null ? localScale : Scale(parent.lossyScale, localScale, false);
        float worldAngle => (parent is null ? 0 : parent.worldAngle) + localAngle;

        public Vector3 position {
            get => parent is null ? localPosition : parent.position + Turn(Scale(localPosition, parent.lossyScale, false), parent.worldAngle);
            set => localPosition = parent is null ? value : Scale(Turn(value - parent.position, -parent.worldAngle), parent.lossyScale, true);
        }

        public Quaternion rotation {
            get => new Quaternion(worldAngle);
            set => localAngle = value.angle - (parent is null ? 0 : parent.worldAngle);
        }

        /// <summary>
        /// The x and y angles are ignored in this stub, while Unity turns about all three axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) { localAngle += zAngle; }

        /// <summary>Keeps the world position, rotation and scale.</summary>
        public void SetParent(Transform newParent) {
            Vector3 worldPosition = position, worldScale = lossyScale;
            float angle = worldAngle;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            parentTransform?.children.Add(this);
            position = worldPosition;
            rotation = new Quaternion(angle);
            localScale = parent is null ? worldScale : Scale(worldScale, parent.lossyScale, true);
            if (wasActive != gameObject.activeInHierarchy) Engine.Refresh(gameObject);
        }

        /// <summary>
        /// Only direct children with that exact name match here; Unity's Find also takes a
        /// slash-separated path to deeper children.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }

        static Vector3 Scale(Vector3 a, Vector3 b, bool divide) => divide
            ? new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z)
            : new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        static Vector3 Turn(Vector3 v, float degrees) {
            // Rounded so that quarter turns stay exact.
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Round(Math.Cos(r), 6), s = (float)Math.Round(Math.Sin(r), 6);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }
}
