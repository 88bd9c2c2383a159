// Stand-in for the NGUI plug-in: grids, tables, scroll views, progress and scroll bars.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its active children out in cells. Reposition runs at Start and on the first Update after
/// repositionNow is set; it sorts the children with Sort, places them and calls onReposition.
/// </summary>
public class UIGrid : UIWidgetContainer
{
	public delegate void OnReposition();

	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow = false;
	public OnReposition onReposition;

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>The children that take a cell, in transform order.</summary>
	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
		}
		return list;
	}

	/// <summary>Orders the children before they are placed; Alphabetic sorts by name.</summary>
	protected virtual void Sort(List<Transform> list)
	{
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
	}

	public virtual void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList();
		Sort(list);
		for (int i = 0; i < list.Count; ++i)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int cell = maxPerLine > 0 ? i % maxPerLine : i;
			Transform t = list[i];
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * cell, -cellHeight * line, z)
				: new Vector3(cellWidth * line, -cellHeight * cell, z);
		}
		if (onReposition != null) onReposition();
	}
}

/// <summary>
/// Lays its active children out in rows of the given number of columns (0: one column), each cell
/// sized by the child's widget. Repositions like UIGrid and calls onReposition.
/// </summary>
public class UITable : UIWidgetContainer
{
	public delegate void OnReposition();

	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;
	public OnReposition onReposition;

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public virtual void Reposition()
	{
		repositionNow = false;
		Transform root = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < root.childCount; ++i)
		{
			Transform child = root.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
		}
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int perRow = columns > 0 ? columns : 1;
		float y = 0f;
		for (int start = 0; start < list.Count; start += perRow)
		{
			float x = 0f;
			float rowHeight = 0f;
			for (int i = start; i < start + perRow && i < list.Count; ++i)
			{
				Transform t = list[i];
				UIWidget w = t.GetComponent<UIWidget>();
				float cw = w != null ? w.width : 0f;
				float ch = w != null ? w.height : 0f;
				t.localPosition = new Vector3(x + padding.x, y - padding.y, t.localPosition.z);
				x += cw + padding.x * 2f;
				if (ch > rowHeight) rowHeight = ch;
			}
			y -= rowHeight + padding.y * 2f;
		}
		if (onReposition != null) onReposition();
	}
}

/// <summary>A scrolled area: ResetPosition brings its scroll bars back to the start.</summary>
public class UIScrollView : MonoBehaviour
{
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;

	/// <summary>Brings the content back to its start.</summary>
	public void ResetPosition()
	{
		if (horizontalScrollBar != null) horizontalScrollBar.value = 0f;
		if (verticalScrollBar != null) verticalScrollBar.value = 0f;
	}

	/// <summary>Follows the scroll bars after the content changed; nothing is drawn, so values stay.</summary>
	public void UpdatePosition() { }
}

/// <summary>Marks a widget whose drag scrolls the scroll view.</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

/// <summary>A bar from 0 to 1: holds value (a change runs onChange) and alpha.</summary>
public class UIProgressBar : UIWidgetContainer
{
	float mValue = 1f;

	public float alpha = 1f;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}

	/// <summary>Redraws the bar at once; nothing is drawn, so the value stays as it is.</summary>
	public void ForceUpdate() { }
}

/// <summary>A scroll bar: a progress bar with the size of its thumb.</summary>
public class UIScrollBar : UIProgressBar
{
	public float barSize = 1f;
}
