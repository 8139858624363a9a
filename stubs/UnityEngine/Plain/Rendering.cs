// Stand-in for the Unity engine: Renderer and its kinds, MeshFilter, Mesh, Light, Graphics, GL, QualitySettings
// (plain state holders; nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool[] m_Instanced = new bool[0];

		public bool enabled { get; set; } = true;
		/// <summary>
		/// This holds when the renderer is enabled and its object is active; in Unity it means that
		/// some camera can see the renderer, shadow casting included.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public bool receiveShadows { get; set; } = true;
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		public bool castShadows { get { return shadowCastingMode != ShadowCastingMode.Off; } set { shadowCastingMode = value ? ShadowCastingMode.On : ShadowCastingMode.Off; } }
		public bool useLightProbes { get; set; }
		public int lightmapIndex { get; set; } = -1;

		internal override Object CloneObject()
		{
			Renderer r = (Renderer)base.CloneObject();
			r.m_Materials = (Material[])m_Materials.Clone();
			r.m_Instanced = new bool[m_Materials.Length];
			return r;
		}

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0) { m_Materials = new Material[1]; m_Instanced = new bool[1]; }
				m_Materials[0] = value; m_Instanced[0] = false;
			}
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = new bool[m_Materials.Length]; }
		}

		// The first use makes this renderer's own copy of the shared material, as Unity does.
		Material Instance(int i)
		{
			if (!m_Instanced[i] && m_Materials[i] != null)
			{
				Material copy = new Material(m_Materials[i]);
				copy.name = m_Materials[i].name + " (Instance)";
				m_Materials[i] = copy;
				m_Instanced[i] = true;
			}
			return m_Materials[i];
		}
		public Material material
		{
			get { return m_Materials.Length > 0 ? Instance(0) : null; }
			set { sharedMaterial = value; if (value != null) m_Instanced[0] = true; }
		}
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++) Instance(i);
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; for (int i = 0; i < m_Instanced.Length; i++) m_Instanced[i] = true; }
		}

		internal virtual Mesh BoundsMesh()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			return f != null ? f.sharedMesh : null;
		}

		// World bounds of the mesh (or a point at the transform without one).
		public Bounds bounds
		{
			get
			{
				Mesh mesh = BoundsMesh();
				if (mesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds local = mesh.bounds;
				Matrix4x4 m = transform.localToWorldMatrix;
				Bounds b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
				Vector3 e = local.extents;
				for (int i = 0; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
		public bool updateWhenOffscreen { get; set; }
		internal override Mesh BoundsMesh() { return sharedMesh; }
		/// <summary>
		/// This copies the shared mesh as it is, with no bone transforms applied; in Unity the
		/// baked mesh holds the skin's current pose.
		/// </summary>
		public void BakeMesh(Mesh mesh) { if (mesh != null && sharedMesh != null) mesh.CopyFrom(sharedMesh); }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];
		public bool useWorldSpace { get; set; } = true;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public int positionCount
		{
			get { return m_Positions.Length; }
			set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
		}
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_Positions[index]; }
		public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public bool autodestruct { get; set; }
		public void Clear() { }
	}

	public class ParticleSystemRenderer : Renderer { }

	// The legacy particle renderer.
	public class ParticleRenderer : Renderer { }

	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		bool m_Instanced;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }
		// The first use makes this filter's own copy of the shared mesh, as Unity does.
		public Mesh mesh
		{
			get
			{
				if (m_Mesh != null && !m_Instanced) { m_Mesh = (Mesh)Instantiate(m_Mesh); m_Instanced = true; }
				return m_Mesh;
			}
			set { m_Mesh = value; m_Instanced = true; }
		}
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public Bounds bounds { get; set; }
		public int vertexCount { get { return m_Vertices.Length; } }
		public int subMeshCount
		{
			get { return m_SubMeshes.Count; }
			set { while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]); if (value >= 0 && value < m_SubMeshes.Count) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value); }
		}
		public int[] triangles
		{
			get { List<int> all = new List<int>(); foreach (int[] t in m_SubMeshes) all.AddRange(t); return all.ToArray(); }
			// Unlike Unity, which recalculates the bounding volume when triangles are assigned,
			// this leaves bounds as they were.
			set { m_SubMeshes = new List<int[]> { value == null ? new int[0] : (int[])value.Clone() }; }
		}
		public int[] GetTriangles(int submesh) { return (int[])m_SubMeshes[submesh].Clone(); }
		public void SetTriangles(int[] triangles, int submesh) { subMeshCount = Math.Max(subMeshCount, submesh + 1); m_SubMeshes[submesh] = (int[])triangles.Clone(); }

		internal override Object CloneObject()
		{
			Mesh m = (Mesh)base.CloneObject();
			m.CopyFrom(this);
			return m;
		}
		internal void CopyFrom(Mesh o)
		{
			m_Vertices = (Vector3[])o.m_Vertices.Clone();
			m_SubMeshes = new List<int[]>();
			foreach (int[] t in o.m_SubMeshes) m_SubMeshes.Add((int[])t.Clone());
			normals = (Vector3[])o.normals.Clone(); tangents = (Vector4[])o.tangents.Clone();
			uv = (Vector2[])o.uv.Clone(); uv2 = (Vector2[])o.uv2.Clone();
			colors = (Color[])o.colors.Clone(); colors32 = (Color32[])o.colors32.Clone();
			bounds = o.bounds;
		}

		public void Clear()
		{
			m_Vertices = new Vector3[0]; m_SubMeshes = new List<int[]> { new int[0] };
			normals = new Vector3[0]; tangents = new Vector4[0]; uv = new Vector2[0]; uv2 = new Vector2[0];
			colors = new Color[0]; colors32 = new Color32[0]; bounds = default(Bounds);
		}
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = default(Bounds); return; }
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			int[] t = triangles;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 f = Vector3.Cross(m_Vertices[t[i + 1]] - m_Vertices[t[i]], m_Vertices[t[i + 2]] - m_Vertices[t[i]]);
				n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}
		public void MarkDynamic() { }
		public void Optimize() { }
	}

	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
		public LightShadows shadows { get; set; }
		public float shadowStrength { get; set; } = 1f;
		public int cullingMask { get; set; } = -1;
	}

	public static class Graphics
	{
		// Nothing is drawn: a blit copies no pixels.
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void Blit(Texture source, Material mat) { }
		public static void Blit(Texture source, Material mat, int pass) { }
		public static RenderBuffer activeColorBuffer { get { return RenderTexture.active != null ? RenderTexture.active.colorBuffer : default(RenderBuffer); } }
		public static RenderBuffer activeDepthBuffer { get { return RenderTexture.active != null ? RenderTexture.active.depthBuffer : default(RenderBuffer); } }
	}

	public static class StaticBatchingUtility
	{
		// Nothing is drawn, so there is no batch to build.
		public static void Combine(GameObject staticBatchRoot) { }
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}

	public static class GL
	{
		/// <summary>
		/// This clears nothing here; in Unity it clears the current render target.
		/// </summary>
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
		public static int masterTextureLimit { get; set; }
		public static float shadowDistance { get; set; } = 150f;
	}
}
