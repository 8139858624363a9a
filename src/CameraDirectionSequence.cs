/*
 * Flies the main camera through a scripted path and back to its starting pose, driven by a 0 to 1
 * progress value. Awake records the camera's start pose, and Initialize then copies the node
 * transforms, pins the spline's last control point and rotation to that pose, and switches on
 * automatic progress. Each Update advances sequenceValue over durationTime and places the camera
 * either on the BezierSpline on this object, when one exists, or between node transforms. The
 * spline path also hides objects on the Ignore Raycast layer that four offset rays find in front
 * of the camera. CheckFinish, run as a coroutine, waits for progress to pass 1, restores renderers
 * and the camera bearing, then destroys the spline's object and this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraDirectionSequence : MonoBehaviour
{
	public enum RotateInterpolationType
	{
		Section = 0,
		Point01,
	}

	/// <summary>
	/// The outer left and right rays start 4 units to the camera's sides, the inner pair half that,
	/// and all four start 3.5 units below the camera.
	/// </summary>
	private const float rayOffsetX = 4.0f;
	private const float rayOffsetY = 3.5f;
	const int rayCount = 4;

	/// <summary>
	/// Real seconds for one full sweep: at 3.8, sequenceValue rises by about 0.263 per second.
	/// </summary>
	[Range(3, 10)]
	public float durationTime = 3.8f;

	/// <summary>
	/// Working copy of nodePositions, rebuilt on every Initialize call.
	/// </summary>
	List<Transform> nodePositionLists = new List<Transform>();
    bool[] hitIdxs = new bool[rayCount]; //0:left,1:right,2:inner-left,3:inner-right
	/// <summary>
	/// Objects whose renderers are currently hidden; they are shown again before each new raycast
	/// pass and in CheckFinish.
	/// </summary>
	List<GameObject> _mapObjectList = new List<GameObject>(3);

	private BezierSpline spline;
	private Transform mainCameraTrans = null;

	public RotateInterpolationType rotateInterpolationType = RotateInterpolationType.Section;

	/// <summary>
	/// Progress of the sweep; once it goes above 1.0, CheckFinish stops waiting.
	/// </summary>
	[Range(0f, 1f)]
	public float sequenceValue = 0.0f;
	public bool autoMoving = false;
	public Transform viewPosition;
	[HideInInspector]
	public Transform[] nodePositions;
	public Vector3 mainCamRotate;

	/// <summary>
	/// Start pose captured in Awake and used as the end of both the spline and the node path.
	/// </summary>
	Vector3 originPos;
	Quaternion origingAngle;
	/// <summary>
	/// Rotation at the end of the last node-to-node section, used as the start of the return leg.
	/// </summary>
	Quaternion lastAngle;
	/// <summary>
	/// Width of one section in progress units, for example 0.25 with four nodes.
	/// </summary>
	float nodeSectionDeltaValue = 0.0f;

	// Use this for initialization
	void Awake()
	{
		mainCameraTrans = Camera.main.transform;

		originPos = Camera.main.transform.position;
		origingAngle = Camera.main.transform.rotation;
		spline = gameObject.GetComponent<BezierSpline>();
	}

	/// <summary>
	/// Set by Initialize, so Update leaves the camera alone until then.
	/// </summary>
	bool onUpdate = false;

	// Update is called once per frame
	void Update()
	{
		if (!onUpdate) {
			return;
		}

		if (mainCameraTrans == null) {
			return;
		}

		if (autoMoving && Time.timeScale > 0f) {
			// Dividing by timeScale keeps the sweep length in real seconds; the sweep holds while
			// timeScale is 0.
			sequenceValue += Time.deltaTime / Time.timeScale / durationTime;
			// The 1.01 cap lets progress rise above 1.0 to end CheckFinish's wait, while both
			// placement methods clamp their input to 1.
			sequenceValue = Mathf.Min(sequenceValue, 1.01f);
		}

		// A spline on this object takes priority over the node path.
		if (spline) {
			UpdateSplinePosition(sequenceValue);
			return;
		}

		UpdateDirectionSequence(sequenceValue);
	}

	public void Initialize()
	{
		if (mainCameraTrans == null) {
			return;
		}

		onUpdate = true;
		sequenceValue = 0;

		CameraControler camControler = mainCameraTrans.GetComponent<CameraControler>();
		if (camControler != null && BattleController.Instance == null) {
			camControler.InitCameraController(Vector3.zero);
		}

		nodePositionLists.Clear();
		for(int i = 0; i < nodePositions.Length; i++) {
			nodePositionLists.Add(nodePositions[i]);
		}
		nodeSectionDeltaValue = 1.0f / nodePositionLists.Count;
		if (spline) {
			// Ends the spline at the camera's starting pose so the fly-through returns there.
			spline.SetControlPoint(spline.ControlPointCount-1, originPos);
			spline.SetControlPointRotation(spline.ControlPointRotationCount-1, origingAngle);
		}

		autoMoving = true;
		// Places the camera at progress 0 at once, so it does not sit at its old pose until the
		// next Update.
		if (spline) {
			UpdateSplinePosition(sequenceValue);
			return;
		}
		
		UpdateDirectionSequence(sequenceValue);
	}

	public IEnumerator CheckFinish()
	{
		// Relies on Update pushing sequenceValue past 1.0; without autoMoving or external updates,
		// this loop never ends.
		while(sequenceValue <= 1.0f)
		{
			yield return new WaitForEndOfFrame();
		}

		CameraControler cameraController = mainCameraTrans.GetComponent<CameraControler>();
		if(cameraController != null)
		{
			cameraController.SetCameraBearing(CameraControler.CameraBearing.South);
		}

		for(int lc = 0; lc < _mapObjectList.Count; ++lc) {
			MeshRenderer[] _renderer = _mapObjectList[lc].GetComponentsInChildren<MeshRenderer>();
			for(int j = 0; j < _renderer.Length; ++j) {
				_renderer[j].enabled = true;
			}
		}
		_mapObjectList.Clear();

		// The spline comes from GetComponent on this object, so this destroys the object that
		// holds this component.
		if (spline) {
			Object.DestroyImmediate(spline.gameObject);
		}
		Object.DestroyImmediate(this);
	}

	void ClearHitIdxsArray()
	{
		for (int hitArray = 0; hitArray < hitIdxs.Length; ++hitArray) {
            hitIdxs[hitArray] = false;
        }
	}

	void UpdateRaycastHideWall()
	{
		// Shows last pass's hidden objects again, so anything no longer blocking the view
		// reappears.
		for(int i = 0; i < _mapObjectList.Count; ++i) {
			MeshRenderer[] _renderer = _mapObjectList[i].GetComponentsInChildren<MeshRenderer>();
			for(int j = 0; j < _renderer.Length; ++j) {
				_renderer[j].enabled = true;
			}
		}
		_mapObjectList.Clear();

		ClearHitIdxsArray();

		RaycastHit hitInfo;
		// One ray from one unit above the camera to the Land layer, up to 100 units, sets how far
		// the side rays reach; with no hit they reach 10 units.
		LayerMask mask = 1 << LayerMask.NameToLayer("Land");
		Vector3 viewDirection = mainCameraTrans.GetComponent<CameraPerspectiveEditor>().GetViewDirection();
		float length = 10.0f;
		if(Physics.Raycast(mainCameraTrans.position + mainCameraTrans.up, viewDirection, out hitInfo, 100, mask)) {
            length = hitInfo.distance;
		}

		mask = 1 << LayerMask.NameToLayer("Ignore Raycast");

		// Each index picks its start offset (0 outer left, 1 outer right, 2 inner left, 3 inner
		// right), and every ray is cast parallel to the view direction.
		for(int i = 0; i < rayCount; ++i) {
			Vector3 start = mainCameraTrans.position;
			Vector3 ray = viewDirection;
			float d = length;
			if(i == 0) {
				Vector3 left = mainCameraTrans.right * -rayOffsetX;
				Vector3 up = mainCameraTrans.up * -rayOffsetY;
				ray += start + left + up;
				start = start + left + up;
			}
			else if(i == 1) {
				Vector3 right = mainCameraTrans.right * rayOffsetX;
				Vector3 up = mainCameraTrans.up * -rayOffsetY;
				ray += start + right + up;
				start = start + right + up;
			} else if (i == 2) {
				Vector3 innerLeft = mainCameraTrans.right * -rayOffsetX * 0.5f;
				Vector3 up = mainCameraTrans.up * -rayOffsetY;
				ray += start + innerLeft + up;
				start = start + innerLeft + up;
			} else if (i == 3) {
				Vector3 innerRight = mainCameraTrans.right * rayOffsetX * 0.5f;
				Vector3 up = mainCameraTrans.up * -rayOffsetY;
				ray += start + innerRight + up;
				start = start + innerRight + up;
			}

			// hitIdxs feeds the gizmo colours; an object struck by several rays is stored only
			// once.
			if(Physics.Raycast(start, viewDirection, out hitInfo, d, mask)) {
				hitIdxs[i] = true;
				if(!_mapObjectList.Contains(hitInfo.collider.gameObject))
					_mapObjectList.Add(hitInfo.collider.gameObject);
			}
		}

		for(int i = 0; i < _mapObjectList.Count; ++i) {
			MeshRenderer[] _renderer = _mapObjectList[i].GetComponentsInChildren<MeshRenderer>();
			for(int j = 0; j < _renderer.Length; ++j) {
				_renderer[j].enabled = false;
			}
		}
    }

    void UpdateSplinePosition(float _deltaT)
    {
		// Clamping turns the 1.01 cap into the spline's end point.
		float delta = Mathf.Clamp01(_deltaT);
		mainCameraTrans.position = spline.GetPoint(delta);
		// While progress is below 0.8 and viewPosition is set, the camera looks at it; from 0.8
		// on, rotation comes from the spline.
		if (viewPosition && delta < 0.8f) {
			mainCameraTrans.LookAt(viewPosition.position);
		}
		else if (rotateInterpolationType == RotateInterpolationType.Section) {
			mainCameraTrans.rotation = spline.GetRotation(delta);
		}
		else if (rotateInterpolationType == RotateInterpolationType.Point01) {
			mainCameraTrans.rotation = spline.GetRotation01(delta);
			// mainCamRotate is refreshed only in Point01 mode.
			mainCamRotate = mainCameraTrans.rotation.eulerAngles;
		}
		UpdateRaycastHideWall();
	}

	void UpdateDirectionSequence(float _deltaT)
    {
        float delta = Mathf.Clamp01(_deltaT);
        // With 4 nodes and delta 0.6: sectionIdx = 2 and sectionDelta = (0.6 - 0.5) / 0.25 = 0.4.
        // At delta 1.0, sectionIdx equals the node count and the camera stays where the previous
        // frame left it.
        int sectionIdx = (int)(delta / nodeSectionDeltaValue);
        float sectionDelta = (delta - (sectionIdx * nodeSectionDeltaValue)) / nodeSectionDeltaValue;

		if (sectionIdx < nodePositionLists.Count) {
			if(sectionIdx != nodePositionLists.Count - 1) {
				// Slerp treats the positions as vectors from the world origin; the next lines then
				// replace the height with a linear blend.
				mainCameraTrans.position = Vector3.Slerp(nodePositionLists[sectionIdx].position, nodePositionLists[sectionIdx+1].position, sectionDelta);
				Vector3 newPos = mainCameraTrans.position;
				newPos.y = Mathf.Lerp(nodePositionLists[sectionIdx].position.y, nodePositionLists[sectionIdx+1].position.y, sectionDelta);
				mainCameraTrans.position = newPos;
				mainCameraTrans.rotation = Quaternion.Lerp(nodePositions[sectionIdx].rotation, nodePositions[sectionIdx+1].rotation, sectionDelta);
				lastAngle = mainCameraTrans.rotation;
			}
			else {
				// The final section runs from the last node back to the start pose, turning from
				// lastAngle to the start rotation.
				mainCameraTrans.position = Vector3.Slerp(nodePositionLists[sectionIdx].position, originPos, sectionDelta);
				mainCameraTrans.rotation = Quaternion.Lerp(lastAngle, origingAngle, sectionDelta);
			}
		}
	}

	/// <summary>
	/// Draws the centre ray and the four offset rays: red if that ray hit in the last pass, yellow
	/// otherwise.
	/// </summary>
	void OnDrawGizmos()
	{
		if (mainCameraTrans == null)
			return;

		float length = 10.0f;
		Vector3 viewDirection = mainCameraTrans.GetComponent<CameraPerspectiveEditor>().GetViewDirection();
		RaycastHit hitInfo;
		LayerMask mask = 1 << LayerMask.NameToLayer("Land");
		if (Physics.Raycast(mainCameraTrans.position + mainCameraTrans.up, viewDirection, out hitInfo, 100, mask)) {
			length = hitInfo.distance;
		}
		Gizmos.DrawLine(mainCameraTrans.position + mainCameraTrans.up, mainCameraTrans.position + mainCameraTrans.up + viewDirection * (length));
		for (int i = 0; i < rayCount; ++i) {
			Vector3 start = mainCameraTrans.position;
			Vector3 ray = viewDirection;
            float d = length;
			if (i == 0) {
				// Scaling by d before adding the offsets makes the line end at start plus
				// viewDirection times length.
				ray *= d;
				Vector3 left = mainCameraTrans.right * -rayOffsetX;
				Vector3 up = mainCameraTrans.up * -rayOffsetY;
				ray = ray + start + left + up;
				start = start + left + up;
			} else if (i == 1) {
				ray *= d;
				Vector3 right = mainCameraTrans.right * rayOffsetX;
				Vector3 up = mainCameraTrans.up * -rayOffsetY;
				ray = ray + start + right + up;
				start = start + right + up;
			} else if (i == 2) {
				ray *= d;
				Vector3 innerLeft = mainCameraTrans.right * -rayOffsetX * 0.5f;
				Vector3 up = mainCameraTrans.up * -rayOffsetY;
				ray = ray + start + innerLeft + up;
				start = start + innerLeft + up;
			} else if (i == 3) {
				ray *= d;
				Vector3 innerRight = mainCameraTrans.right * rayOffsetX * 0.5f;
				Vector3 up = mainCameraTrans.up * -rayOffsetY;
				ray = ray + start + innerRight + up;
				start = start + innerRight + up;
			}

			if(hitIdxs[i] == false)
				Gizmos.color = Color.yellow;
			else
				Gizmos.color = Color.red;
			Gizmos.DrawLine(start, ray);
		}
    }
}
