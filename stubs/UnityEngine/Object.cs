// Stand-in for the Unity engine: the base of every engine object, Unity's null, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Engine object base for the stub: a destroyed object compares equal to null, Instantiate goes
    /// through Cloner, and Destroy hands its work to EngineLoop. Cloner copies a whole GameObject
    /// tree, or makes a shallow copy of a plain asset, and holds off lifecycle calls until the copy
    /// is complete.
    /// </summary>
    public class Object
    {
        internal static int s_nextIdFor() { return s_nextId++; }
        private static int s_nextId = 1;
        internal int m_id = s_nextId++;
        private string m_name = "";
        internal bool m_destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string value) { m_name = value; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // Unity's null: a destroyed object compares equal to null.
        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other == null) return m_destroyed;
            Object o = other as Object;
            return !ReferenceEquals(o, null) && this == o;
        }

        public override int GetHashCode() { return m_id; }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, true, position, rotation);
        }

        // ---- Destroy ----

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component) go = ((Component)target).gameObject;
            if (!ReferenceEquals(go, null)) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
        }

        // Called by the engine when the object goes away for good.
        internal virtual void OnEngineDestroy() { m_destroyed = true; }
    }

    // Instantiate: a copy of the object tree with its components; references into the copied tree are remapped.
    internal static class Cloner
    {
        internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject srcGo = original as GameObject;
            if (ReferenceEquals(srcGo, null) && original is Component) srcGo = ((Component)original).gameObject;
            if (ReferenceEquals(srcGo, null))
            {
                // A plain asset (sprite, material, text...): a shallow copy.
                Object copy = (Object)MemberwiseCloneOf(original);
                copy.m_id = Object.s_nextIdFor();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            EngineLoop.s_suspendLifecycle++;
            try
            {
                root = CopyTree(srcGo, null, map, pairs);
                root.name = srcGo.name + "(Clone)";
                if (place)
                {
                    root.transform.position = position;
                    root.transform.rotation = rotation;
                }
                foreach (KeyValuePair<Component, Component> p in pairs)
                    CopyFields(p.Key, p.Value, map);
            }
            finally
            {
                EngineLoop.s_suspendLifecycle--;
            }
            EngineLoop.RefreshTree(root);

            if (original is GameObject) return root;
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map,
            List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name);
            dst.m_activeSelf = src.m_activeSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.transform] = dst.transform;
            Transform st = src.transform, dt = dst.transform;
            if (parent != null) dt.SetParentRaw(parent);
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;

            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component nc = dst.AddComponentRaw(c.GetType());
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in st.m_children.ToArray())
                if (!child.m_destroyed) CopyTree(child.gameObject, dt, map, pairs);
            return dst;
        }

        private static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour) ((Behaviour)dst).m_enabled = ((Behaviour)src).m_enabled;
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                // Unity's Instantiate copies only serialized fields, meaning public ones or ones
                // marked SerializeField. This stub copies every instance field that is not
                // readonly, private ones included, unless it is marked NonSerialized.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    object v = f.GetValue(src);
                    bool copied;
                    object nv = CopyValue(v, map, out copied);
                    if (copied) f.SetValue(dst, nv);
                }
            }
        }

        // Values, strings, engine objects (remapped into the copy), arrays and lists of them and
        // [Serializable] classes are copied; other references keep what the new component's constructor made.
        private static object CopyValue(object v, Dictionary<object, object> map, out bool copied)
        {
            copied = true;
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Object)
            {
                object m;
                return map.TryGetValue(v, out m) ? m : v;
            }
            if (v is Delegate) { copied = false; return null; }
            object done;
            if (map.TryGetValue(v, out done)) return done;
            if (t.IsArray)
            {
                Array src = (Array)v;
                Array arr = Array.CreateInstance(t.GetElementType(), src.Length);
                map[v] = arr;
                for (int i = 0; i < src.Length; i++)
                {
                    bool c;
                    object e = CopyValue(src.GetValue(i), map, out c);
                    arr.SetValue(c ? e : src.GetValue(i), i);
                }
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList list = (IList)Activator.CreateInstance(t);
                map[v] = list;
                foreach (object item in src)
                {
                    bool c;
                    object e = CopyValue(item, map, out c);
                    list.Add(c ? e : item);
                }
                return list;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable))
            {
                object obj = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                // The map keeps a shared reference shared in the copy. Unity's serializer writes a
                // [Serializable] class inline for each field, so two fields that point at one
                // object end up with two separate copies there.
                map[v] = obj;
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                {
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        bool c;
                        object nv = CopyValue(f.GetValue(v), map, out c);
                        if (c) f.SetValue(obj, nv);
                    }
                }
                return obj;
            }
            copied = false;
            return null;
        }

        private static readonly MethodInfo s_memberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static object MemberwiseCloneOf(object o) { return s_memberwiseClone.Invoke(o, null); }
    }
}
