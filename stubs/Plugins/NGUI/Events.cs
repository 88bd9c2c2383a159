// Stand-in for the NGUI plug-in: event delegates, event listeners and the UI camera's event dispatch.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A callback that a widget runs: either a delegate, or a method looked up by name on a behaviour.
/// Serializable, so a copied prefab's delegates point at the copy's behaviours.
/// </summary>
[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCallback;

	public EventDelegate() { }

	public EventDelegate(Callback call) { mCallback = call; }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public bool isValid
	{
		get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
	}

	/// <summary>
	/// Runs the callback. A named method gets the default value for each parameter it declares.
	/// Returns false when there is nothing to run (no callback, or the target has been destroyed).
	/// </summary>
	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;

		for (System.Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo mi = t.GetMethod(mMethodName, BindingFlags.Public | BindingFlags.NonPublic |
				BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (mi == null) continue;
			ParameterInfo[] ps = mi.GetParameters();
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; ++i)
				args[i] = ps[i].ParameterType.IsValueType ? System.Activator.CreateInstance(ps[i].ParameterType) : null;
			mi.Invoke(mTarget, args);
			return true;
		}
		Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName);
		return false;
	}

	public override bool Equals(object obj)
	{
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if (ReferenceEquals(this, d)) return true;
		if (mCallback != null) return mCallback.Equals(d.mCallback);
		return d.mCallback == null && ReferenceEquals(mTarget, d.mTarget) && mMethodName == d.mMethodName;
	}

	public override int GetHashCode()
	{
		return mCallback != null ? mCallback.GetHashCode() : (mMethodName ?? string.Empty).GetHashCode();
	}

	/// <summary>
	/// Runs every delegate of the list. A callback may change the list while it runs: delegates it
	/// removes are skipped, delegates it adds wait for the next run.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		EventDelegate[] copy = list.ToArray();
		for (int i = 0; i < copy.Length; ++i)
		{
			EventDelegate d = copy[i];
			if (d != null && list.Contains(d)) d.Execute();
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, new EventDelegate(callback));
	}

	public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null) return ev;
		int i = list.IndexOf(ev);
		if (i >= 0) return list[i];
		list.Add(ev);
		return ev;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		return Set(list, new EventDelegate(callback));
	}

	public static EventDelegate Set(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null) return ev;
		list.Clear();
		if (ev != null) list.Add(ev);
		return ev;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return Remove(list, new EventDelegate(callback));
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		return list != null && list.Remove(ev);
	}
}

/// <summary>
/// Turns the UI messages that reach its GameObject into delegate calls.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void ObjectDelegate(GameObject go, GameObject obj);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;
	public ObjectDelegate onDrop;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	void OnDrop(GameObject go) { if (onDrop != null) onDrop(gameObject, go); }

	/// <summary>The listener of the GameObject, added on first use.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

/// <summary>
/// Runs EventDelegate lists on UI messages: onRelease when a press ends.
/// </summary>
public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	void OnPress(bool pressed)
	{
		if (!pressed) EventDelegate.Execute(onRelease);
	}
}

/// <summary>
/// The UI camera: holds the touch state that handlers read, and delivers UI messages to GameObjects.
/// </summary>
public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public GameObject current;
		public GameObject pressed;
	}

	static List<UICamera> mList = new List<UICamera>();

	/// <summary>What the last raycast hit; tests set it to choose the object under the finger.</summary>
	public static RaycastHit lastHit;
	/// <summary>The touch being processed; tests set its pos before sending a message.</summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static Camera currentCamera;

	public bool useMouse = true;
	public bool useTouch = true;
	public bool useKeyboard = true;

	/// <summary>The first active UI camera.</summary>
	public static UICamera eventHandler
	{
		get { return mList.Count > 0 ? mList[0] : null; }
	}

	void OnEnable()
	{
		if (!mList.Contains(this)) mList.Add(this);
		if (currentCamera == null) currentCamera = GetComponent<Camera>();
	}

	void OnDisable()
	{
		mList.Remove(this);
	}

	/// <summary>The active UI camera whose camera draws the layer, or whose GameObject is on it.</summary>
	public static UICamera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		for (int i = 0; i < mList.Count; ++i)
		{
			UICamera uc = mList[i];
			Camera cam = uc.GetComponent<Camera>();
			if ((cam != null && (cam.cullingMask & mask) != 0) || uc.gameObject.layer == layer) return uc;
		}
		return null;
	}

	/// <summary>
	/// Sends a UI message (OnClick, OnPress, OnDrag, OnDrop...) to the GameObject, as a touch on it does.
	/// An inactive object, or one whose UIButton is disabled, takes no touches and gets nothing.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		UIButton[] buttons = go.GetComponents<UIButton>();
		for (int i = 0; i < buttons.Length; ++i)
			if (!buttons[i].isEnabled) return;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
