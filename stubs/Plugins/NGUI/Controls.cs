// Stand-in for NGUI: the controls. UIButtonColor and UIButton (state, colour of the widget, onClick
// run when clicked), UIToggle (value, groups, onChange), UIToggledObjects (shows objects by a
// toggle's value), UIInput (value shown on its label), UIPopupList (items and the chosen one),
// UIProgressBar / UISlider / UIScrollBar (value 0..1, onChange run when it changes) and UITextList
// (lines shown on a label).
// The engine's touch handling would send OnPress / OnHover / OnClick / OnDragOut messages; the
// start or a test sends them (GameObject.SendMessage) to "tap".
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public Color disabledColor = Color.grey;

	State mState = State.Normal;
	UIWidget mWidget;
	Color mDefaultColor;

	// The widget tinted by the state: the one on this object. Its colour when first seen is the
	// colour of the normal state.
	void Init()
	{
		if (mWidget != null) return;
		mWidget = GetComponent<UIWidget>();
		if (mWidget != null) mDefaultColor = mWidget.color;
	}

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	/// <summary>Sets the state and tints the widget: disabledColor when disabled.</summary>
	public virtual void SetState(State state, bool instant)
	{
		Init();
		mState = state;
		if (mWidget != null) mWidget.color = state == State.Disabled ? disabledColor : mDefaultColor;
	}

	// Whether touches reach the control.
	internal virtual bool acceptsInput { get { return enabled; } }

	protected virtual void OnEnable()
	{
		SetState(acceptsInput ? State.Normal : State.Disabled, true);
	}

	protected virtual void OnHover(bool isOver)
	{
		if (acceptsInput) SetState(isOver ? State.Hover : State.Normal, false);
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (acceptsInput) SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	protected virtual void OnDragOut()
	{
		if (acceptsInput) SetState(State.Normal, false);
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool mIsEnabled = true;
	string mNormalSprite;

	internal override bool acceptsInput { get { return isEnabled; } }

	/// <summary>Whether the button takes clicks; a disabled button shows the disabled state.</summary>
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	/// <summary>Sprite shown in the normal state (on the UISprite of this object).</summary>
	public string normalSprite
	{
		get
		{
			if (mNormalSprite == null)
			{
				UISprite sp = GetComponent<UISprite>();
				mNormalSprite = sp != null ? sp.spriteName : "";
			}
			return mNormalSprite;
		}
		set
		{
			mNormalSprite = value ?? "";
			UISprite sp = GetComponent<UISprite>();
			if (sp != null && state == State.Normal) sp.spriteName = mNormalSprite;
		}
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		if (state == State.Normal && mNormalSprite != null)
		{
			UISprite sp = GetComponent<UISprite>();
			if (sp != null) sp.spriteName = mNormalSprite;
		}
	}

	/// <summary>Runs the onClick list when the button is enabled.</summary>
	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIToggle : MonoBehaviour
{
	/// <summary>The toggle whose onChange is running.</summary>
	public static UIToggle current;

	static readonly List<UIToggle> list = new List<UIToggle>();

	/// <summary>Toggles of the same non-zero group switch one another off.</summary>
	public int group = 0;

	/// <summary>The value before the first Start.</summary>
	public bool startsActive = false;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set { Set(value); }
	}

	public bool isChecked
	{
		get { return value; }
		set { Set(value); }
	}

	/// <summary>Applies the starting value, running onChange as a change would.</summary>
	protected virtual void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive);
	}

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }

	/// <summary>
	/// Sets the value. Before Start it only sets the starting value; after, a change switches off
	/// the others of the group and runs onChange (with UIToggle.current set to this toggle).
	/// </summary>
	public virtual void Set(bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			return;
		}
		if (mIsActive == state) return;
		if (state && group != 0)
		{
			foreach (UIToggle t in list.ToArray())
				if (t != this && t.group == group && t.mIsActive) t.Set(false);
		}
		mIsActive = state;
		UIToggle prev = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = prev;
	}

	void OnClick()
	{
		if (!enabled) return;
		// The chosen toggle of a group stays on when clicked again.
		if (group != 0 && value) return;
		Set(!value);
	}
}

public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();
	public List<GameObject> deactivate = new List<GameObject>();

	void Awake()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle != null) EventDelegate.Add(toggle.onChange, Toggle, false);
	}

	/// <summary>Shows activate and hides deactivate when the toggle is on, the reverse when off.</summary>
	public void Toggle()
	{
		if (UIToggle.current == null) return;
		bool val = UIToggle.current.value;
		foreach (GameObject go in activate) NGUITools.SetActive(go, val);
		foreach (GameObject go in deactivate) NGUITools.SetActive(go, !val);
	}
}

public class UIInput : MonoBehaviour
{
	/// <summary>The label that shows the value.</summary>
	public UILabel label;

	string mValue = "";
	bool mSelected;

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (label != null) label.text = mValue;
		}
	}

	/// <summary>Whether the input has the keyboard focus.</summary>
	public bool isSelected
	{
		get { return mSelected; }
		set { mSelected = value; }
	}

	public void RemoveFocus()
	{
		mSelected = false;
	}

	protected virtual void OnSelect(bool isSelected)
	{
		mSelected = isSelected;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isPressed && enabled) mSelected = true;
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();

	string mSelectedItem;
	GameObject mHighlight;

	/// <summary>The chosen item.</summary>
	public string value
	{
		get { return mSelectedItem; }
		set { mSelectedItem = value; }
	}

	public void AddItem(string text)
	{
		items.Add(text);
	}

	public void Clear()
	{
		items.Clear();
	}

	/// <summary>Highlights the row under the touch.</summary>
	protected virtual void OnItemHover(GameObject go, bool isOver)
	{
		if (isOver) mHighlight = go;
		else if (mHighlight == go) mHighlight = null;
	}
}

public class UIProgressBar : MonoBehaviour
{
	/// <summary>The bar whose onChange is running.</summary>
	public static UIProgressBar current;

	/// <summary>Run when the value changes (on a shown bar, not from within another bar's onChange).</summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float mValue = 1f;

	/// <summary>The value, 0..1.</summary>
	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			if (current == null && enabled && gameObject.activeInHierarchy)
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

public class UITextList : MonoBehaviour
{
	/// <summary>The label that shows the lines.</summary>
	public UILabel textLabel;

	/// <summary>Most lines kept.</summary>
	public int paragraphHistory = 100;

	readonly List<string> mParagraphs = new List<string>();

	public void Add(string text)
	{
		mParagraphs.Add(text ?? "");
		while (paragraphHistory > 0 && mParagraphs.Count > paragraphHistory) mParagraphs.RemoveAt(0);
		Show();
	}

	public void Clear()
	{
		mParagraphs.Clear();
		Show();
	}

	void Show()
	{
		if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs.ToArray());
	}
}
