// Stand-in for NGUI: scrolling and dragging. UIScrollView moves its panel over the content (the
// panel's clip offset moves the other way, so the view stays where it is), UIDragScrollView passes
// presses and drags on an item to its scroll view, UIWrapContent re-uses its children as the view
// moves and tells onInitializeItem which item each one shows, UICenterOnChild springs a child to the
// centre of the view, UIDraggableCamera / UIDragCamera hold the camera that a drag moves,
// UIDragDropItem and the example drop surface, SpinWithMouse turns a model when dragged.
// Touches would come from the engine's input as OnPress / OnDrag / OnClick messages.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	/// <summary>No dragging when the content fits in the view.</summary>
	public bool disableDragIfFits = false;
	public OnDragNotification onDragStarted;
	public OnDragNotification onStoppedMoving;

	/// <summary>Movement of the last drag step (zero when not dragged).</summary>
	public Vector3 currentMomentum = Vector3.zero;

	UIPanel mPanel;
	bool mPressed;
	bool mDragStarted;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	/// <summary>Uses p as the scroll view's panel.</summary>
	public void SetPanel(UIPanel p)
	{
		mPanel = p;
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
	}

	// Bounds of the content in the panel's space.
	bool GetContentBounds(out Bounds b)
	{
		return UIWidget.CalculateBounds(panel != null ? panel.transform : transform, transform, false, out b);
	}

	bool shouldMove
	{
		get
		{
			if (!disableDragIfFits) return true;
			Bounds b;
			if (panel == null || !GetContentBounds(out b)) return false;
			Vector2 view = panel.GetViewSize();
			return (canMoveHorizontally && b.size.x > view.x) || (canMoveVertically && b.size.y > view.y);
		}
	}

	/// <summary>Shows the start of the content (top left).</summary>
	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, false);
	}

	/// <summary>
	/// Scrolls to a fraction of the content: x from left (0) to right (1), y from top (0) to
	/// bottom (1), along the directions the view moves in. Content that fits shows from its start.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		UIPanel p = panel;
		Bounds b;
		if (p == null || !GetContentBounds(out b)) return;
		Vector2 half = p.GetViewSize() * 0.5f;
		Vector2 center = p.viewCenter;
		Vector2 want = center;
		if (canMoveHorizontally)
		{
			float left = b.min.x + half.x, right = b.max.x - half.x;
			want.x = right > left ? Mathf.Lerp(left, right, Mathf.Clamp01(x)) : left;
		}
		if (canMoveVertically)
		{
			float top = b.max.y - half.y, bottom = b.min.y + half.y;
			want.y = top > bottom ? Mathf.Lerp(top, bottom, Mathf.Clamp01(y)) : top;
		}
		MoveView(want - center);
	}

	// Moves what the view shows by delta: the panel goes the other way, its clip offset with delta.
	void MoveView(Vector2 delta)
	{
		UIPanel p = panel;
		if (p == null || delta == Vector2.zero) return;
		Transform t = p.transform;
		t.localPosition = t.localPosition - new Vector3(delta.x, delta.y, 0f);
		p.clipOffset = p.clipOffset + delta;
	}

	/// <summary>Starts or ends a press on the content.</summary>
	public void Press(bool pressed)
	{
		if (pressed && !shouldMove) return;
		mPressed = pressed;
		if (pressed) return;
		currentMomentum = Vector3.zero;
		if (mDragStarted)
		{
			mDragStarted = false;
			if (onStoppedMoving != null) onStoppedMoving();
		}
	}

	/// <summary>Drags the content by delta (virtual units) while pressed.</summary>
	public void Drag(Vector2 delta)
	{
		if (!mPressed) return;
		if (!canMoveHorizontally) delta.x = 0f;
		if (!canMoveVertically) delta.y = 0f;
		if (!mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null) onDragStarted();
		}
		currentMomentum = new Vector3(delta.x, delta.y, 0f);
		// Dragging the content right shows what lies to its left.
		MoveView(-delta);
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnPress(bool pressed)
	{
		if (scrollView != null && enabled) scrollView.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (scrollView != null && enabled) scrollView.Drag(delta);
	}
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	/// <summary>Distance between two items.</summary>
	public int itemSize = 100;
	/// <summary>Range of item indices shown; equal values for no limit.</summary>
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	UIScrollView mScroll;
	bool mHorizontal;
	readonly List<Transform> mChildren = new List<Transform>();
	Vector3 mLastPanelPos;
	bool mPlaced;

	void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
	}

	void Update()
	{
		UIPanel p = mScroll != null ? mScroll.panel : null;
		if (p != null && p.transform.localPosition != mLastPanelPos) WrapContent();
	}

	/// <summary>
	/// Takes the children in their order along the scroll direction (left to right, or top to
	/// bottom) and lines them up one itemSize apart from the first item on.
	/// </summary>
	public void SortBasedOnScrollMovement()
	{
		mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
		mHorizontal = mScroll == null || mScroll.movement != UIScrollView.Movement.Vertical;
		List<Transform> all = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++) all.Add(t.GetChild(i));
		mChildren.Clear();
		mChildren.AddRange(mHorizontal ? all.OrderBy(c => c.localPosition.x) : all.OrderByDescending(c => c.localPosition.y));
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform c = mChildren[i];
			c.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(c, i);
		}
		mPlaced = true;
	}

	/// <summary>Moves the items that left the view to the other end and re-initialises them.</summary>
	public void WrapContent()
	{
		if (!mPlaced) SortBasedOnScrollMovement();
		UIPanel p = mScroll != null ? mScroll.panel : null;
		if (p == null || mChildren.Count == 0) return;
		mLastPanelPos = p.transform.localPosition;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector2 vc = p.viewCenter;
		Vector3 center = transform.InverseTransformPoint(p.transform.TransformPoint(new Vector3(vc.x, vc.y, 0f)));
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform c = mChildren[i];
			if (c == null) continue;
			Vector3 pos = c.localPosition;
			float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
			float shift = 0f;
			if (distance < -extents) shift = extents * 2f;
			else if (distance > extents) shift = -extents * 2f;
			if (shift == 0f) continue;
			if (mHorizontal) pos.x += shift; else pos.y += shift;
			int realIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
			if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
			{
				c.localPosition = pos;
				UpdateItem(c, i);
			}
		}
	}

	void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		int realIndex = Mathf.RoundToInt((mHorizontal ? item.localPosition.x : item.localPosition.y) / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public OnCenterCallback onCenter;

	GameObject mCenteredObject;

	/// <summary>The child last centred.</summary>
	public GameObject centeredObject { get { return mCenteredObject; } }

	/// <summary>Springs the scroll view so that target comes to the centre of its view.</summary>
	public void CenterOn(Transform target)
	{
		if (target == null) return;
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		UIPanel p = sv != null ? sv.panel : null;
		if (p == null) return;
		Transform pt = p.transform;
		Vector3 cp = pt.InverseTransformPoint(target.position);
		Vector2 vc = p.viewCenter;
		Vector3 offset = cp - new Vector3(vc.x, vc.y, cp.z);
		if (!sv.canMoveHorizontally) offset.x = 0f;
		if (!sv.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		mCenteredObject = target.gameObject;
		SpringPanel.Begin(p.gameObject, pt.localPosition - offset, springStrength);
		if (onCenter != null) onCenter(mCenteredObject);
	}
}

public class UIDraggableCamera : MonoBehaviour
{
	/// <summary>How much a drag moves the camera on each axis.</summary>
	public Vector2 scale = Vector2.one;
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}

public class UIDragDropItem : MonoBehaviour
{
	Transform mParent;
	bool mDragging;

	protected virtual void Start()
	{
		mParent = transform.parent;
	}

	/// <summary>Begins a drag once.</summary>
	protected virtual void StartDragging()
	{
		if (mDragging) return;
		mDragging = true;
		OnDragDropStart();
	}

	/// <summary>The drag starts: the item remembers where it came from.</summary>
	protected virtual void OnDragDropStart()
	{
		mParent = transform.parent;
	}

	/// <summary>The item is dropped: it goes back under its parent, which lays out again.</summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mDragging = false;
		if (mParent == null) return;
		transform.parent = mParent;
		UIGrid grid = mParent.GetComponent<UIGrid>();
		if (grid != null) grid.repositionNow = true;
		UITable table = mParent.GetComponent<UITable>();
		if (table != null) table.Reposition();
	}

	void OnDragStart()
	{
		if (enabled) StartDragging();
	}

	void OnDrag(Vector2 delta)
	{
		if (mDragging) transform.localPosition = transform.localPosition + new Vector3(delta.x, delta.y, 0f);
	}

	void OnDragEnd()
	{
		if (mDragging) OnDragDropRelease(UICamera.hoveredObject);
	}
}

public class ExampleDragDropSurface : MonoBehaviour
{
	/// <summary>Whether an object placed on the surface is turned to face the hit normal.</summary>
	public bool rotatePlacedObject = false;
}

public class SpinWithMouse : MonoBehaviour
{
	/// <summary>What a drag turns (this object when null).</summary>
	public Transform target;
	public float speed = 1f;
	/// <summary>Run when the model is tapped.</summary>
	public System.Action funAction;

	void OnDrag(Vector2 delta)
	{
		Transform t = target != null ? target : transform;
		t.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * t.localRotation;
	}

	void OnClick()
	{
		if (funAction != null) funAction();
	}
}
