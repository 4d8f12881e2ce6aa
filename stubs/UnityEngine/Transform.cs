// Stand-in for the Unity engine's Transform and RectTransform: a parent/child hierarchy with local
// position, rotation (real 3D quaternions) and scale, and the world values derived from them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        internal void TakeOver(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            parentTransform = old.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.FindIndex(c => ReferenceEquals(c, old))] = this;
            foreach (Transform c in old.children) { c.parentTransform = this; children.Add(c); }
            old.children.Clear();
        }

        /// <summary>A child by name, or a path of names ("a/b").</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part && !c.destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        // World matrix as rows of a 3x4 affine transform.
        internal float[,] WorldMatrix()
        {
            float[,] r = localRotation.Matrix();
            var m = new float[3, 4];
            for (int i = 0; i < 3; i++)
            {
                m[i, 0] = r[i, 0] * localScale.x;
                m[i, 1] = r[i, 1] * localScale.y;
                m[i, 2] = r[i, 2] * localScale.z;
            }
            m[0, 3] = localPosition.x; m[1, 3] = localPosition.y; m[2, 3] = localPosition.z;
            if (parentTransform == null) return m;
            float[,] p = parentTransform.WorldMatrix();
            var w = new float[3, 4];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 4; j++)
                    w[i, j] = p[i, 0] * m[0, j] + p[i, 1] * m[1, j] + p[i, 2] * m[2, j] + (j == 3 ? p[i, 3] : 0);
            return w;
        }

        internal static Vector3 Apply(float[,] m, Vector3 v)
        {
            return new Vector3(
                m[0, 0] * v.x + m[0, 1] * v.y + m[0, 2] * v.z + m[0, 3],
                m[1, 0] * v.x + m[1, 1] * v.y + m[1, 2] * v.z + m[1, 3],
                m[2, 0] * v.x + m[2, 1] * v.y + m[2, 2] * v.z + m[2, 3]);
        }

        /// <summary>
        /// TransformPoint and InverseTransformPoint are internal in this stub. Unity's Transform
        /// exposes both as public methods.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 local) { return Apply(WorldMatrix(), local); }

        internal Vector3 InverseTransformPoint(Vector3 world)
        {
            float[,] m = WorldMatrix();
            Vector3 d = world - new Vector3(m[0, 3], m[1, 3], m[2, 3]);
            float a = m[0, 0], b = m[0, 1], c = m[0, 2], e = m[1, 0], f = m[1, 1], g = m[1, 2], h = m[2, 0], i = m[2, 1], k = m[2, 2];
            float det = a * (f * k - g * i) - b * (e * k - g * h) + c * (e * i - f * h);
            if (System.Math.Abs(det) < 1e-12f) return Vector3.zero;
            return new Vector3(
                ((f * k - g * i) * d.x - (b * k - c * i) * d.y + (b * g - c * f) * d.z) / det,
                (-(e * k - g * h) * d.x + (a * k - c * h) * d.y - (a * g - c * e) * d.z) / det,
                ((e * i - f * h) * d.x - (a * i - b * h) * d.y + (a * f - b * e) * d.z) / det);
        }

        /// <summary>The world box around a local rectangle's corners.</summary>
        internal Bounds WorldBox(Vector2 lo, Vector2 hi)
        {
            float[,] m = WorldMatrix();
            var corners = new[] { lo, hi, new Vector2(lo.x, hi.y), new Vector2(hi.x, lo.y) }.Select(c => (Vector2)Apply(m, c)).ToList();
            var min = new Vector2(corners.Min(c => c.x), corners.Min(c => c.y));
            var max = new Vector2(corners.Max(c => c.x), corners.Max(c => c.y));
            return new Bounds((min + max) / 2f, max - min);
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (parentTransform == null) return localScale;
                Vector3 p = parentTransform.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }
    }

    /// <summary>A UI element's transform; its anchored position is its local x and y.</summary>
    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Unity measures anchoredPosition from the anchor reference point and pivot. This stub
        /// models no anchors, so it reads and writes localPosition x and y directly and keeps z.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
