// Stand-in for EasyTouch (touch gesture recognizer): an EasyTouch component reads Input each frame
// (touches, or the left mouse button as one finger when there are none) and raises the static
// gesture events — touch start / down (each held frame) / up, drag start / drag / drag end, and with
// two fingers start, pinch in / out and pinch end / cancel. pickObject is what a ray from the main
// camera through the touch hits.
using UnityEngine;

public class Gesture
{
	public Vector2 startPosition;
	public Vector2 position;
	public int touchCount;
	/// <summary>Seconds since the gesture began.</summary>
	public float actionTime;
	/// <summary>How much the distance between two fingers changed this frame, in pixels (positive).</summary>
	public float deltaPinch;
	public GameObject pickObject;
}

public class EasyTouch : MonoBehaviour
{
	public enum SwipeType
	{
		Left,
		Right
	}

	public delegate void GestureHandler(Gesture gesture);

	public static event GestureHandler On_TouchStart;
	public static event GestureHandler On_TouchDown;
	public static event GestureHandler On_TouchUp;
	public static event GestureHandler On_DragStart;
	public static event GestureHandler On_Drag;
	public static event GestureHandler On_DragEnd;
	public static event GestureHandler On_TouchStart2Fingers;
	public static event GestureHandler On_PinchIn;
	public static event GestureHandler On_PinchOut;
	public static event GestureHandler On_PinchEnd;
	public static event GestureHandler On_Cancel2Fingers;

	/// <summary>Movement, in pixels, after which a held finger counts as dragging.</summary>
	const float DragThreshold = 5f;

	static EasyTouch current;

	/// <summary>The scene's EasyTouch; one is created (on a new "EasyTouch" object) when none exists yet.</summary>
	public static EasyTouch instance
	{
		get
		{
			if (current == null)
			{
				current = FindObjectOfType<EasyTouch>();
				if (current == null) current = new GameObject("EasyTouch").AddComponent<EasyTouch>();
			}
			return current;
		}
	}

	/// <summary>While false no gesture is recognized.</summary>
	public bool enable = true;
	public bool enablePinch = true;
	public bool enableTwist = true;

	int fingers;
	bool dragging;
	bool pinching;
	float startTime;
	Vector2 startPosition;
	Vector2 lastPosition;
	float lastPinchDistance;
	GameObject pickObject;

	public static void SetEnablePinch(bool enable)
	{
		instance.enablePinch = enable;
	}

	public static void SetEnableTwist(bool enable)
	{
		instance.enableTwist = enable;
	}

	void Awake()
	{
		if (current == null) current = this;
	}

	void OnDestroy()
	{
		if (current == this) current = null;
	}

	void Update()
	{
		if (!enable) return;

		Vector2 p0, p1;
		int count = ReadFingers(out p0, out p1);

		if (count >= 2)
		{
			Vector2 center = (p0 + p1) * 0.5f;
			float distance = Vector2.Distance(p0, p1);
			if (fingers < 2)
			{
				if (fingers == 1) EndOneFinger(lastPosition);
				startTime = Time.time;
				startPosition = center;
				lastPinchDistance = distance;
				pinching = false;
				Raise(On_TouchStart2Fingers, center, 2, 0f);
			}
			else if (enablePinch)
			{
				float delta = distance - lastPinchDistance;
				lastPinchDistance = distance;
				if (delta != 0f)
				{
					pinching = true;
					Raise(delta < 0f ? On_PinchIn : On_PinchOut, center, 2, Mathf.Abs(delta));
				}
			}
			fingers = 2;
			return;
		}

		if (fingers >= 2)
		{
			if (pinching) Raise(On_PinchEnd, count == 1 ? p0 : startPosition, 2, 0f);
			Raise(On_Cancel2Fingers, count == 1 ? p0 : startPosition, 2, 0f);
			pinching = false;
			fingers = 0;
			// A finger still down starts a new one-finger gesture on the next frame.
			return;
		}

		if (count == 1)
		{
			if (fingers == 0)
			{
				fingers = 1;
				dragging = false;
				startTime = Time.time;
				startPosition = p0;
				pickObject = Pick(p0);
				Raise(On_TouchStart, p0, 1, 0f);
			}
			Raise(On_TouchDown, p0, 1, 0f);
			if (!dragging && (p0 - startPosition).magnitude > DragThreshold)
			{
				dragging = true;
				Raise(On_DragStart, p0, 1, 0f);
			}
			else if (dragging)
			{
				Raise(On_Drag, p0, 1, 0f);
			}
			lastPosition = p0;
			return;
		}

		if (fingers == 1) EndOneFinger(lastPosition);
		fingers = 0;
	}

	void EndOneFinger(Vector2 position)
	{
		if (dragging) Raise(On_DragEnd, position, 1, 0f);
		dragging = false;
		Raise(On_TouchUp, position, 1, 0f);
	}

	static int ReadFingers(out Vector2 p0, out Vector2 p1)
	{
		p0 = Vector2.zero;
		p1 = Vector2.zero;
		int touches = Input.touchCount;
		if (touches > 0)
		{
			int down = 0;
			for (int i = 0; i < touches && down < 2; i++)
			{
				Touch t = Input.GetTouch(i);
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
				if (down == 0) p0 = t.position; else p1 = t.position;
				down++;
			}
			return down;
		}
		if (Input.GetMouseButton(0))
		{
			Vector3 m = Input.mousePosition;
			p0 = new Vector2(m.x, m.y);
			return 1;
		}
		return 0;
	}

	static GameObject Pick(Vector2 screen)
	{
		Camera cam = Camera.main;
		if (cam == null) return null;
		RaycastHit hit;
		if (Physics.Raycast(cam.ScreenPointToRay(new Vector3(screen.x, screen.y, 0f)), out hit)) return hit.collider.gameObject;
		return null;
	}

	void Raise(GestureHandler handler, Vector2 position, int touchCount, float deltaPinch)
	{
		if (handler == null) return;
		Gesture g = new Gesture();
		g.startPosition = startPosition;
		g.position = position;
		g.touchCount = touchCount;
		g.actionTime = Time.time - startTime;
		g.deltaPinch = deltaPinch;
		g.pickObject = touchCount == 1 ? pickObject : null;
		handler(g);
	}
}
