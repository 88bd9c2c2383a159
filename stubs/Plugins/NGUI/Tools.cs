// Stand-in for the NGUI plug-in: NGUITools, NGUIMath, NGUIText and RealTime helpers.
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>Helpers to build UI objects and play UI sounds.</summary>
public static class NGUITools
{
	/// <summary>The last clip asked for; sound is not rendered.</summary>
	public static AudioClip lastClip;

	/// <summary>Instantiates the prefab under parent, at the parent's origin and on its layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null) Attach(parent, go);
		return go;
	}

	/// <summary>A new GameObject under parent, named after T, with a T on it.</summary>
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		if (parent != null) Attach(parent, go);
		return go.AddComponent<T>();
	}

	/// <summary>A new widget under go, drawn above the widgets already there.</summary>
	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = 0;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
			if (w.depth + 1 > depth) depth = w.depth + 1;
		T widget = AddChild<T>(go);
		widget.depth = depth;
		return widget;
	}

	/// <summary>A box collider covering the widget on go (added unless there is one).</summary>
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null)
		{
			Vector2 off = PivotOffset(w.pivot);
			box.size = new Vector3(w.width, w.height, 0f);
			box.center = new Vector3((0.5f - off.x) * w.width, (0.5f - off.y) * w.height, 0f);
		}
		return box;
	}

	public static void PlaySound(AudioClip clip, float volume, float pitch)
	{
		lastClip = clip;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	/// <summary>Where the pivot sits in the widget: x from left (0) to right (1), y from bottom (0) to top (1).</summary>
	static Vector2 PivotOffset(UIWidget.Pivot pivot)
	{
		int p = (int)pivot;
		return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
	}
}

/// <summary>UI math helpers.</summary>
public static class NGUIMath
{
	/// <summary>
	/// Slows velocity down exponentially at the given strength over deltaTime, and returns the
	/// distance travelled meanwhile.
	/// </summary>
	public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		if (deltaTime <= 0f || strength <= 0f) return Vector3.zero;
		float keep = (float)System.Math.Exp(-strength * deltaTime);
		Vector3 travelled = velocity * ((1f - keep) / strength);
		velocity = velocity * keep;
		return travelled;
	}
}

/// <summary>Text helpers.</summary>
public static class NGUIText
{
	static readonly Regex mSymbols = new Regex(
		@"\[(?:[0-9A-Fa-f]{6}|[0-9A-Fa-f]{8}|-|/?[bius]|/?sub|/?sup|/?url(?:=[^\]]*)?|/?c)\]");

	/// <summary>The text without its markup: colour codes ([rrggbb], [-]) and style tags.</summary>
	public static string StripSymbols(string text)
	{
		return text == null ? null : mSymbols.Replace(text, string.Empty);
	}
}

/// <summary>Time that ignores the time scale.</summary>
public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
