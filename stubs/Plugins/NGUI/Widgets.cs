// Stand-in for NGUI: the widgets. UIRect (what has an alpha: widgets and panels), UIWidget (colour,
// alpha, depth, size, pivot), UILabel (text and its style), UISprite (atlas and sprite name),
// UITexture (texture), UIAtlas with its UISpriteData list. Nothing is drawn: they hold the state.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	public GameObject cachedGameObject { get { return gameObject; } }

	public Transform cachedTransform { get { return transform; } }

	/// <summary>The nearest UIRect (widget or panel) on a parent object.</summary>
	public UIRect parent
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIRect r = t.GetComponent<UIRect>();
				if (r != null) return r;
			}
			return null;
		}
	}
}

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	// A widget sized by its content (a label that resizes freely) ignores a size set from outside.
	internal virtual bool sizedByContent { get { return false; } }

	public int width
	{
		get { return mWidth; }
		set { if (!sizedByContent) mWidth = Mathf.Max(0, value); }
	}

	public int height
	{
		get { return mHeight; }
		set { if (!sizedByContent) mHeight = Mathf.Max(0, value); }
	}

	public Vector2 localSize { get { return new Vector2(width, height); } }

	// The widget's rectangle in its own space: the pivot is the origin.
	internal Rect localRect
	{
		get
		{
			float px = 0.5f, py = 0.5f;
			switch (mPivot)
			{
				case Pivot.TopLeft: px = 0f; py = 1f; break;
				case Pivot.Top: py = 1f; break;
				case Pivot.TopRight: px = 1f; py = 1f; break;
				case Pivot.Left: px = 0f; break;
				case Pivot.Right: px = 1f; break;
				case Pivot.BottomLeft: px = 0f; py = 0f; break;
				case Pivot.Bottom: py = 0f; break;
				case Pivot.BottomRight: px = 1f; py = 0f; break;
			}
			return new Rect(-px * width, -py * height, width, height);
		}
	}

	/// <summary>
	/// Bounds, in the space of relativeTo, of the widgets on content and below it (inactive ones
	/// only when includeInactive). Empty bounds at zero when there is none.
	/// </summary>
	internal static bool CalculateBounds(Transform relativeTo, Transform content, bool includeInactive, out Bounds bounds)
	{
		bounds = new Bounds(Vector3.zero, Vector3.zero);
		bool any = false;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(includeInactive))
		{
			if (!includeInactive && !w.enabled) continue;
			Rect r = w.localRect;
			Transform wt = w.transform;
			Vector3[] corners =
			{
				new Vector3(r.xMin, r.yMin, 0f), new Vector3(r.xMin, r.yMax, 0f),
				new Vector3(r.xMax, r.yMax, 0f), new Vector3(r.xMax, r.yMin, 0f),
			};
			foreach (Vector3 c in corners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(wt.TransformPoint(c));
				if (!any) { bounds = new Bounds(p, Vector3.zero); any = true; }
				else bounds.Encapsulate(p);
			}
		}
		return any;
	}
}

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	// There is no font here. Text is measured with a fixed glyph: a narrow character half the font
	// size wide, a wide (CJK) one the full size, a line the font size high.
	const int kFontSize = 20;

	string mText = "";
	// With no prefab to set it, a label is sized by its text.
	Overflow mOverflow = Overflow.ResizeFreely;
	Effect mEffectStyle = Effect.None;
	Color mEffectColor = Color.black;
	int mMaxLineCount = 0;

	bool mOrigColorSet;
	public Color origColor = Color.white;

	public UILabel()
	{
		Measure();
	}

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			Measure();
		}
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set
		{
			mOverflow = value;
			Measure();
		}
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	/// <summary>Most lines shown; 0 for no limit.</summary>
	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { mMaxLineCount = Mathf.Max(0, value); }
	}

	public bool multiLine
	{
		get { return mMaxLineCount != 1; }
		set { mMaxLineCount = value ? 0 : 1; }
	}

	internal override bool sizedByContent { get { return mOverflow == Overflow.ResizeFreely; } }

	/// <summary>Keeps the label's first colour as origColor; later calls keep the first one.</summary>
	public void SetOrigColor()
	{
		if (mOrigColorSet) return;
		mOrigColorSet = true;
		origColor = color;
	}

	/// <summary>
	/// The url of the [url=...] link at the world position. Without glyph layout, a point inside
	/// the label's rectangle hits its first link.
	/// </summary>
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		Match m = Regex.Match(mText, @"\[url=([^\]]*)\]");
		if (!m.Success) return null;
		Vector3 p = transform.InverseTransformPoint(worldPos);
		return localRect.Contains(new Vector2(p.x, p.y)) ? m.Groups[1].Value : null;
	}

	void Measure()
	{
		string shown = NGUIText.StripSymbols(mText);
		string[] lines = shown.Split('\n');
		if (mMaxLineCount > 0 && lines.Length > mMaxLineCount) System.Array.Resize(ref lines, mMaxLineCount);
		int w = 0;
		foreach (string line in lines)
		{
			int lw = 0;
			foreach (char c in line) lw += c < 0x1100 ? kFontSize / 2 : kFontSize;
			w = Mathf.Max(w, lw);
		}
		if (mOverflow == Overflow.ResizeFreely)
		{
			mWidth = w;
			mHeight = lines.Length * kFontSize;
		}
		else if (mOverflow == Overflow.ResizeHeight)
		{
			int perLine = Mathf.Max(1, mWidth);
			int count = 0;
			foreach (string line in lines)
			{
				int lw = 0;
				foreach (char c in line) lw += c < 0x1100 ? kFontSize / 2 : kFontSize;
				count += Mathf.Max(1, (lw + perLine - 1) / perLine);
			}
			if (mMaxLineCount > 0) count = Mathf.Min(count, mMaxLineCount);
			mHeight = count * kFontSize;
		}
	}
}

[System.Serializable]
public class UISpriteData
{
	public string name = "";
	public int width = 0;
	public int height = 0;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	/// <summary>The sprite of that name in this atlas, or null.</summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData s in spriteList)
			if (s != null && s.name == name) return s;
		return null;
	}
}

public class UISprite : UIWidget
{
	UIAtlas mAtlas;
	string mSpriteName = "";
	float mFillAmount = 1f;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}

	/// <summary>Shown part of a filled sprite, 0..1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	/// <summary>Takes the size of the sprite in the atlas, when the atlas has it.</summary>
	public void MakePixelPerfect()
	{
		UISpriteData sd = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
		if (sd == null) return;
		width = sd.width;
		height = sd.height;
	}
}

public class UITexture : UIWidget
{
	Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}
