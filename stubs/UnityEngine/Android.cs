// Stand-in for the Unity engine: the Java bridge (AndroidJavaClass/AndroidJavaObject), answered by the device stand-ins in AndroidDevice.cs.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Java calls are resolved by reflection against the C# classes registered in s_classes: the
    /// first public method with the same name and argument count runs, with its arguments converted
    /// by Convert.ChangeType.
    /// </summary>
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    // Java classes that have a stand-in on this machine; any other class (the Android SDK's) is not found.
    public class AndroidJavaObject : IDisposable
    {
        private static readonly Dictionary<string, Type> s_classes = new Dictionary<string, Type>
        {
            { "me.dorvavik.NetworkStateCheck", typeof(me.dorvavik.NetworkStateCheck) },
            { "me.dorvavik.LocationHelper", typeof(me.dorvavik.LocationHelper) },
        };

        private readonly Type m_type;
        private readonly object m_instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_type = Find(className);
            m_instance = Activator.CreateInstance(m_type, args);
        }

        internal AndroidJavaObject(string className, bool isClass)
        {
            m_type = Find(className);
        }

        private static Type Find(string className)
        {
            Type t;
            if (!s_classes.TryGetValue(className, out t))
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className + " (no Android device here)");
            return t;
        }

        private object Invoke(object target, string methodName, object[] args)
        {
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            foreach (MethodInfo m in m_type.GetMethods(flags))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name != methodName || ps.Length != args.Length) continue;
                object[] converted = new object[args.Length];
                for (int i = 0; i < args.Length; i++)
                    converted[i] = args[i] == null ? null : Convert.ChangeType(args[i], ps[i].ParameterType);
                return m.Invoke(target, converted);
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + m_type.Name + "." + methodName);
        }

        private static T As<T>(object value)
        {
            if (value == null) return default(T);
            if (value is T) return (T)value;
            return (T)Convert.ChangeType(value, typeof(T));
        }

        public void Call(string methodName, params object[] args) { Invoke(m_instance, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return As<T>(Invoke(m_instance, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Invoke(null, methodName, args)); }

        public T GetStatic<T>(string fieldName)
        {
            FieldInfo f = m_type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (f == null) throw new AndroidJavaException("java.lang.NoSuchFieldError: " + m_type.Name + "." + fieldName);
            return As<T>(f.GetValue(null));
        }

        /// <summary>
        /// Empty here; in Unity, Dispose releases the reference to the Java object.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
