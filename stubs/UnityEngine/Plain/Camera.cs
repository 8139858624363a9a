// Stand-in for the Unity engine: Camera (plain state; nothing is drawn). The projection and the
// world/screen/viewport conversions are computed from the transform and the camera's settings.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
	[Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

	public sealed class Camera : Behaviour
	{
		float m_Fov = 60f, m_Near = 0.3f, m_Far = 1000f, m_OrthoSize = 5f;
		bool m_CustomProjection;
		Matrix4x4 m_Projection;
		float? m_Aspect;

		public float fieldOfView { get { return m_Fov; } set { m_Fov = value; } }
		public float nearClipPlane { get { return m_Near; } set { m_Near = value; } }
		public float farClipPlane { get { return m_Far; } set { m_Far = value; } }
		public bool orthographic { get; set; }
		public float orthographicSize { get { return m_OrthoSize; } set { m_OrthoSize = value; } }
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
		public DepthTextureMode depthTextureMode { get; set; }
		public bool hdr { get; set; }
		public bool allowHDR { get { return hdr; } set { hdr = value; } }
		public bool useOcclusionCulling { get; set; } = true;

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				Rect r = rect;
				return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
			}
			set
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}
		public float aspect
		{
			get { if (m_Aspect.HasValue) return m_Aspect.Value; Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
			set { m_Aspect = value; }
		}
		public void ResetAspect() { m_Aspect = null; }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_CustomProjection) return m_Projection;
				if (orthographic)
				{
					float a = aspect;
					return Matrix4x4.Ortho(-m_OrthoSize * a, m_OrthoSize * a, -m_OrthoSize, m_OrthoSize, m_Near, m_Far);
				}
				return Matrix4x4.Perspective(m_Fov, aspect, m_Near, m_Far);
			}
			set { m_Projection = value; m_CustomProjection = true; }
		}
		public void ResetProjectionMatrix() { m_CustomProjection = false; }

		// Camera space looks down -Z, as Unity's (and OpenGL's).
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
				m.m20 = -m.m20; m.m21 = -m.m21; m.m22 = -m.m22; m.m23 = -m.m23;
				return m;
			}
		}
		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 cs = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector4 clip = projectionMatrix * new Vector4(cs.x, cs.y, cs.z, 1f);
			float w = clip.w == 0f ? 1f : clip.w;
			return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -cs.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Matrix4x4 p = projectionMatrix;
			float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f, z = position.z;
			Vector3 cs;
			if (p.m32 != 0f)
				cs = new Vector3((nx * z + p.m02 * z) / p.m00, (ny * z + p.m12 * z) / p.m11, -z);
			else
				cs = new Vector3((nx - p.m03) / p.m00, (ny - p.m13) / p.m11, -z);
			return cameraToWorldMatrix.MultiplyPoint3x4(cs);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 a = ViewportToWorldPoint(new Vector3(position.x, position.y, m_Near));
			Vector3 b = ViewportToWorldPoint(new Vector3(position.x, position.y, m_Far));
			return new Ray(a, b - a);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		internal Shader m_ReplacementShader;
		internal string m_ReplacementTag;
		public void SetReplacementShader(Shader shader, string replacementTag) { m_ReplacementShader = shader; m_ReplacementTag = replacementTag; }
		public void ResetReplacementShader() { m_ReplacementShader = null; m_ReplacementTag = null; }

		// Nothing is drawn.
		public void Render() { }
		/// <summary>
		/// Both buffers are ignored here, so the camera's target does not change; in Unity this
		/// call makes the camera render into the given color and depth buffers.
		/// </summary>
		public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { }

		public void CopyFrom(Camera other)
		{
			if (other == null) return;
			m_Fov = other.m_Fov; m_Near = other.m_Near; m_Far = other.m_Far; m_OrthoSize = other.m_OrthoSize;
			m_CustomProjection = other.m_CustomProjection; m_Projection = other.m_Projection; m_Aspect = other.m_Aspect;
			orthographic = other.orthographic; depth = other.depth; cullingMask = other.cullingMask; clearFlags = other.clearFlags;
			backgroundColor = other.backgroundColor; targetTexture = other.targetTexture; rect = other.rect;
			renderingPath = other.renderingPath; depthTextureMode = other.depthTextureMode; hdr = other.hdr;
			useOcclusionCulling = other.useOcclusionCulling;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

		static IEnumerable<Camera> Enabled()
		{
			return FindObjectsOfType<Camera>().Where(c => c.enabled && c.gameObject.activeInHierarchy);
		}

		// The first enabled camera tagged "MainCamera".
		public static Camera main { get { return Enabled().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
		/// <summary>
		/// This always gives null here; in Unity it is the camera that is rendering at that moment,
		/// for example during OnPreRender.
		/// </summary>
		public static Camera current { get { return null; } }
		public static Camera[] allCameras { get { return Enabled().OrderBy(c => c.depth).ToArray(); } }
		public static int allCamerasCount { get { return Enabled().Count(); } }
	}
}
