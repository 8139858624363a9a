// Stand-in for NGUI: UIGrid (children on fixed cells, in rows or columns) and UITable (children in
// columns, each cell as large as the widgets of its child). Reposition places the children (only
// the active ones when hideInactive) by setting their local positions; both lay out once on Start.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
	}

	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	/// <summary>Cells per row (or per column when vertical); 0 for one line.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	// Children are placed at once; there is nothing drawn to animate.
	public bool animateSmoothly = false;
	// NGUI's UIGrid lays out its hidden children too unless this is set (its UITable leaves them out by default)
	public bool hideInactive = false;
	/// <summary>Set to lay out again on the next Update.</summary>
	public bool repositionNow = false;
	public OnReposition onReposition;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow) Reposition();
	}

	/// <summary>The children in layout order (only the active ones when hideInactive).</summary>
	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	/// <summary>The child at index in layout order, or null.</summary>
	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	/// <summary>Puts trans under the grid and lays out again.</summary>
	public void AddChild(Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		Reposition();
	}

	/// <summary>Destroys every child.</summary>
	public void Clear()
	{
		Transform t = transform;
		for (int i = t.childCount - 1; i >= 0; i--) NGUITools.Destroy(t.GetChild(i).gameObject);
	}

	/// <summary>Places the children on the cells, then runs onReposition.</summary>
	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList();
		int x = 0, y = 0;
		foreach (Transform c in list)
		{
			float depth = c.localPosition.z;
			c.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		if (onReposition != null) onReposition();
	}
}

public class UITable : MonoBehaviour
{
	/// <summary>Cells per row; 0 for one row.</summary>
	public int columns = 0;
	public bool hideInactive = true;
	/// <summary>Items shown on one screen of the list that owns the table.</summary>
	public int viewCount = 0;

	void Start()
	{
		Reposition();
	}

	/// <summary>The children in order (only the active ones when hideInactive).</summary>
	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		return list;
	}

	/// <summary>
	/// Places the children left to right and top to bottom: a column is as wide as its widest
	/// child, a row as high as its highest one, and each child's widgets start at its cell's top
	/// left corner.
	/// </summary>
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[Mathf.Max(1, rows)];
		for (int i = 0; i < list.Count; i++)
		{
			Bounds b;
			UIWidget.CalculateBounds(list[i], list[i], !hideInactive, out b);
			Vector3 s = list[i].localScale;
			b = new Bounds(Vector3.Scale(b.center, s), Vector3.Scale(b.size, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z))));
			bounds[i] = b;
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b.size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b.size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; c++)
			{
				int i = r * cols + c;
				Transform t = list[i];
				t.localPosition = new Vector3(x - bounds[i].min.x, y - bounds[i].max.y, t.localPosition.z);
				x += colWidth[c];
			}
			y -= rowHeight[r];
		}
	}
}
