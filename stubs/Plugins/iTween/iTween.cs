// Stand-in for iTween (tweening library): each tween is an iTween component on the GameObject it
// animates, advanced by game time in its Update and removed when done, after which the "oncomplete"
// method is sent to "oncompletetarget" (default the animated object) with "oncompleteparams".
// MoveTo goes to "position" or along "path" (a Catmull-Rom curve through the points), in world or
// ("islocal") local space, over "time" seconds or at "speed" units per second, turning to the path
// with "orienttopath"; ValueTo sends each step's value between "from" and "to" (int when "from" is
// an int, else float) to the "onupdate" method; ShakePosition / ShakeRotation jitter by "amount"
// (or "x", "y", "z") fading to nothing and return to the start; CameraFadeAdd / CameraFadeTo keep a
// full-screen fade's texture and alpha. Keys are read without regard to case; "easetype" is an
// EaseType or its name.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		spring,
		easeInOutQuad
	}

	public enum LoopType
	{
		none
	}

	enum Kind
	{
		Move,
		Value,
		ShakePosition,
		ShakeRotation,
		CameraFade
	}

	const float DefaultTime = 1f;

	static GameObject cameraFade;

	Kind kind;
	Dictionary<string, object> args;
	EaseType ease;
	float duration;
	float elapsed;
	bool isLocal;
	bool orientToPath;
	Vector3[] path;
	Vector3 shakeAmount;
	Vector3 shakeOrigin;
	object valueFrom;
	object valueTo;
	bool running;

	/// <summary>A Hashtable of alternating keys and values.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Move, args);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Value, args);
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, Kind.ShakePosition, args);
	}

	public static void ShakeRotation(GameObject target, Hashtable args)
	{
		Launch(target, Kind.ShakeRotation, args);
	}

	/// <summary>Creates the full-screen fade (fully clear) showing texture, drawn at depth.</summary>
	public static GameObject CameraFadeAdd(Texture2D texture, int depth)
	{
		if (cameraFade == null)
		{
			cameraFade = new GameObject("iTween Camera Fade");
			cameraFade.AddComponent<iTweenCameraFade>();
		}
		iTweenCameraFade fade = cameraFade.GetComponent<iTweenCameraFade>();
		fade.texture = texture;
		fade.depth = depth;
		fade.alpha = 0f;
		return cameraFade;
	}

	/// <summary>Fades the camera fade's alpha to amount over time seconds (nothing without CameraFadeAdd).</summary>
	public static void CameraFadeTo(float amount, float time)
	{
		if (cameraFade == null) return;
		Launch(cameraFade, Kind.CameraFade, Hash("amount", amount, "time", time));
	}

	/// <summary>Stops every tween.</summary>
	public static void Stop()
	{
		foreach (iTween tween in FindObjectsOfType<iTween>())
		{
			tween.Kill();
		}
	}

	/// <summary>Stops the tweens on target, and on its children when includechildren.</summary>
	public static void Stop(GameObject target, bool includechildren)
	{
		if (target == null) return;
		iTween[] tweens = includechildren ? target.GetComponentsInChildren<iTween>(true) : target.GetComponents<iTween>();
		foreach (iTween tween in tweens)
		{
			tween.Kill();
		}
	}

	/// <summary>Path gizmos are an editor aid; nothing is drawn here.</summary>
	public static void DrawPath(Vector3[] path)
	{
	}

	static void Launch(GameObject target, Kind kind, Hashtable table)
	{
		if (target == null || table == null) return;

		// A new move or shake replaces one of the same kind already running on the object.
		if (kind != Kind.Value)
		{
			foreach (iTween old in target.GetComponents<iTween>())
			{
				if (old.kind == kind && old.running) old.Kill();
			}
		}

		iTween tween = target.AddComponent<iTween>();
		tween.Setup(kind, table);
	}

	void Setup(Kind tweenKind, Hashtable table)
	{
		kind = tweenKind;
		args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry entry in table)
		{
			if (entry.Key != null) args[entry.Key.ToString()] = entry.Value;
		}

		ease = ReadEase(Arg("easetype"));
		isLocal = ToBool(Arg("islocal"));
		orientToPath = ToBool(Arg("orienttopath"));
		duration = Arg("time") != null ? ToFloat(Arg("time")) : DefaultTime;

		Transform t = transform;
		switch (kind)
		{
			case Kind.Move:
			{
				Vector3 start = isLocal ? t.localPosition : t.position;
				Vector3[] points = Arg("path") as Vector3[];
				if (points != null && points.Length > 0)
				{
					path = new Vector3[points.Length + 1];
					path[0] = start;
					Array.Copy(points, 0, path, 1, points.Length);
				}
				else if (Arg("position") is Vector3)
				{
					path = new Vector3[] { start, (Vector3)Arg("position") };
				}
				else if (Arg("position") is Transform)
				{
					Transform to = (Transform)Arg("position");
					path = new Vector3[] { start, isLocal ? to.localPosition : to.position };
				}
				else
				{
					path = new Vector3[] { start };
				}
				if (Arg("time") == null && Arg("speed") != null)
				{
					float speed = ToFloat(Arg("speed"));
					duration = speed > 0f ? PathLength(path) / speed : 0f;
				}
				break;
			}
			case Kind.Value:
				valueFrom = Arg("from");
				valueTo = Arg("to");
				break;
			case Kind.ShakePosition:
			case Kind.ShakeRotation:
			{
				Vector3 amount = Arg("amount") is Vector3 ? (Vector3)Arg("amount") : Vector3.zero;
				if (Arg("x") != null) amount.x = ToFloat(Arg("x"));
				if (Arg("y") != null) amount.y = ToFloat(Arg("y"));
				if (Arg("z") != null) amount.z = ToFloat(Arg("z"));
				shakeAmount = amount;
				shakeOrigin = kind == Kind.ShakePosition ? (isLocal ? t.localPosition : t.position) : t.localEulerAngles;
				break;
			}
			case Kind.CameraFade:
				valueFrom = GetComponent<iTweenCameraFade>().alpha;
				valueTo = ToFloat(Arg("amount"));
				break;
		}
		running = true;
	}

	void Update()
	{
		if (!running) return;
		elapsed += Time.deltaTime;
		float p = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
		Apply(p);
		if (p >= 1f) Complete();
	}

	void Apply(float p)
	{
		float e = Ease(ease, p);
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move:
			{
				Vector3 now = PointOnPath(path, e);
				if (orientToPath && p < 1f)
				{
					Vector3 ahead = PointOnPath(path, Ease(ease, Mathf.Min(1f, p + 0.01f)));
					if ((ahead - now).sqrMagnitude > 0f) t.LookAt(isLocal && t.parent != null ? t.parent.TransformPoint(ahead) : ahead);
				}
				if (isLocal) t.localPosition = now; else t.position = now;
				break;
			}
			case Kind.Value:
			{
				object value = Interpolate(valueFrom, valueTo, e);
				string method = Arg("onupdate") as string;
				if (value != null && !string.IsNullOrEmpty(method))
				{
					GameObject target = Arg("onupdatetarget") as GameObject ?? gameObject;
					target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
				}
				break;
			}
			case Kind.ShakePosition:
			case Kind.ShakeRotation:
			{
				Vector3 offset = Vector3.zero;
				if (p < 1f)
				{
					float fade = 1f - p;
					offset = new Vector3(UnityEngine.Random.Range(-shakeAmount.x, shakeAmount.x),
						UnityEngine.Random.Range(-shakeAmount.y, shakeAmount.y),
						UnityEngine.Random.Range(-shakeAmount.z, shakeAmount.z)) * fade;
				}
				if (kind == Kind.ShakeRotation) t.localEulerAngles = shakeOrigin + offset;
				else if (isLocal) t.localPosition = shakeOrigin + offset;
				else t.position = shakeOrigin + offset;
				break;
			}
			case Kind.CameraFade:
				GetComponent<iTweenCameraFade>().alpha = Mathf.Lerp((float)valueFrom, (float)valueTo, e);
				break;
		}
	}

	void Complete()
	{
		running = false;
		Destroy(this);
		string method = Arg("oncomplete") as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = Arg("oncompletetarget") as GameObject ?? gameObject;
		object parameters = Arg("oncompleteparams");
		if (parameters == null) target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, parameters, SendMessageOptions.DontRequireReceiver);
	}

	void Kill()
	{
		running = false;
		Destroy(this);
	}

	object Arg(string key)
	{
		object value;
		return args != null && args.TryGetValue(key, out value) ? value : null;
	}

	static object Interpolate(object from, object to, float e)
	{
		if (from == null || to == null) return null;
		if (from is int)
		{
			int a = (int)from;
			int b = Convert.ToInt32(to);
			return (int)Math.Round(a + (b - a) * (double)e);
		}
				float fa = ToFloat(from);
		float fb = ToFloat(to);
		return fa + (fb - fa) * e;
	}

	static float ToFloat(object value)
	{
		return value == null ? 0f : Convert.ToSingle(value);
	}

	static bool ToBool(object value)
	{
		return value is bool && (bool)value;
	}

	static EaseType ReadEase(object value)
	{
		if (value is EaseType) return (EaseType)value;
		string name = value as string;
		if (name != null)
		{
			foreach (EaseType e in Enum.GetValues(typeof(EaseType)))
			{
				if (string.Equals(e.ToString(), name, StringComparison.OrdinalIgnoreCase)) return e;
			}
			Debug.LogWarning("iTween: ease type '" + name + "' is not known here; linear used");
		}
		return EaseType.linear;
	}

	/// <summary>Eased progress for linear progress p (both 0 at the start and 1 at the end).</summary>
	static float Ease(EaseType type, float p)
	{
		switch (type)
		{
			case EaseType.easeInOutQuad:
				return p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
			case EaseType.spring:
				// A damped swing past the end and back that settles exactly on it.
				return 1f - Mathf.Cos(p * 4.5f * Mathf.PI) * Mathf.Exp(-6f * p);
			default:
				return p;
		}
	}

	static float PathLength(Vector3[] points)
	{
		float length = 0f;
		for (int i = 1; i < points.Length; i++) length += Vector3.Distance(points[i - 1], points[i]);
		return length;
	}

	/// <summary>The point at u (0..1) on a Catmull-Rom curve through the points, sections equally long in u.</summary>
	static Vector3 PointOnPath(Vector3[] points, float u)
	{
		int n = points.Length;
		if (n == 1) return points[0];
		if (n == 2) return points[0] + (points[1] - points[0]) * u;
		int sections = n - 1;
		float scaled = Mathf.Clamp(u, 0f, 1f) * sections;
		int i = Mathf.Min((int)scaled, sections - 1);
		float t = scaled - i;
		Vector3 p0 = i > 0 ? points[i - 1] : points[0] * 2f - points[1];
		Vector3 p1 = points[i];
		Vector3 p2 = points[i + 1];
		Vector3 p3 = i + 2 < n ? points[i + 2] : points[n - 1] * 2f - points[n - 2];
		float t2 = t * t;
		float t3 = t2 * t;
		return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}
}

/// <summary>The full-screen fade iTween's camera fade drives: its texture, depth and alpha (0 clear, 1 covered).</summary>
public class iTweenCameraFade : MonoBehaviour
{
	public Texture2D texture;
	public int depth;
	public float alpha;
}
