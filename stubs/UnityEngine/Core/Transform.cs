// Stand-in of UnityEngine.Transform and RectTransform (engine stand-in): the hierarchy, and geometry as plain values (position, rotation, scale; UI rects).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        internal Transform()
        {
        }

        // AddComponent<RectTransform>() on a GameObject with a plain Transform: the new one takes its place.
        internal Transform ReplaceWith(Type type)
        {
            var t = (Transform)Activator.CreateInstance(type, true);
            t._go = _go;
            t._parent = _parent;
            t._children = _children;
            t._localPosition = _localPosition;
            t._localRotation = _localRotation;
            t._localScale = _localScale;
            foreach (var child in _children)
            {
                child._parent = t;
            }
            if (!ReferenceEquals(_parent, null))
            {
                _parent._children[_parent._children.IndexOf(this)] = t;
            }
            _go._components[0] = t;
            _destroyed = true;
            return t;
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, null) ? ReferenceEquals(_parent, null) : ReferenceEquals(parent, _parent))
            {
                return;
            }
            for (var p = parent; !ReferenceEquals(p, null); p = p._parent)
            {
                if (ReferenceEquals(p, this))
                {
                    return;
                }
            }
            var worldPos = position;
            var worldRot = rotation;
            var oldScene = root._go._scene;
            if (ReferenceEquals(_parent, null))
            {
                Engine.RemoveRoot(_go);
            }
            else
            {
                _parent._children.Remove(this);
            }
            _parent = parent;
            if (ReferenceEquals(parent, null))
            {
                Engine.AddRoot(_go, oldScene);
            }
            else
            {
                parent._children.Add(this);
            }
            // Only world position and rotation are restored here; localScale is left unchanged, so
            // the world scale shifts under a scaled parent. Unity's SetParent with
            // worldPositionStays true also adjusts the local scale to keep the world scale.
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
            }
            Engine.UpdateActivation(_go);
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (!ReferenceEquals(t._parent, null))
                {
                    t = t._parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= _children.Count)
            {
                // Unity throws a UnityException with this message, not an
                // ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
            }
            return _children[index];
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < _children.Count; i++)
            {
                yield return _children[i];
            }
        }

        // Path "a/b" of children by name; on a placeholder, a missing child is added (as a placeholder).
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var child in t._children)
                {
                    if (child._go._name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null && t._go._placeholder)
                {
                    next = Serialization.NewPlaceholderChild(part, t._go).transform;
                    Engine.UpdateActivation(next._go);
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string n)
        {
            return Find(n);
        }

        private List<Transform> Siblings()
        {
            return ReferenceEquals(_parent, null) ? Engine.RootTransforms(_go) : _parent._children;
        }

        public int GetSiblingIndex()
        {
            var s = Siblings();
            return s == null ? 0 : s.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (ReferenceEquals(_parent, null))
            {
                Engine.SetRootIndex(_go, index);
                return;
            }
            var list = _parent._children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        // Geometry: world values are composed from the local ones up the parent chain.
        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return ToEuler(_localRotation); }
            set { _localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(_parent, null) ? _localPosition : _parent.TransformPoint(_localPosition); }
            set { _localPosition = ReferenceEquals(_parent, null) ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(_parent, null) ? _localRotation : Mul(_parent.rotation, _localRotation); }
            set { _localRotation = ReferenceEquals(_parent, null) ? value : Mul(Inverse(_parent.rotation), value); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = Rotate(_localRotation, new Vector3(p.x * _localScale.x, p.y * _localScale.y, p.z * _localScale.z)) + _localPosition;
            return ReferenceEquals(_parent, null) ? v : _parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (!ReferenceEquals(_parent, null))
            {
                p = _parent.InverseTransformPoint(p);
            }
            var v = Rotate(Inverse(_localRotation), p - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = new Matrix4x4();
                var o = TransformPoint(Vector3.zero);
                var axes = new[] { TransformPoint(new Vector3(1f, 0f, 0f)) - o, TransformPoint(new Vector3(0f, 1f, 0f)) - o, TransformPoint(new Vector3(0f, 0f, 1f)) - o };
                for (int c = 0; c < 3; c++)
                {
                    m[0, c] = axes[c].x;
                    m[1, c] = axes[c].y;
                    m[2, c] = axes[c].z;
                }
                m[0, 3] = o.x;
                m[1, 3] = o.y;
                m[2, 3] = o.z;
                m[3, 3] = 1f;
                return m;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.inverse; }
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        private static Quaternion Mul(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        private static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        private static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            var r = Mul(Mul(q, new Quaternion(v.x, v.y, v.z, 0f)), Inverse(q));
            return new Vector3(r.x, r.y, r.z);
        }

        // Unity's order (z, then x, then y), in degrees 0..360.
        private static Vector3 ToEuler(Quaternion q)
        {
            double sinX = 2.0 * (q.w * q.x - q.y * q.z);
            double x = Math.Asin(Math.Max(-1.0, Math.Min(1.0, sinX)));
            double y = Math.Atan2(2.0 * (q.w * q.y + q.x * q.z), 1.0 - 2.0 * (q.x * q.x + q.y * q.y));
            double z = Math.Atan2(2.0 * (q.w * q.z + q.x * q.y), 1.0 - 2.0 * (q.x * q.x + q.z * q.z));
            return new Vector3(Deg(x), Deg(y), Deg(z));
        }

        private static float Deg(double rad)
        {
            var d = rad * 180.0 / Math.PI;
            d = d % 360.0;
            if (d < 0)
            {
                d += 360.0;
            }
            return (float)Math.Round(d, 4) % 360f;
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Only Horizontal is declared in this stub, while Unity's Axis also has Vertical.
        /// </summary>
        public enum Axis
        {
            Horizontal = 0
        }

        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { _anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { _anchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        // Kept as the local position's x and y (the anchors' reference point is taken as the parent's pivot).
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        private Vector2 Size()
        {
            var parentRect = _parent as RectTransform;
            var parentSize = parentRect == null ? Vector2.zero : parentRect.Size();
            return new Vector2(
                _sizeDelta.x + (_anchorMax.x - _anchorMin.x) * parentSize.x,
                _sizeDelta.y + (_anchorMax.y - _anchorMin.y) * parentSize.y);
        }

        public Rect rect
        {
            get
            {
                var size = Size();
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - new Vector2(_sizeDelta.x * _pivot.x, _sizeDelta.y * _pivot.y); }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + new Vector2(_sizeDelta.x * (1f - _pivot.x), _sizeDelta.y * (1f - _pivot.y)); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var parentRect = _parent as RectTransform;
            var parentSize = parentRect == null ? Vector2.zero : parentRect.Size();
            if (axis == Axis.Horizontal)
            {
                _sizeDelta = new Vector2(size - (_anchorMax.x - _anchorMin.x) * parentSize.x, _sizeDelta.y);
            }
            else
            {
                _sizeDelta = new Vector2(_sizeDelta.x, size - (_anchorMax.y - _anchorMin.y) * parentSize.y);
            }
        }

        // Bottom-left, top-left, top-right, bottom-right.
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = new Vector3(r.x, r.y, 0f);
            fourCornersArray[1] = new Vector3(r.x, r.y + r.height, 0f);
            fourCornersArray[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
            fourCornersArray[3] = new Vector3(r.x + r.width, r.y, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }
    }
}
