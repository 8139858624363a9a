// Stand-in for the Unity engine: RectTransform, Canvas, CanvasRenderer, CanvasGroup (plain state; nothing is drawn).
using System;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			get { Vector3 p = localPosition; return new Vector2(p.x, p.y) - AnchorReference(); }
			set { Vector2 r = AnchorReference(); localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
		}
		public Vector3 anchoredPosition3D
		{
			get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
			set { anchoredPosition = value; Vector3 p = localPosition; localPosition = new Vector3(p.x, p.y, value.z); }
		}

		Vector2 ParentSize()
		{
			RectTransform p = parent as RectTransform;
			return p != null ? p.rect.size : Vector2.zero;
		}
		Vector2 ParentPivotOffset()
		{
			RectTransform p = parent as RectTransform;
			return p != null ? p.rect.position : Vector2.zero;
		}
		// The point of the parent rect (in the parent's local space) that the anchors name, weighted by the pivot.
		Vector2 AnchorReference()
		{
			Vector2 ps = ParentSize();
			Vector2 a = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
			return ParentPivotOffset() + Vector2.Scale(a, ps);
		}

		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, ParentSize());
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set
			{
				Vector2 d = value - offsetMin;
				sizeDelta -= d;
				anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
			}
		}
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set
			{
				Vector2 d = value - offsetMax;
				sizeDelta += d;
				anchoredPosition += Vector2.Scale(d, pivot);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			int i = (int)axis;
			Vector2 sd = sizeDelta;
			sd[i] = size - ParentSize()[i] * (anchorMax[i] - anchorMin[i]);
			sizeDelta = sd;
		}

		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
		}
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			GetLocalCorners(fourCornersArray);
			Matrix4x4 m = localToWorldMatrix;
			for (int i = 0; i < 4; i++) fourCornersArray[i] = m.MultiplyPoint(fourCornersArray[i]);
		}
	}

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool overrideSorting { get; set; }
		public float planeDistance { get; set; } = 100f;
		public float scaleFactor { get; set; } = 1f;
		public bool pixelPerfect { get; set; }
		public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }
		/// <summary>
		/// This does nothing here; in Unity it updates the layout and geometry of every canvas at
		/// once.
		/// </summary>
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasRenderer : Component
	{
		Color m_Color = Color.white;

		public bool cull { get; set; }
		public void SetColor(Color color) { m_Color = color; }
		public Color GetColor() { return m_Color; }
		public void SetAlpha(float alpha) { m_Color.a = alpha; }
		public float GetAlpha() { return m_Color.a; }
		/// <summary>
		/// This does nothing here, and the stored color is kept; in Unity it removes the geometry
		/// the renderer holds.
		/// </summary>
		public void Clear() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}
}
