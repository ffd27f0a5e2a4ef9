// Stand-in for UnityEngine.Transform and RectTransform, in 2D: position x, y and z, rotation about
// z, and scale. Only what src/ and example/ call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        private Vector3 localPositionValue;
        private float localAngle;
        private Vector3 localScaleValue = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
            set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        internal float angle { get { return localAngle + (parentTransform == null ? 0f : parentTransform.angle); } }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0f, 0f, angle); }
            // Keeps only the z angle, where Unity's Transform holds a full 3D rotation.
            set { localAngle = value.eulerAngles.z - (parentTransform == null ? 0f : parentTransform.angle); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                return new Vector3(s.x * localScaleValue.x, s.y * localScaleValue.y, s.z * localScaleValue.z);
            }
        }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        /// <summary>Keeps the world position and rotation, as Unity does by default.</summary>
        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            float worldAngle = angle;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                // Unity also adjusts localScale here to keep the world scale; this stub leaves
                // localScale unchanged.
                localAngle = worldAngle - (newParent == null ? 0f : newParent.angle);
            }
            if (newParent != null) PlayerLoop.WakeTree(gameObject);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            // Rotates about z only, where Unity's TransformPoint applies the full 3D rotation.
            float radians = localAngle * Mathf.Deg2Rad;
            float x = point.x * localScaleValue.x, y = point.y * localScaleValue.y;
            var inParent = new Vector3(
                localPositionValue.x + x * MathF.Cos(radians) - y * MathF.Sin(radians),
                localPositionValue.y + x * MathF.Sin(radians) + y * MathF.Cos(radians),
                localPositionValue.z + point.z * localScaleValue.z);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = (parentTransform == null ? point : parentTransform.InverseTransformPoint(point)) - localPositionValue;
            float radians = -localAngle * Mathf.Deg2Rad;
            return new Vector3(
                (p.x * MathF.Cos(radians) - p.y * MathF.Sin(radians)) / localScaleValue.x,
                (p.x * MathF.Sin(radians) + p.y * MathF.Cos(radians)) / localScaleValue.y,
                p.z / localScaleValue.z);
        }
    }

    /// <summary>UI rectangle: in screen pixels, from the position, the pivot and sizeDelta.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        internal bool Contains(Vector2 point)
        {
            Vector2 min = (Vector2)position - new Vector2(pivot.x * sizeDelta.x, pivot.y * sizeDelta.y);
            return point.x >= min.x && point.x <= min.x + sizeDelta.x && point.y >= min.y && point.y <= min.y + sizeDelta.y;
        }
    }
}
