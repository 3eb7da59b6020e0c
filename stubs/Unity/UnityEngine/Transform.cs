// Stand-in (plain) for Unity's engine, which can't run here: Transform and RectTransform, with the
// hierarchy, sibling order and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale of an object, and its place in the hierarchy.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root => _parent == null ? this : _parent.root;

        public int childCount => Children.Count;

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return _parent == null ? local : _parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// Multiplies the parents' scales axis by axis and ignores their rotations. Unity derives
        /// lossyScale from the world matrix, so under a rotated parent with unequal axis scales the
        /// two give different values.
        /// </summary>
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point) => localToWorldMatrix.MultiplyPoint3x4(point);

        public Vector3 InverseTransformPoint(Vector3 point) => worldToLocalMatrix.MultiplyPoint3x4(point);

        /// <summary>
        /// Turns by Euler angles about the object's own axes.
        /// </summary>
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        /// <summary>
        /// Moves this object under another parent (or to the root of its scene); with
        /// worldPositionStays the world pose is kept, otherwise the local one.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == _parent)
            {
                return;
            }
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            var go = gameObject;
            var scene = root.gameObject.SceneField;
            if (_parent != null)
            {
                _parent.Children.Remove(this);
            }
            else
            {
                go.SceneField.Roots.Remove(go);
            }
            _parent = newParent;
            if (newParent != null)
            {
                newParent.Children.Add(this);
                go.SceneField = null;
            }
            else
            {
                go.SceneField = scene;
                scene.Roots.Add(go);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            Engine.RefreshActive(go);
        }

        private static float Divide(float a, float b) => b == 0 ? a : a / b;

        public Transform GetChild(int index) => Children[index];

        /// <summary>
        /// Finds a child by name, or by a path "a/b" below this transform; inactive ones too.
        /// </summary>
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.Children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public bool IsChildOf(Transform parentTransform)
        {
            for (var t = this; t != null; t = t._parent)
            {
                if (t == parentTransform)
                {
                    return true;
                }
            }
            return false;
        }

        public void SetSiblingIndex(int index)
        {
            if (_parent != null)
            {
                _parent.Children.Remove(this);
                _parent.Children.Insert(Mathf.Clamp(index, 0, _parent.Children.Count), this);
            }
            else
            {
                var roots = gameObject.SceneField.Roots;
                roots.Remove(gameObject);
                roots.Insert(Mathf.Clamp(index, 0, roots.Count), gameObject);
            }
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public IEnumerator GetEnumerator() => Children.ToArray().GetEnumerator();
    }

    /// <summary>
    /// Transform of a UI element. Its anchored position is its local position (anchors at the
    /// parent's pivot), and its rect is sizeDelta around the pivot.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector3 anchoredPosition3D
        {
            get => localPosition;
            set => localPosition = value;
        }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
