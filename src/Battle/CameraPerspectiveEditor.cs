using UnityEngine;

/// <summary>
/// Gives the camera it sits on a lens shift: the picture is moved on the screen without turning the
/// camera, so the battle map can sit lower on the screen than straight ahead of the camera. While
/// enabled it keeps the shifted projection on the camera; the screen and world conversions here
/// follow that projection, and GetViewDirection is the direction seen at the middle of the screen.
/// </summary>
public class CameraPerspectiveEditor : MonoBehaviour
{
	/// <summary>
	/// Shift of the picture in halves of the screen: y = -0.5 moves the view centre down by a
	/// quarter of the screen height.
	/// </summary>
	public Vector2 lensShift = Vector2.zero;

	private Camera cam;

	private Camera Cam
	{
		get
		{
			if (cam == null)
			{
				cam = GetComponent<Camera>();
			}
			return cam;
		}
	}

	void OnEnable()
	{
		UpdateCamera();
	}

	void LateUpdate()
	{
		UpdateCamera();
	}

	void OnDisable()
	{
		if (Cam != null)
		{
			Cam.ResetProjectionMatrix();
		}
	}

	/// <summary>
	/// Puts the camera's own projection, shifted by lensShift, back on the camera.
	/// </summary>
	public void UpdateCamera()
	{
		if (Cam == null)
		{
			return;
		}

		Cam.projectionMatrix = GetProjectionMatrix();
	}

	/// <summary>
	/// The direction the camera sees at the middle of the screen.
	/// </summary>
	public Vector3 GetViewDirection()
	{
		if (Cam == null)
		{
			return transform.forward;
		}

		return ViewportRay(Cam.cameraToWorldMatrix, 0.5f, 0.5f).direction;
	}

	public Ray ScreenPointToRay(Vector3 _screenPos)
	{
		Rect r = Cam.pixelRect;
		return ViewportRay(Cam.cameraToWorldMatrix, (_screenPos.x - r.x) / r.width, (_screenPos.y - r.y) / r.height);
	}

	/// <summary>
	/// Screen position of a world point; z is its distance in front of the camera.
	/// </summary>
	public Vector3 WorldToScreenPoint(Vector3 _worldPos)
	{
		Vector3 cs = Cam.worldToCameraMatrix.MultiplyPoint3x4(_worldPos);
		Vector4 clip = GetProjectionMatrix() * new Vector4(cs.x, cs.y, cs.z, 1f);
		float w = (clip.w == 0f) ? 1f : clip.w;
		Rect r = Cam.pixelRect;
		return new Vector3(r.x + (clip.x / w + 1f) * 0.5f * r.width, r.y + (clip.y / w + 1f) * 0.5f * r.height, -cs.z);
	}

	/// <summary>
	/// The point of the ground (the plane y = 0) seen at a screen position.
	/// </summary>
	public Vector3 ScreenToWorldPoint(Vector3 _screenPos)
	{
		return ScreenToWorldPoint(Cam.cameraToWorldMatrix, _screenPos);
	}

	/// <summary>
	/// The same with the camera placed by a cameraToWorld matrix kept from before, so a drag keeps
	/// measuring against where the camera stood when it began.
	/// </summary>
	public Vector3 ScreenToWorldPoint(Matrix4x4 _cameraToWorld, Vector3 _screenPos)
	{
		Rect r = Cam.pixelRect;
		Ray ray = ViewportRay(_cameraToWorld, (_screenPos.x - r.x) / r.width, (_screenPos.y - r.y) / r.height);

		Plane ground = new Plane(Vector3.up, Vector3.zero);
		float enter;
		if (ground.Raycast(ray, out enter))
		{
			return ray.GetPoint(enter);
		}
		return new Vector3(float.NaN, float.NaN, float.NaN);
	}

	/// <summary>
	/// Copies this editor's settings onto another one.
	/// </summary>
	public T CopyComponent<T>(T _copy) where T : Component
	{
		return ClientUtilityDefine.CopyComponent<T>(this as T, _copy);
	}

	/// <summary>
	/// The camera's perspective with its frustum moved by lensShift.
	/// </summary>
	private Matrix4x4 GetProjectionMatrix()
	{
		Matrix4x4 m;
		if (Cam.orthographic)
		{
			float a = Cam.aspect;
			m = Matrix4x4.Ortho(-Cam.orthographicSize * a, Cam.orthographicSize * a, -Cam.orthographicSize, Cam.orthographicSize, Cam.nearClipPlane, Cam.farClipPlane);
			m.m03 -= lensShift.x * 2f;
			m.m13 -= lensShift.y * 2f;
		}
		else
		{
			m = Matrix4x4.Perspective(Cam.fieldOfView, Cam.aspect, Cam.nearClipPlane, Cam.farClipPlane);
			m.m02 = lensShift.x * 2f;
			m.m12 = lensShift.y * 2f;
		}
		return m;
	}

	/// <summary>
	/// Ray through a viewport point (0..1 on both axes) from a camera placed by _cameraToWorld.
	/// </summary>
	private Ray ViewportRay(Matrix4x4 _cameraToWorld, float _x, float _y)
	{
		Matrix4x4 inverse = GetProjectionMatrix().inverse;
		float nx = _x * 2f - 1f;
		float ny = _y * 2f - 1f;

		Vector3 nearPoint = _cameraToWorld.MultiplyPoint(inverse.MultiplyPoint(new Vector3(nx, ny, -1f)));
		Vector3 farPoint = _cameraToWorld.MultiplyPoint(inverse.MultiplyPoint(new Vector3(nx, ny, 1f)));
		return new Ray(nearPoint, (farPoint - nearPoint).normalized);
	}
}
