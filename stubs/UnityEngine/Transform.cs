// Stand-in for the Unity engine: Component and the Transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Component passes its lookups, messages and name on to its GameObject. Transform keeps a
    /// parent and a list of children, and it works out world position, rotation and scale by
    /// walking up the parents from the local values.
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }

        internal override string GetName() { return m_gameObject.name; }
        internal override void SetName(string value) { m_gameObject.name = value; }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }

        // Unity 4's shortcut accessors.
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        // Setting the parent keeps the world position, rotation and scale.
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if (value == this) return;
                Vector3 pos = position;
                Quaternion rot = rotation;
                Vector3 scale = lossyScale;
                SetParentRaw(value);
                position = pos;
                rotation = rot;
                Vector3 ps = m_parent != null ? m_parent.lossyScale : Vector3.one;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                EngineLoop.RefreshTree(gameObject);
            }
        }

        internal void SetParentRaw(Transform p)
        {
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = p;
            if (p != null) p.m_children.Add(this);
        }

        private static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_parent != null) t = t.m_parent;
                return t;
            }
        }

        public int childCount { get { return m_children.Count; } }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException instead.
        /// </summary>
        public Transform GetChild(int index) { return m_children[index]; }

        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

        // A direct child by name, or a path of names ("a/b/c").
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.m_children)
                    if (!c.m_destroyed && c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        // Unparents every child, keeping its world position.
        public void DetachChildren() { foreach (Transform c in m_children.ToArray()) c.parent = null; }

        // ---- world space ----

        public Vector3 position
        {
            get { return m_parent != null ? m_parent.TransformPoint(localPosition) : localPosition; }
            set { localPosition = m_parent != null ? m_parent.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return m_parent != null ? m_parent.rotation * localRotation : localRotation; }
            set { localRotation = m_parent != null ? Quaternion.Inverse(m_parent.rotation) * value : value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return m_parent != null ? Vector3.Scale(m_parent.lossyScale, localScale) : localScale; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return m_parent != null ? m_parent.TransformPoint(v) : v;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = m_parent != null ? m_parent.InverseTransformPoint(p) : p;
            Vector3 v = Quaternion.Inverse(localRotation) * (q - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
    }
}
