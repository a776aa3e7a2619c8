// Stand-in for Unity's engine: Transform and RectTransform. Poses compose as Unity's do (scale, then
// rotation, then position, per level); lossyScale ignores skew. No layout for RectTransform beyond
// anchoredPosition.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        internal IEnumerable<Transform> Hierarchy() => new[] { this }.Concat(children.SelectMany(c => c.Hierarchy()));

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent is null ? value : parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parent is null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        static Vector3 Divide(Vector3 v, Vector3 s) => new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parent is null ? local : parent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = parent is null ? p : parent.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(localRotation) * (local - localPosition), localScale);
        }
        public Vector3 TransformVector(Vector3 v)
        {
            Vector3 local = localRotation * Vector3.Scale(localScale, v);
            return parent is null ? local : parent.TransformVector(local);
        }
        public Vector3 InverseTransformVector(Vector3 v)
        {
            Vector3 local = parent is null ? v : parent.InverseTransformVector(v);
            return Divide(Quaternion.Inverse(localRotation) * local, localScale);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            localScale = newParent is null ? scale : Divide(scale, newParent.lossyScale);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction);
        }

        /// <summary>
        /// This matches direct children by exact name only, while Unity's Transform.Find also
        /// accepts a slash-separated path to reach deeper descendants.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);

        internal virtual void CopyPoseTo(Transform other)
        {
            other.localPosition = localPosition;
            other.localRotation = localRotation;
            other.localScale = localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }

        internal override void CopyPoseTo(Transform other)
        {
            base.CopyPoseTo(other);
            ((RectTransform)other).anchoredPosition = anchoredPosition;
        }
    }
}
