// Stand-in for MeshCombineUtility (the mesh-batching helper that combines meshes into one): Combine
// merges each instance's chosen sub-mesh, moved by its matrix, into a single new mesh — positions,
// normals, uvs and triangles. Triangles are always written as a triangle list (a strip is only a
// drawing optimisation, so generateStrips changes nothing here).
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<Vector3> normals = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();

		foreach (MeshInstance combine in combines)
		{
			Mesh mesh = combine.mesh;
			if (mesh == null) continue;

			int offset = vertices.Count;
			Vector3[] srcVertices = mesh.vertices;
			Vector3[] srcNormals = mesh.normals;
			Vector2[] srcUv = mesh.uv;
			Matrix4x4 normalMatrix = combine.transform.inverse.transpose;

			for (int i = 0; i < srcVertices.Length; i++)
			{
				vertices.Add(combine.transform.MultiplyPoint(srcVertices[i]));
				normals.Add(i < srcNormals.Length ? normalMatrix.MultiplyVector(srcNormals[i]).normalized : Vector3.zero);
				uv.Add(i < srcUv.Length ? srcUv[i] : Vector2.zero);
			}

			int subMesh = Mathf.Clamp(combine.subMeshIndex, 0, Mathf.Max(0, mesh.subMeshCount - 1));
			foreach (int index in mesh.GetTriangles(subMesh))
			{
				triangles.Add(index + offset);
			}
		}

		Mesh combined = new Mesh();
		combined.name = "Combined Mesh";
		combined.vertices = vertices.ToArray();
		combined.normals = normals.ToArray();
		combined.uv = uv.ToArray();
		combined.triangles = triangles.ToArray();
		return combined;
	}
}
