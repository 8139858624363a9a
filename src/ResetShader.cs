using UnityEngine;

public class ResetShader : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{

#if !UNITY_EDITOR

		Renderer[] meshRenderList = this.gameObject.GetComponentsInChildren<Renderer>();
		
		Renderer mesh = null;
		Material material = null;
		
		for( int i = 0 ; i < meshRenderList.Length ; ++i )
		{
			mesh = meshRenderList[i]; 
			Material[] materials = mesh.materials;
			for( int index = 0 ; index < materials.Length ; ++index )
			{
				material = materials[index];
				if( material != null )
				{
					material.shader = Shader.Find( material.shader.name );
				}
			}
		}
		
		mesh = null;
		material = null;
#endif

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
