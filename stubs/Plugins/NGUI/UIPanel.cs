// Stand-in for NGUI: UIPanel (alpha, depth and the clip region of the widgets below it),
// UIDrawCall.Clipping, UIRoot (the virtual screen size), UICamera (the last touch's hit and the
// hovered object) and SpringPanel (moves a panel to a position over a few frames, moving its clip
// offset the other way so the view stays).
using UnityEngine;

public sealed class UIDrawCall
{
	public enum Clipping
	{
		None,
		SoftClip,
	}

	UIDrawCall() { }
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	int mDepth = 0;
	UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	Vector2 mClipOffset = Vector2.zero;
	// Centre (x, y) and size (z, w) of the clip region in the panel's space, before clipOffset.
	Vector4 mClipRange = Vector4.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	// Centre and size of the clip region, before clipOffset (a prefab would set it).
	internal Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	bool clipsBySize { get { return mClipping != UIDrawCall.Clipping.None && mClipRange.z > 0f && mClipRange.w > 0f; } }

	// Centre of what the panel shows, in its own space.
	internal Vector2 viewCenter
	{
		get
		{
			return new Vector2(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y);
		}
	}

	/// <summary>Size of what the panel shows: its clip region, or the virtual screen.</summary>
	public Vector2 GetViewSize()
	{
		if (clipsBySize) return new Vector2(mClipRange.z, mClipRange.w);
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		if (root != null) return new Vector2(root.manualHeight * (float)Screen.width / Mathf.Max(1, Screen.height), root.manualHeight);
		return new Vector2(Screen.width, Screen.height);
	}

	/// <summary>Whether any part of the widget lies in the panel's view.</summary>
	public bool IsVisible(UIWidget w)
	{
		if (w == null || !w.enabled || !w.gameObject.activeInHierarchy) return false;
		if (!clipsBySize) return true;
		Bounds b;
		if (!UIWidget.CalculateBounds(transform, w.transform, false, out b)) return false;
		Vector2 c = viewCenter, s = GetViewSize() * 0.5f;
		return b.max.x >= c.x - s.x && b.min.x <= c.x + s.x && b.max.y >= c.y - s.y && b.min.y <= c.y + s.y;
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;

	/// <summary>Virtual units per screen pixel.</summary>
	public float pixelSizeAdjustment
	{
		get { return Screen.height > 0 ? (float)manualHeight / Screen.height : 1f; }
	}
}

public class UICamera : MonoBehaviour
{
	/// <summary>The object under the touch or the mouse.</summary>
	public static GameObject hoveredObject;

	/// <summary>World position of the last hit.</summary>
	public static Vector3 lastWorldPosition = Vector3.zero;

	/// <summary>The last raycast hit.</summary>
	public static RaycastHit lastHit;
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	UIPanel mPanel;

	/// <summary>Starts moving the panel on go towards pos.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		Transform t = transform;
		Vector3 before = t.localPosition;
		float k = 1f - Mathf.Exp(-Mathf.Max(0f, strength) * Time.deltaTime);
		Vector3 after = before + (target - before) * k;
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		t.localPosition = after;
		if (mPanel != null)
		{
			Vector3 moved = after - before;
			Vector2 co = mPanel.clipOffset;
			co.x -= moved.x;
			co.y -= moved.y;
			mPanel.clipOffset = co;
		}
	}
}
