/*
 * Merges the meshes of this object and its children into combined meshes, one for each material
 * within each vertex-limited batch, all parented under this object. Batch groups the mesh
 * instances of each enabled renderer by material in a list of hashtables, opening a new table when
 * the running vertex count passes 64000. It then builds one static child object per table entry.
 * Source renderers are disabled; with RemoveLeftOvers, the other direct children are destroyed
 * instead and the new objects are renamed Batch_0, Batch_1 and so on.
 */
using System.Collections.Generic; 
using System;
using System.Collections;
using UnityEngine; 
 
public class uteCombineChildren : MonoBehaviour { 
	public void Batch(bool AddMeshColliders = false , bool RemoveLeftOvers = false, bool isItPatternExport = false, bool isPrepareForLightmapping = false) { 
		Component[] filters  = GetComponentsInChildren (typeof(MeshFilter)); 
		Matrix4x4 myTransform = transform.worldToLocalMatrix; 
		List<Hashtable> materialToMesh = new List<Hashtable>(); 
		int vertexCountTper = 0;
		int batchCount = 0;
		materialToMesh.Add (new Hashtable());
		for (int i=0;i<filters.Length;i++)
		{
			MeshFilter filter=(MeshFilter)filters[i];
			Renderer curRenderer = filters[i].GetComponent<Renderer>();
			MeshCombineUtility.MeshInstance instance=new MeshCombineUtility.MeshInstance();
			instance.mesh=filter.sharedMesh;
			if (instance.mesh!=null)
			{vertexCountTper = vertexCountTper + instance.mesh.vertexCount;}
			
			if (curRenderer!=null && curRenderer.enabled && instance.mesh!=null)
			{
				// Expresses the child mesh in this object's local space, which is why each new
				// object below gets an identity local transform.
				instance.transform=myTransform*filter.transform.localToWorldMatrix;
				
				// The running count includes meshes whose renderers were skipped. When it
				// passes 64000, this instance and later ones go into a fresh table and
				// become separate batch objects.
				if  (vertexCountTper > 64000)
				{
					vertexCountTper = instance.mesh.vertexCount;
					batchCount++;
				materialToMesh.Add (new Hashtable());
				}

				Material[] materials=curRenderer.sharedMaterials;
				for (int i2=0;i2<materials.Length;i2++)
				{
					// Pairs material i2 with submesh i2 and reuses the last submesh when materials
					// outnumber submeshes: three materials on two submeshes give 0, 1, 1.
					instance.subMeshIndex = System.Math.Min(i2, instance.mesh.subMeshCount - 1);
				
					if (materials[i2]==null) continue;
					ArrayList objects=(ArrayList)materialToMesh[batchCount][materials[i2]];
					if (objects!=null) {
						objects.Add(instance);
					}
					else
					{
						objects=new ArrayList ();
						objects.Add(instance);
						materialToMesh[batchCount].Add(materials[i2], objects);
					}
				}

				if (!RemoveLeftOvers)
				{curRenderer.enabled = false;}
			}
		}
		foreach(Hashtable h in materialToMesh)
		{
		foreach (DictionaryEntry de in h) 
		{

				ArrayList elements=(ArrayList)de.Value;
				MeshCombineUtility.MeshInstance[] instances=(MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
				GameObject go = new GameObject("uteTagID_1555");
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent<MeshRenderer>();
				go.isStatic = true;
				go.GetComponent<Renderer>().material = (Material)de.Key;
				MeshFilter filter=(MeshFilter)go.GetComponent(typeof(MeshFilter));
				filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);

				if(AddMeshColliders == true){
				go.AddComponent<MeshCollider>();
				}
			}
		}

		if (RemoveLeftOvers)
		{
		int childcount = 0;
			List<GameObject> allObj=new List<GameObject>();
			
			// Direct children are copied to a list first, so the loop walks a fixed list while
			// objects are destroyed.
			foreach (Transform child in transform) {
    			allObj.Add(child.gameObject);
			}
			for (int i = 0; i < allObj.Count; i++)
			{
			// Anything not created above is destroyed, together with its own descendants.
			if (allObj[i].name != "uteTagID_1555"){
			Destroy(allObj[i]);
			} else {
			allObj[i].name = "Batch_" + childcount++;
			}
			}
		}
	} 

	public bool generateTriangleStrips=true; 
		
} 
