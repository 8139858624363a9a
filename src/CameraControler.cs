/*
 * Runs a battle camera that looks along a fixed view direction from a set distance. It pans by
 * touch drag within a radius, snaps between two orthographic sizes and turns in 90-degree steps
 * around a ground point. It also fades out the wall objects on the side the camera faces. Static
 * fields hold the main camera, the perspective editor, the current event and a saved camera pose.
 * Rotate, drag and focus start only while the event is None, and UpdateRotate sets it back to None
 * when a turn ends. Awake must run first, because the other methods use the camera and transform
 * it stores. Start collects the wall materials for each bearing, and every fade, shader or
 * visibility helper works only on those collected queues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraControler : MonoBehaviour
{
	public enum CameraBearing
	{
		South,
		East,
		North,
		West
	}

	public enum EventType
	{
		None,
		/// <summary>
		/// Normal is the same value as None, so code that tests for None also accepts Normal.
		/// </summary>
		Normal = None,
		Focus,
		Rotate,
		Shake,
		SkillCameraWork,
		CameraAnimation
	}

	public const float defaultFOV = 60f;

	/// <summary>
	/// Distance back from a target, along viewDirection, at which the camera is placed;
	/// SetInitCameraPos, Rotate and PlayFocus all use this 35.
	/// </summary>
	public const float cameraOffsetDistance = 35f;

	private static CameraPerspectiveEditor cameraPerspectiveEditor;

	private static Camera mainCamera;

	private Transform mainCamTrans;

	private CameraFocusPlayer cameraFocusPlayer;

	/// <summary>
	/// Comes from the perspective editor in InitCameraController, and Rotate turns it 90 degrees
	/// about the Y axis.
	/// </summary>
	public Vector3 viewDirection
	{
		get;
		set;
	}

	/// <summary>
	/// This property and the next two are a snapshot taken by ReadyTouchMoving and read by Moving
	/// for the rest of a drag.
	/// </summary>
	public Vector3 touchStartCameraPosition
	{
		get;
		set;
	}

	public Vector3 touchStartPosition
	{
		get;
		set;
	}

	public Matrix4x4 cameraWorldMat
	{
		get;
		set;
	}

	/// <summary>
	/// Ground point the initial camera position is measured from; OnDrawGizmos draws it in red.
	/// </summary>
	public Vector3 cameraReferencePoint;

	/// <summary>
	/// Walls hidden while the camera faces South; the East, North and West arrays below do the same
	/// for their bearings.
	/// </summary>
	public GameObject[] southHideWall;

	private Queue<GameObject> southHideParticles;

	/// <summary>
	/// Per-bearing materials filled by SetShaderHideObject; each stays null when its bearing has no
	/// renderer on the Map_Object layer, and every helper returns early on null.
	/// </summary>
	private Queue<Material> southHideWallMaterials;

	public GameObject[] eastHideWall;

	private Queue<GameObject> eastHideParticles;

	private Queue<Material> eastHideWallMaterials;

	public GameObject[] northHideWall;

	private Queue<GameObject> northHideParticles;

	private Queue<Material> northHideWallMaterials;

	public GameObject[] westHideWall;

	private Queue<GameObject> westHideParticles;

	private Queue<Material> westHideWallMaterials;

	/// <summary>
	/// Materials that a fade-out has touched since the last Rotate; fade-in skips them, so a
	/// material shared by two bearings is not raised while it is being lowered.
	/// </summary>
	private Queue<Material> hideObjectLists = new Queue<Material>();

	/// <summary>
	/// Anchor that Moving clamps drag positions around; SetInitCameraPos sets it, and Rotate resets
	/// it after every turn.
	/// </summary>
	private static Vector3 initCameraPos = Vector3.zero;

	/// <summary>
	/// This field and the pose fields below are saved by SkillSetting; RestoreCamera puts back the
	/// position, rotation and field of view.
	/// </summary>
	public static Vector3 prevPos = Vector3.zero;

	public static Vector3 prevLookAt = Vector3.zero;

	public static Quaternion prevRotation = Quaternion.identity;

	public static Matrix4x4 prevProjection = Matrix4x4.identity;

	public static Matrix4x4 prevProjectionFrom = Matrix4x4.identity;

	public static float prevFov = 60f;

	private static CameraControler.EventType eventType = CameraControler.EventType.None;

	/// <summary>
	/// Side the camera faces; its walls are faded out and then deactivated.
	/// </summary>
	private CameraBearing cameraBearing;

	/// <summary>
	/// Used as orthographic sizes, not distances: Zoom snaps between these two values, and Start
	/// opens at maxDistance.
	/// </summary>
	public float minDistance = 6.8f;

	public float maxDistance = 11.2f;

	public float moveSpeed = 5f;

	public float rotateSpeed = 150f;

	public float limitCameraMovingRadius = 10f;

	/// <summary>
	/// Degrees turned so far in the current Rotate event, from 0 up to 90.
	/// </summary>
	private float currentRotateDegree;

	private bool rotateDirection;

	/// <summary>
	/// Pivot of the turn; OnDrawGizmos draws it in cyan.
	/// </summary>
	private Vector3 rotateStandard;

	/// <summary>
	/// While true, later turns reuse the same pivot; Moving and PlayFocus clear it, so the next
	/// Rotate casts for a new pivot.
	/// </summary>
	private bool fixRotateStandard;

	public static CameraPerspectiveEditor CameraPerspective
	{
		get
		{
			return cameraPerspectiveEditor;
		}
	}

	public static CameraControler.EventType Event
	{
		get
		{
			return CameraControler.eventType;
		}
		set
		{
			CameraControler.eventType = value;
		}
	}

	public static Camera MainCamera
	{
		get
		{
			return CameraControler.mainCamera;
		}
	}

	public Transform MainCamTrans
	{
		get
		{
			return this.mainCamTrans;
		}
	}

	/// <summary>
	/// Resets the event, takes the view direction from the perspective editor and moves the camera
	/// to the initial position. This needs mainCamTrans, which Awake sets.
	/// </summary>
	public void InitCameraController(Vector3 originPos)
	{
		CameraControler.eventType = CameraControler.EventType.None;
		if (CameraControler.cameraPerspectiveEditor == null)
		{
			CameraControler.cameraPerspectiveEditor = base.gameObject.GetComponent<CameraPerspectiveEditor>();
		}
		this.viewDirection = CameraControler.cameraPerspectiveEditor.GetViewDirection();
		this.SetInitCameraPos(this.viewDirection);
		this.mainCamTrans.position = CameraControler.initCameraPos;
		if (BattleUI.Instance)
		{
			// A negative near plane is set only when a BattleUI instance exists, and before that
			// UI is linked to the camera.
			CameraControler.mainCamera.nearClipPlane = -0.1f;
			BattleUI.Instance.LinkMainCameraLayerMoveUI(CameraControler.mainCamera);
		}
	}

	public void SetInitCameraPos(Vector3 _viewDir)
	{
		// With cameraReferencePoint (0,0,0) and view direction (0,-0.5,0.866), this gives (0,
		// 17.5, -30.31).
		CameraControler.initCameraPos = this.cameraReferencePoint - _viewDir * 35f;
	}

	public void SetCameraBearing(CameraControler.CameraBearing _bearing)
	{
		this.cameraBearing = _bearing;
		// The coroutine is started by name so that Rotate can stop it by name. Because the current
		// bearing is passed as the previous one, this fades out the bearing's walls and swaps no
		// other shader back.
		base.StartCoroutine("SetFadeOutObject", this.cameraBearing);
	}

	/// <summary>
	/// Collects every material of the MeshRenderers on the Map_Object layer under each bearing's
	/// walls. Reading Renderer.materials gives this renderer its own material instances, so later
	/// shader and alpha changes reach only these renderers. A second call adds the materials again.
	/// </summary>
	public void SetShaderHideObject()
	{
		MeshRenderer[] renderers = null;
		for (int wall = 0; wall < this.southHideWall.Length; wall++)
		{
			if (!(this.southHideWall[wall] == null))
			{
				renderers = this.southHideWall[wall].GetComponentsInChildren<MeshRenderer>();
				int rendererCount = renderers.Length;
				if (rendererCount > 0)
				{
					if (this.southHideWallMaterials == null)
					{
						this.southHideWallMaterials = new Queue<Material>();
					}
					for (int ren = 0; ren < rendererCount; ren++)
					{
						if (renderers[ren].gameObject.layer == LayerMask.NameToLayer("Map_Object"))
						{
							for (int mat = 0; mat < renderers[ren].materials.Length; mat++)
							{
								this.southHideWallMaterials.Enqueue(renderers[ren].materials[mat]);
							}
						}
					}
				}
			}
		}
		for (int wall = 0; wall < this.eastHideWall.Length; wall++)
		{
			if (!(this.eastHideWall[wall] == null))
			{
				renderers = this.eastHideWall[wall].GetComponentsInChildren<MeshRenderer>();
				int rendererCount = renderers.Length;
				if (rendererCount > 0)
				{
					if (this.eastHideWallMaterials == null)
					{
						this.eastHideWallMaterials = new Queue<Material>();
					}
					for (int ren = 0; ren < rendererCount; ren++)
					{
						if (renderers[ren].gameObject.layer == LayerMask.NameToLayer("Map_Object"))
						{
							for (int mat = 0; mat < renderers[ren].materials.Length; mat++)
							{
								this.eastHideWallMaterials.Enqueue(renderers[ren].materials[mat]);
							}
						}
					}
				}
			}
		}
		for (int wall = 0; wall < this.northHideWall.Length; wall++)
		{
			if (!(this.northHideWall[wall] == null))
			{
				renderers = this.northHideWall[wall].GetComponentsInChildren<MeshRenderer>();
				int rendererCount = renderers.Length;
				if (rendererCount > 0)
				{
					if (this.northHideWallMaterials == null)
					{
						this.northHideWallMaterials = new Queue<Material>();
					}
					for (int ren = 0; ren < rendererCount; ren++)
					{
						if (renderers[ren].gameObject.layer == LayerMask.NameToLayer("Map_Object"))
						{
							for (int mat = 0; mat < renderers[ren].materials.Length; mat++)
							{
								this.northHideWallMaterials.Enqueue(renderers[ren].materials[mat]);
							}
						}
					}
				}
			}
		}
		for (int wall = 0; wall < this.westHideWall.Length; wall++)
		{
			if (!(this.westHideWall[wall] == null))
			{
				renderers = this.westHideWall[wall].GetComponentsInChildren<MeshRenderer>();
				int rendererCount = renderers.Length;
				if (rendererCount > 0)
				{
					if (this.westHideWallMaterials == null)
					{
						this.westHideWallMaterials = new Queue<Material>();
					}
					for (int ren = 0; ren < rendererCount; ren++)
					{
						if (renderers[ren].gameObject.layer == LayerMask.NameToLayer("Map_Object"))
						{
							for (int mat = 0; mat < renderers[ren].materials.Length; mat++)
							{
								this.westHideWallMaterials.Enqueue(renderers[ren].materials[mat]);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Raises _Transparency from 0 to 1 over about one second of fixed steps; with a fixedDeltaTime
	/// of 0.02 that takes 50 steps, and Mathf.Min holds the last value at 1.
	/// </summary>
	public IEnumerator SetFadeInObject(CameraControler.CameraBearing _bearing)
	{
	    float _objectFadeValue = 0f;
	    float _fadeInSpeed = 1f;
	    while (_objectFadeValue < 1f)
	    {
	        _objectFadeValue += Time.fixedDeltaTime / _fadeInSpeed;
	        this.SetHideObjectAlpha(_bearing, Mathf.Min(_objectFadeValue, 1f));
	        yield return new WaitForFixedUpdate();
	    }
	}

	/// <summary>
	/// Switches the current bearing's walls to their Alpha shaders and lowers them to 0, then
	/// deactivates them. After that it swaps the previous bearing's materials back to their plain
	/// shaders.
	/// </summary>
	public IEnumerator SetFadeOutObject(CameraControler.CameraBearing _prevBearing)
	{
	    this.ChangeShaderHideObject(this.cameraBearing, true);
	    float _objectFadeValue = 0f;
	    float _fadeInSpeed = 1f;
	    while (_objectFadeValue < 1f)
	    {
	        _objectFadeValue += Time.fixedDeltaTime / _fadeInSpeed;
	        this.SetHideObjectAlpha(this.cameraBearing, Mathf.Max(1f - _objectFadeValue, 0f), true);
	        yield return new WaitForFixedUpdate();
	    }
	    // The walls are deactivated only after the fade has finished, so they vanish smoothly
	    // instead of popping out.
	    this.SetHideObjects(this.cameraBearing, false);
	    if (this.cameraBearing != _prevBearing)
	    {
	        this.ChangeShaderHideObject(_prevBearing, false);
	    }
	}

	/// <summary>
	/// Swaps shaders by name: "Wall" becomes "WallAlpha", and the reverse drops the last five
	/// characters. That reverse assumes "Alpha" ends the name, though the check only looks for it
	/// anywhere in the name.
	/// </summary>
	public void ChangeShaderHideObject(CameraControler.CameraBearing _bearing, bool _alpha = false)
	{
		Queue<Material>.Enumerator enumerator;
		if (_bearing == CameraControler.CameraBearing.South)
		{
			if (this.southHideWallMaterials == null)
			{
				return;
			}
			enumerator = this.southHideWallMaterials.GetEnumerator();
		}
		else if (_bearing == CameraControler.CameraBearing.East)
		{
			if (this.eastHideWallMaterials == null)
			{
				return;
			}
			enumerator = this.eastHideWallMaterials.GetEnumerator();
		}
		else if (_bearing == CameraControler.CameraBearing.North)
		{
			if (this.northHideWallMaterials == null)
			{
				return;
			}
			enumerator = this.northHideWallMaterials.GetEnumerator();
		}
		else
		{
			if (this.westHideWallMaterials == null)
			{
				return;
			}
			enumerator = this.westHideWallMaterials.GetEnumerator();
		}
		Shader shader = null;
		while (enumerator.MoveNext())
		{
			Material current = enumerator.Current;
			if (!(current == null))
			{
				if (_alpha)
				{
					if (!current.shader.name.Contains("Alpha"))
					{
						string name = string.Format("{0}{1}", current.shader.name, "Alpha");
						shader = Shader.Find(name);
						current.shader = shader;
					}
				}
				else if (current.shader.name.Contains("Alpha"))
				{
					string name2 = current.shader.name;
					string name3 = name2.Substring(0, name2.Length - 5);
					shader = Shader.Find(name3);
					current.shader = shader;
				}
			}
		}
	}

	/// <summary>
	/// Sets every material of one bearing to a single named shader, which is looked up once before
	/// the loop.
	/// </summary>
	public void ChangeShaderHideObject(CameraControler.CameraBearing _bearing, string _shaderName)
	{
		Shader shader = Shader.Find(_shaderName);
		Queue<Material>.Enumerator enumerator;
		if (_bearing == CameraControler.CameraBearing.South)
		{
			if (this.southHideWallMaterials == null)
			{
				return;
			}
			enumerator = this.southHideWallMaterials.GetEnumerator();
		}
		else if (_bearing == CameraControler.CameraBearing.East)
		{
			if (this.eastHideWallMaterials == null)
			{
				return;
			}
			enumerator = this.eastHideWallMaterials.GetEnumerator();
		}
		else if (_bearing == CameraControler.CameraBearing.North)
		{
			if (this.northHideWallMaterials == null)
			{
				return;
			}
			enumerator = this.northHideWallMaterials.GetEnumerator();
		}
		else
		{
			if (this.westHideWallMaterials == null)
			{
				return;
			}
			enumerator = this.westHideWallMaterials.GetEnumerator();
		}
		while (enumerator.MoveNext())
		{
			Material current = enumerator.Current;
			if (!(current == null))
			{
				current.shader = shader;
			}
		}
	}

	/// <summary>
	/// Writes _Transparency to every material of one bearing. Fade-out records each material and
	/// skips those already at 0. Fade-in skips any recorded material, so the fade-out wins where
	/// both touch the same material.
	/// </summary>
	private void SetHideObjectAlpha(CameraControler.CameraBearing _bearing, float _alpha, bool _fadeOut = false)
	{
		Queue<Material>.Enumerator enumerator;
		if (_bearing == CameraControler.CameraBearing.South)
		{
			if (this.southHideWallMaterials == null)
			{
				return;
			}
			enumerator = this.southHideWallMaterials.GetEnumerator();
		}
		else if (_bearing == CameraControler.CameraBearing.East)
		{
			if (this.eastHideWallMaterials == null)
			{
				return;
			}
			enumerator = this.eastHideWallMaterials.GetEnumerator();
		}
		else if (_bearing == CameraControler.CameraBearing.North)
		{
			if (this.northHideWallMaterials == null)
			{
				return;
			}
			enumerator = this.northHideWallMaterials.GetEnumerator();
		}
		else
		{
			if (this.westHideWallMaterials == null)
			{
				return;
			}
			enumerator = this.westHideWallMaterials.GetEnumerator();
		}
		while (enumerator.MoveNext())
		{
			Material current = enumerator.Current;
			if (!(current == null))
			{
				if (_fadeOut)
				{
					if (!this.hideObjectLists.Contains(current))
					{
						this.hideObjectLists.Enqueue(current);
					}
					float @float = current.GetFloat("_Transparency");
					if (@float == 0f)
					{
						continue;
					}
				}
				else if (this.hideObjectLists.Contains(current))
				{
					continue;
				}
				current.SetFloat("_Transparency", _alpha);
			}
		}
	}

	/// <summary>
	/// Only turns the wall objects on or off; their shaders and alpha stay as they are.
	/// </summary>
	public void SetHideObjects(CameraControler.CameraBearing _bearing, bool _active)
	{
		if (_bearing == CameraControler.CameraBearing.South)
		{
			for (int i = 0; i < this.southHideWall.Length; i++)
			{
				if (!(this.southHideWall[i] == null))
				{
					this.southHideWall[i].SetActive(_active);
				}
			}
		}
		else if (_bearing == CameraControler.CameraBearing.East)
		{
			for (int j = 0; j < this.eastHideWall.Length; j++)
			{
				if (!(this.eastHideWall[j] == null))
				{
					this.eastHideWall[j].SetActive(_active);
				}
			}
		}
		else if (_bearing == CameraControler.CameraBearing.North)
		{
			for (int k = 0; k < this.northHideWall.Length; k++)
			{
				if (!(this.northHideWall[k] == null))
				{
					this.northHideWall[k].SetActive(_active);
				}
			}
		}
		else if (_bearing == CameraControler.CameraBearing.West)
		{
			for (int l = 0; l < this.westHideWall.Length; l++)
			{
				if (!(this.westHideWall[l] == null))
				{
					this.westHideWall[l].SetActive(_active);
				}
			}
		}
	}

	private void Awake()
	{
		// Both values are kept for the object's lifetime, and Start, InitCameraController and the
		// static helpers all read them.
		CameraControler.mainCamera = Camera.main;
		this.mainCamTrans = base.transform;
	}

	/// <summary>
	/// Outside SkillTest mode, this sets up an orthographic camera at maxDistance and makes sure a
	/// CameraFocusPlayer exists. In SkillTest mode it runs InitCameraController instead.
	/// </summary>
	private void Start()
	{
		if (StageManager.Mode != SceneMode.SkillTest)
		{
			Input.multiTouchEnabled = true;
			if (CameraControler.mainCamera == null)
			{
				// Returning here also skips SetShaderHideObject, so with no main camera the wall
				// fades have no materials to change.
				return;
			}
			CameraControler.mainCamera.orthographic = true;
			CameraControler.cameraPerspectiveEditor = base.gameObject.GetComponent<CameraPerspectiveEditor>();
			if (CameraControler.mainCamera.orthographic)
			{
				CameraControler.mainCamera.orthographicSize = this.maxDistance;
			}
			CameraControler.mainCamera.fieldOfView = 60f;
			this.cameraFocusPlayer = CameraControler.mainCamera.gameObject.GetComponent<CameraFocusPlayer>();
			if (this.cameraFocusPlayer == null)
			{
				this.cameraFocusPlayer = CameraControler.mainCamera.gameObject.AddComponent<CameraFocusPlayer>();
			}
		}
		else
		{
			CameraControler.cameraPerspectiveEditor = base.gameObject.GetComponent<CameraPerspectiveEditor>();
			this.InitCameraController(Vector3.zero);
		}
		this.SetShaderHideObject();
	}

	/// <summary>
	/// Only a Rotate event needs work every frame.
	/// </summary>
	private void Update()
	{
		if (CameraControler.eventType == CameraControler.EventType.Rotate)
		{
			this.UpdateRotate();
		}
	}

	/// <summary>
	/// Starts a 90-degree turn; it is ignored while any other event runs. It works out the pivot
	/// and the new bearing, then restarts both fades: the old bearing fades back in and the new one
	/// fades out.
	/// </summary>
	public void Rotate(bool _direction = false)
	{
		if (CameraControler.eventType != CameraControler.EventType.None)
		{
			return;
		}
		CameraControler.eventType = CameraControler.EventType.Rotate;
		this.currentRotateDegree = 0f;
		if (!this.fixRotateStandard)
		{
			this.fixRotateStandard = true;
			// Casts along the view for up to 100 units against Land and Land_Touch; when nothing
			// is hit, the pivot is the point 35 units ahead.
			int mask = 1 << LayerMask.NameToLayer("Land") | 1 << LayerMask.NameToLayer("Land_Touch");
			RaycastHit raycastHit;
			if (Physics.Raycast(base.transform.position, this.viewDirection, out raycastHit, 100f, mask))
			{
				this.rotateStandard = raycastHit.point;
			}
			else
			{
				this.rotateStandard = base.transform.position + this.viewDirection * 35f;
			}
		}
		this.rotateDirection = _direction;
		// The old bearing is kept for the fade coroutines below.
		CameraControler.CameraBearing cameraBearing = this.cameraBearing;
		this.hideObjectLists.Clear();
		// The old bearing's walls were left inactive at alpha 0, so they are turned back on with
		// Alpha shaders before SetFadeInObject raises them.
		this.SetHideObjects(this.cameraBearing, true);
		this.ChangeShaderHideObject(this.cameraBearing, true);
		if (this.rotateDirection)
		{
			this.viewDirection = Quaternion.Euler(0f, -90f, 0f) * this.viewDirection;
			// Steps forward with wrap: West (3) + 1 = 4, which is past West, so it becomes South.
			this.cameraBearing += 1;
			if (this.cameraBearing > CameraControler.CameraBearing.West)
			{
				this.cameraBearing = CameraControler.CameraBearing.South;
			}
		}
		else
		{
			this.viewDirection = Quaternion.Euler(0f, 90f, 0f) * this.viewDirection;
			// Steps back with wrap: South (0) - 1 = -1, which becomes West.
			this.cameraBearing -= 1;
			if (this.cameraBearing < CameraControler.CameraBearing.South)
			{
				this.cameraBearing = CameraControler.CameraBearing.West;
			}
		}
		// Walls of bearings outside this turn are settled at full alpha on their plain shader, so a
		// fade cut short below does not leave them half-transparent.
		for (CameraControler.CameraBearing bearing = CameraControler.CameraBearing.South; bearing <= CameraControler.CameraBearing.West; bearing++)
		{
			if (bearing != cameraBearing && bearing != this.cameraBearing)
			{
				this.SetHideObjectAlpha(bearing, 1f);
				this.ChangeShaderHideObject(bearing, false);
			}
		}
		// Stopping by name ends any fade still running from an earlier turn before the new fades
		// start.
		base.StopCoroutine("SetFadeOutObject");
		base.StartCoroutine("SetFadeOutObject", cameraBearing);
		base.StopCoroutine("SetFadeInObject");
		base.StartCoroutine("SetFadeInObject", cameraBearing);
		// The drag anchor is reset from the new view direction around cameraReferencePoint, not
		// around the pivot.
		this.SetInitCameraPos(this.viewDirection);
	}

	/// <summary>
	/// Turns the camera around the pivot by rotateSpeed times the frame time on each frame, and
	/// trims the last step so the turn totals exactly 90 degrees. The event goes back to None on
	/// the frame after 90 degrees is reached.
	/// </summary>
	private void UpdateRotate()
	{
		if (CameraControler.eventType != CameraControler.EventType.Rotate)
		{
			return;
		}
		if (this.currentRotateDegree < 90f)
		{
			float step = this.rotateSpeed * Time.deltaTime;
			this.currentRotateDegree += step;
			if (this.currentRotateDegree > 90f)
			{
				// With a speed of 150 and a frame time of 0.1, a turn already at 84 degrees gets a
				// step of 15, which reaches 99; the overshoot of 9 leaves a step of 6.
				float overshoot = this.currentRotateDegree - 90f;
				step -= overshoot;
			}
			if (this.rotateDirection)
			{
				// A negative angle here goes with the -90 yaw given to viewDirection in Rotate.
				base.transform.RotateAround(this.rotateStandard, Vector3.up, -step);
			}
			else
			{
				base.transform.RotateAround(this.rotateStandard, Vector3.up, step);
			}
		}
		else
		{
			this.currentRotateDegree = 90f;
			CameraControler.eventType = CameraControler.EventType.None;
		}
	}

	/// <summary>
	/// Stores the camera-to-world matrix at touch start, so that Moving maps every later finger
	/// position with that same matrix while the camera moves.
	/// </summary>
	public void ReadyTouchMoving(Gesture _gesture)
	{
		if (!CameraControler.mainCamera.enabled)
		{
			return;
		}
		this.cameraWorldMat = CameraControler.mainCamera.cameraToWorldMatrix;
		this.touchStartCameraPosition = base.transform.position;
		this.touchStartPosition = CameraControler.CameraPerspective.ScreenToWorldPoint(_gesture.position);
	}

	/// <summary>
	/// Places the camera at start position + start touch point - current touch point, so the ground
	/// stays under the finger. The result is clamped to a sphere around initCameraPos.
	/// </summary>
	public void Moving(Gesture _gesture)
	{
		if (CameraControler.eventType != CameraControler.EventType.None)
		{
			return;
		}
		Vector3 b = CameraControler.CameraPerspective.ScreenToWorldPoint(this.cameraWorldMat, _gesture.position);
		if (float.IsNaN(b.x) || float.IsNaN(b.y) || float.IsNaN(b.z))
		{
			return;
		}
		this.fixRotateStandard = false;
		// Starting at camera (0,10,0) with a touch at (5,0,5), dragging to (6,0,5) gives
		// (-1,10,0).
		Vector3 vector = this.touchStartCameraPosition + this.touchStartPosition - b;
		float sqrMagnitude = (vector - CameraControler.initCameraPos).sqrMagnitude;
		if (sqrMagnitude > this.limitCameraMovingRadius * this.limitCameraMovingRadius)
		{
			// With a radius of 10, an offset of (12,0,16), length 20, is cut back to (6,0,8).
			vector = CameraControler.initCameraPos + (vector - CameraControler.initCameraPos).normalized * this.limitCameraMovingRadius;
		}
		this.mainCamTrans.position = vector;
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(this.cameraReferencePoint, 0.2f);
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere(this.rotateStandard, 0.3f);
	}

	/// <summary>
	/// Snaps straight to a limit with no easing: a positive value gives minDistance, a negative one
	/// gives maxDistance. For example, 11.2 changes to 6.8, and a second positive call at 6.8 does
	/// nothing.
	/// </summary>
	public void Zoom(float zoomValue)
	{
		float targetSize = 0f;
		float currentSize = 1f;
		// On a perspective camera, currentSize stays 1 and nothing is written below.
		if (CameraControler.mainCamera.orthographic)
		{
			currentSize = CameraControler.mainCamera.orthographicSize;
		}
		if (zoomValue > 0f && currentSize > this.minDistance)
		{
			targetSize = this.minDistance;
		}
		else if (zoomValue < 0f && currentSize < this.maxDistance)
		{
			targetSize = this.maxDistance;
		}
		if (targetSize == 0f)
		{
			return;
		}
		if (CameraControler.mainCamera.orthographic)
		{
			CameraControler.mainCamera.orthographicSize = targetSize;
		}
	}

	public void DefaultShake()
	{
		if (CameraControler.eventType == CameraControler.EventType.SkillCameraWork || CameraControler.eventType == CameraControler.EventType.CameraAnimation)
		{
			return;
		}
	}

	/// <summary>
	/// On start, this saves the camera pose and sets the SkillCameraWork event. With a size of
	/// 11.2, it shrinks the size to 3.36 and has the editor build its projection. It stores that
	/// projection in prevProjectionFrom, then puts the size back and resets the projection.
	/// </summary>
	public static void SkillSetting(bool _start)
	{
		if (_start)
		{
			CameraControler.Event = CameraControler.EventType.SkillCameraWork;
			CameraControler.prevPos = CameraControler.mainCamera.transform.position;
			CameraControler.prevLookAt = CameraControler.mainCamera.transform.forward;
			CameraControler.prevRotation = CameraControler.mainCamera.transform.rotation;
			CameraControler.prevProjection = CameraControler.mainCamera.projectionMatrix;
			CameraControler.prevFov = CameraControler.mainCamera.fieldOfView;
			float orthographicSize = CameraControler.mainCamera.orthographicSize;
			CameraControler.mainCamera.orthographicSize = orthographicSize * 0.3f;
			// If Start never ran on this object, the editor is taken from the main camera's
			// object.
			if (CameraControler.cameraPerspectiveEditor == null)
			{
				CameraControler.cameraPerspectiveEditor = CameraControler.mainCamera.gameObject.GetComponent<CameraPerspectiveEditor>();
			}
			CameraControler.cameraPerspectiveEditor.UpdateCamera();
			CameraControler.prevProjectionFrom = CameraControler.mainCamera.projectionMatrix;
			CameraControler.mainCamera.orthographicSize = orthographicSize;
			CameraControler.mainCamera.ResetProjectionMatrix();
		}
		else
		{
			CameraControler.RestoreCamera();
		}
	}

	/// <summary>
	/// Clears the event only for skill or animation work, so a running Rotate or Focus keeps its
	/// state. It still puts back the saved pose, switches the camera to orthographic and turns the
	/// perspective editor back on.
	/// </summary>
	public static void RestoreCamera()
	{
		if (CameraControler.eventType == CameraControler.EventType.SkillCameraWork || CameraControler.eventType == CameraControler.EventType.CameraAnimation)
		{
			CameraControler.eventType = CameraControler.EventType.None;
		}
		CameraControler.mainCamera.transform.position = CameraControler.prevPos;
		CameraControler.mainCamera.transform.rotation = CameraControler.prevRotation;
		CameraControler.mainCamera.orthographic = true;
		CameraControler.mainCamera.fieldOfView = CameraControler.prevFov;
		CameraControler.EnableCameraPerspectiveEditor(true);
		CameraControler.mainCamera.ResetProjectionMatrix();
		if (StageManager.Mode != SceneMode.SkillTest)
		{
			BattleUI.ShowUI(true);
		}
	}

	/// <summary>
	/// Does nothing if no perspective editor has been found yet.
	/// </summary>
	public static void EnableCameraPerspectiveEditor(bool _enable)
	{
		if (CameraControler.cameraPerspectiveEditor == null)
		{
			return;
		}
		CameraControler.cameraPerspectiveEditor.enabled = _enable;
	}

	/// <summary>
	/// Moves the camera so that _pos sits on its view line, 35 units away. With _halfMoving it goes
	/// 70% of the way: 10 units becomes 7, and 3 units gives 2.1, which is under 2.5, so nothing
	/// happens. A focus already running is stopped and replaced, and any other event blocks the
	/// call.
	/// </summary>
	public void PlayFocus(Vector3 _pos, bool _halfMoving)
	{
		Vector3 vector = _pos - this.viewDirection * 35f;
		if (vector == base.transform.position)
		{
			return;
		}
		if (_halfMoving)
		{
			Vector3 normalized = (vector - base.transform.position).normalized;
			float halfDistance = (base.transform.position - vector).magnitude * 0.7f;
			if (halfDistance < 2.5f)
			{
				return;
			}
			vector = base.transform.position + normalized * halfDistance;
		}
		if (this.cameraFocusPlayer == null)
		{
			this.cameraFocusPlayer = CameraControler.mainCamera.gameObject.GetComponent<CameraFocusPlayer>();
		}
		if (CameraControler.eventType != CameraControler.EventType.None)
		{
			if (CameraControler.eventType != CameraControler.EventType.Focus)
			{
				return;
			}
			this.cameraFocusPlayer.Stop();
		}
		this.fixRotateStandard = false;
		this.cameraFocusPlayer.from = base.transform.position;
		this.cameraFocusPlayer.to = vector;
		this.cameraFocusPlayer.Play();
	}

	/// <summary>
	/// Sets the event back to None, so Rotate, drag and new focus calls work again.
	/// </summary>
	public static void FinishFocusMoving()
	{
		CameraControler.Event = CameraControler.EventType.None;
	}
}
