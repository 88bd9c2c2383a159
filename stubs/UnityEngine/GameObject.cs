// Stand-in for the Unity engine: GameObject (components, active state, tags, lookup, messages).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        internal bool m_asset; // a prefab handed to the registry: never part of the running scene
        private readonly Transform m_transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_transform = (Transform)AddComponentRaw(typeof(Transform));
            EngineLoop.AddGameObject(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_activeSelf) return false;
                Transform p = m_transform.m_parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        internal bool isAsset { get { return m_transform.root.gameObject.m_asset; } }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            EngineLoop.RefreshTree(this);
        }

        // ---- components ----

        internal Component AddComponentRaw(Type type)
        {
            Component c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            c.m_gameObject = this;
            m_components.Add(c);
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) ctor.Invoke(c, null);
            if (c is MonoBehaviour) EngineLoop.AddBehaviour((MonoBehaviour)c);
            return c;
        }

        public Component AddComponent(Type componentType)
        {
            foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent rc = (RequireComponent)a;
                foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            }
            Component c = AddComponentRaw(componentType);
            EngineLoop.RefreshComponent(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
                if (!c.m_destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform child in m_transform.m_children)
            {
                c = child.gameObject.GetComponentInChildren(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(type, includeInactive, list);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            Component[] found = GetComponentsInChildren(typeof(T), includeInactive);
            T[] result = new T[found.Length];
            for (int i = 0; i < found.Length; i++) result[i] = (T)(object)found[i];
            return result;
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
            foreach (Transform child in m_transform.m_children)
                if (!child.m_destroyed) child.gameObject.CollectInChildren(type, includeInactive, list);
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        // Unity 4's shortcut accessors.
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        // ---- messages ----

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool found = false;
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour && !c.m_destroyed)
                    found |= EngineLoop.Message((MonoBehaviour)c, methodName, value, true);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- lookup ----

        // By name, or by path ("a/b/c", "/root/child"), among active objects of the running scene.
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                if (parts.Length == 1 && !name.StartsWith("/")) return go;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i > 0 && t.m_parent != null && t.m_parent.name == parts[i - 1]) { t = t.m_parent; i--; }
                if (i == 0 && (!name.StartsWith("/") || t.m_parent == null)) return go;
            }
            return null;
        }

        /// <summary>
        /// Any string is compared as is, so a tag that was never defined just gives null in this
        /// stub, unlike Unity, which throws a UnityException for a tag not defined in the tag
        /// manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.SceneObjects())
                if (go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }
    }
}
