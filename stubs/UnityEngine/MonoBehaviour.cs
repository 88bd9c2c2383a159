// Stand-in for the Unity engine: Behaviour, MonoBehaviour, coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                EngineLoop.RefreshComponent(this);
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state kept by the frame loop.
        internal bool m_awoken, m_onEnabled, m_started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = EngineLoop.CallCoroutineMethod(this, methodName, value);
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, methodName, null, null); }
        public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, null, routine, null); }
        public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, null, null, routine); }
        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, null, null, null); }

        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return EngineLoop.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal string m_methodName;
        internal IEnumerator m_routine;
        internal readonly System.Collections.Generic.Stack<IEnumerator> m_stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal object m_wait;
        internal int m_waitFrame, m_waitTick;
        internal float m_resumeAt;
        internal bool m_done;

        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        public bool isDone { get { return m_done; } }
        /// <summary>
        /// Progress jumps straight from 0 to 1 in this stub, unlike Unity, which reports fractional
        /// values while loading and stops at 0.9 while scene activation is held back.
        /// </summary>
        public float progress { get { return m_done ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
