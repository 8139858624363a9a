// Stand-in for NGUI: the tweens. UITweener advances a factor from 0 to 1 (or back) over duration
// seconds after delay, on each Update of the engine's frame loop (real time when ignoreTimeScale),
// shapes it with animationCurve and applies it; when it ends the tweener disables itself and runs
// onFinished (and SendMessage(callWhenFinished) on eventReceiver). TweenAlpha (a widget's or
// panel's alpha), TweenColor (a widget's colour), TweenPosition (local or world position), TweenRotation
// (local rotation, Euler angles) and TweenScale (local scale) apply it. UIPlayTween plays the tweens
// of its object on its trigger.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>What plays a UIPlayTween (the members its layouts name).</summary>
	public enum Trigger
	{
		OnClick,
		OnEnable,
	}
}

public abstract class UITweener : MonoBehaviour
{
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	/// <summary>Receives the callWhenFinished message when the tween ends.</summary>
	// Code sets it; a prefab would leave it empty, so it gets no placeholder.
	[System.NonSerialized] public GameObject eventReceiver;
	public string callWhenFinished;

	bool mStarted;
	float mStartTime;
	float mDuration;
	float mAmountPerDelta = 1000f;
	float mFactor;
	List<EventDelegate> mTemp;

	/// <summary>Change of the factor per second; its sign is the direction (forward positive).</summary>
	public float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	/// <summary>Progress, 0..1.</summary>
	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		if (!mStarted)
		{
			// The first update only fixes the start; the tween moves from the next one.
			delta = 0f;
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;

		mFactor += amountPerDelta * delta;
		if (duration == 0f || mFactor > 1f || mFactor < 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			Finish();
		}
		else Sample(mFactor, false);
	}

	void OnDisable()
	{
		mStarted = false;
	}

	// Runs onFinished (one-shot delegates leave it) and the callWhenFinished message.
	void Finish()
	{
		mTemp = onFinished;
		onFinished = new List<EventDelegate>();
		EventDelegate.Execute(mTemp);
		// Delegates added while running stay after the ones that were there.
		for (int i = 0; i < onFinished.Count; i++)
			EventDelegate.Add(mTemp, onFinished[i]);
		onFinished = mTemp;
		mTemp = null;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Applies the factor (shaped by animationCurve).</summary>
	internal void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (animationCurve != null && animationCurve.length > 0) val = animationCurve.Evaluate(val);
		OnUpdate(val, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Plays forward (or in reverse) from where the tween is.</summary>
	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
		Update();
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	/// <summary>Back to the start of the current direction, applied at once.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// <summary>Turns the direction round and plays.</summary>
	public void Toggle()
	{
		if (mFactor > 0f) mAmountPerDelta = -amountPerDelta;
		else mAmountPerDelta = Mathf.Abs(amountPerDelta);
		enabled = true;
	}

	/// <summary>onFinished becomes just this delegate.</summary>
	public void SetOnFinished(EventDelegate del)
	{
		EventDelegate.Set(onFinished, del);
	}

	/// <summary>Takes the delegate out of onFinished (also while onFinished runs).</summary>
	public void RemoveOnFinished(EventDelegate del)
	{
		EventDelegate.Remove(onFinished, del);
		if (mTemp != null) EventDelegate.Remove(mTemp, del);
	}

	/// <summary>The T tween of go (added when missing) set to play forward from 0 over duration.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.onFinished.Clear();
		comp.enabled = true;
		return comp;
	}

	// A tween begun with no duration jumps to its end.
	internal void EndAtOnceIfInstant()
	{
		if (duration > 0f) return;
		Sample(1f, true);
		enabled = false;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;
	float mAlpha = 1f;

	UIRect rect
	{
		get
		{
			if (mRect == null) mRect = GetComponent<UIRect>();
			return mRect;
		}
	}

	/// <summary>The alpha of the widget or panel on this object.</summary>
	public float value
	{
		get { return rect != null ? rect.alpha : mAlpha; }
		set
		{
			mAlpha = value;
			if (rect != null) rect.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.LerpUnclamped(from, to, factor);
	}

	/// <summary>Fades go from its alpha to alpha over duration.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		comp.EndAtOnceIfInstant();
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;
	Color mColor = Color.white;

	UIWidget widget
	{
		get
		{
			if (mWidget == null) mWidget = GetComponent<UIWidget>();
			return mWidget;
		}
	}

	/// <summary>The colour of the widget on this object.</summary>
	public Color value
	{
		get { return widget != null ? widget.color : mColor; }
		set
		{
			mColor = value;
			if (widget != null) widget.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.LerpUnclamped(from, to, factor);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;
	/// <summary>Whether from and to are world positions rather than local ones.</summary>
	public bool worldSpace = false;

	/// <summary>The local (or, with worldSpace, world) position.</summary>
	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set
		{
			if (worldSpace) transform.position = value;
			else transform.localPosition = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}

	/// <summary>Moves go from where it is to pos over duration.</summary>
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;
		comp.EndAtOnceIfInstant();
		return comp;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;

	/// <summary>The local rotation.</summary>
	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	/// <summary>The local scale.</summary>
	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}

	/// <summary>Scales go from its scale to scale over duration.</summary>
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		comp.EndAtOnceIfInstant();
		return comp;
	}
}

/// <summary>
/// Plays the tweens of its object when its trigger comes: here OnEnable, each time the object is
/// shown (a finished tween has switched itself off); from their start with resetOnPlay.
/// </summary>
public class UIPlayTween : MonoBehaviour
{
	public Trigger trigger = Trigger.OnClick;
	public bool resetOnPlay = false;

	void OnEnable()
	{
		if (trigger == Trigger.OnEnable) Play(true);
	}

	public void Play(bool forward)
	{
		foreach (UITweener tw in gameObject.GetComponents<UITweener>())
		{
			if (resetOnPlay)
			{
				tw.Play(forward);
				tw.ResetToBeginning();
			}
			tw.Play(forward);
		}
	}
}
