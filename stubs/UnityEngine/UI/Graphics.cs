// Stand-in for the Unity engine: UnityEngine.UI graphics (Graphic, MaskableGraphic, Text, Image, RawImage),
// mesh effects (BaseMeshEffect, VertexHelper, UIVertex) and ScrollRect. Plain state; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		Material m_Material;
		[SerializeField] bool m_RaycastTarget = true;
		Coroutine m_Fade;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get { return m_Material; } set { m_Material = value; } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public virtual Texture mainTexture { get { return null; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

		public CanvasRenderer canvasRenderer
		{
			get
			{
				CanvasRenderer r = GetComponent<CanvasRenderer>();
				return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
			}
		}

		/// <summary>
		/// These three are empty in this stub, so nothing is rebuilt; in Unity they mark the
		/// graphic for a layout, mesh or material rebuild.
		/// </summary>
		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void SetNativeSize() { }

		// The fades tween the CanvasRenderer's colour (not Graphic.color), as Unity's do.
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Color c = canvasRenderer.GetColor();
			c.a = alpha;
			StartFade(c, duration, ignoreTimeScale, true, false);
		}
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
		}
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
			StartFade(targetColor, duration, ignoreTimeScale, useAlpha, useRGB);
		}

		void StartFade(Color target, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
			CanvasRenderer r = canvasRenderer;
			Color from = r.GetColor();
			if (!useRGB) { target.r = from.r; target.g = from.g; target.b = from.b; }
			if (!useAlpha) target.a = from.a;
			if (m_Fade != null) { StopCoroutine(m_Fade); m_Fade = null; }
			if (duration <= 0f || !gameObject.activeInHierarchy) { r.SetColor(target); return; }
			m_Fade = StartCoroutine(Fade(r, from, target, duration, ignoreTimeScale));
		}

		IEnumerator Fade(CanvasRenderer r, Color from, Color to, float duration, bool ignoreTimeScale)
		{
			float elapsed = 0f;
			while (elapsed < duration)
			{
				elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				r.SetColor(Color.Lerp(from, to, elapsed / duration));
				yield return null;
			}
			m_Fade = null;
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable { get; set; } = true;
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool supportRichText { get; set; } = true;
		public float lineSpacing { get; set; } = 1f;
		public bool resizeTextForBestFit { get; set; }
		public override Texture mainTexture { get { return font != null && font.material != null ? font.material.mainTexture : null; } }

		// No glyphs are measured: a character advances half the font size, a line is fontSize * lineSpacing
		// high, and lines wrap at the rect's width.
		public virtual float preferredHeight
		{
			get
			{
				if (string.IsNullOrEmpty(m_Text)) return 0f;
				string plain = supportRichText ? System.Text.RegularExpressions.Regex.Replace(m_Text, "<[^>]*>", "") : m_Text;
				float width = rectTransform != null ? rectTransform.rect.width : 0f;
				float advance = fontSize * 0.5f;
				int lines = 0;
				foreach (string line in plain.Split('\n'))
				{
					int perLine = width > 0f ? Math.Max(1, (int)(width / advance)) : 0;
					lines += perLine == 0 ? 1 : Math.Max(1, (line.Length + perLine - 1) / perLine);
				}
				return lines * fontSize * lineSpacing;
			}
		}
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Sprite overrideSprite { get; set; }
		public Type type { get; set; }
		public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
		public int fillOrigin { get; set; }
		public bool fillClockwise { get; set; } = true;
		public bool fillCenter { get; set; } = true;
		public bool preserveAspect { get; set; }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
		public override Texture mainTexture
		{
			get
			{
				Sprite s = overrideSprite != null ? overrideSprite : m_Sprite;
				return s != null ? s.texture : null;
			}
		}
		/// <summary>
		/// Uses the sprite's pixel size as it is; Unity divides it by the sprite's pixelsPerUnit
		/// relative to the canvas's reference pixels per unit.
		/// </summary>
		public override void SetNativeSize()
		{
			Sprite s = overrideSprite != null ? overrideSprite : m_Sprite;
			if (s != null && rectTransform != null) rectTransform.sizeDelta = s.rect.size;
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
		public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public override Texture mainTexture { get { return texture; } }
		public override void SetNativeSize()
		{
			if (texture != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height);
		}
	}

	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform m_Content;
		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		/// <summary>
		/// velocity is only stored here; nothing scrolls, drags or decelerates over time, unlike
		/// Unity's ScrollRect.
		/// </summary>
		public Vector2 velocity { get; set; }
		public void StopMovement() { velocity = Vector2.zero; }

		RectTransform View { get { return viewport != null ? viewport : transform as RectTransform; } }

		// 0 puts the content's bottom (left) edge at the view's, 1 its top (right) edge.
		float GetNormalized(int axis)
		{
			if (content == null || View == null) return 0f;
			Rect v = View.rect, c = content.rect;
			float hidden = c.size[axis] - v.size[axis];
			if (hidden <= 0f) return 0f;
			float contentMin = content.localPosition[axis] + c.min[axis];
			return (v.min[axis] - contentMin) / hidden;
		}
		void SetNormalized(int axis, float value)
		{
			if (content == null || View == null) return;
			Rect v = View.rect, c = content.rect;
			float hidden = Math.Max(0f, c.size[axis] - v.size[axis]);
			Vector3 p = content.localPosition;
			p[axis] = v.min[axis] - value * hidden - c.min[axis];
			content.localPosition = p;
		}
		public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(0, value); } }
		public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(1, value); } }
		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
		}
	}

	public interface IMeshModifier
	{
		void ModifyMesh(VertexHelper verts);
	}

	[ExecuteInEditMode]
	public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
	{
		public Graphic graphic { get { return GetComponent<Graphic>(); } }
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Vector4 tangent;
		public Color32 color;
		public Vector2 uv0, uv1, uv2, uv3;

		public static UIVertex simpleVert
		{
			get { return new UIVertex { normal = Vector3.back, tangent = new Vector4(1f, 0f, 0f, -1f), color = new Color32(255, 255, 255, 255) }; }
		}
	}

	public class VertexHelper : IDisposable
	{
		readonly List<UIVertex> m_Verts = new List<UIVertex>();
		readonly List<int> m_Indices = new List<int>();

		public VertexHelper() { }

		public int currentVertCount { get { return m_Verts.Count; } }
		public int currentIndexCount { get { return m_Indices.Count; } }

		public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
		public void Dispose() { Clear(); }

		public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Verts[i]; }
		public void SetUIVertex(UIVertex vertex, int i) { m_Verts[i] = vertex; }

		public void AddVert(UIVertex v) { m_Verts.Add(v); }
		public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
		{
			UIVertex v = UIVertex.simpleVert;
			v.position = position; v.color = color; v.uv0 = uv0;
			m_Verts.Add(v);
		}
		public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
		public void AddUIVertexQuad(UIVertex[] verts)
		{
			int start = m_Verts.Count;
			for (int i = 0; i < 4; i++) m_Verts.Add(verts[i]);
			AddTriangle(start, start + 1, start + 2);
			AddTriangle(start + 2, start + 3, start);
		}
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			int start = m_Verts.Count;
			m_Verts.AddRange(verts);
			for (int i = 0; i < verts.Count; i++) m_Indices.Add(start + i);
		}
		// One vertex per triangle corner, in index order.
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in m_Indices) stream.Add(m_Verts[i]);
		}
		/// <summary>
		/// Only positions, colours, uv0 and triangles reach the mesh in this stub; Unity also
		/// copies normals, tangents and the other UV sets.
		/// </summary>
		public void FillMesh(Mesh mesh)
		{
			mesh.Clear();
			Vector3[] p = new Vector3[m_Verts.Count];
			Color32[] c = new Color32[m_Verts.Count];
			Vector2[] uv = new Vector2[m_Verts.Count];
			for (int i = 0; i < p.Length; i++) { p[i] = m_Verts[i].position; c[i] = m_Verts[i].color; uv[i] = m_Verts[i].uv0; }
			mesh.vertices = p; mesh.colors32 = c; mesh.uv = uv;
			mesh.triangles = m_Indices.ToArray();
			mesh.RecalculateBounds();
		}
	}
}
