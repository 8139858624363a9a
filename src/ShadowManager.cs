/*
 * At Start, sets every renderer in the scene so that Player and Enemy layers cast shadows but
 * receive none, and every other layer receives shadows but casts none. Then it sets a global
 * shadow colour, a 30-unit shadow distance, the ATM_SHADOW keyword and soft shadows on this
 * object's Light.
 */
using UnityEngine;

public class ShadowManager : MonoBehaviour
{
	Light thisLight;
	public Color shadowColor=Color.gray;

	void Start()
	{
		thisLight = GetComponent< Light >();
		
		// Only renderers that exist and are active at Start are set.
		Renderer[] arrayRenderer = GameObject.FindObjectsOfType<Renderer>();
		
		foreach(Renderer r in arrayRenderer)
		{
			if(r.gameObject.layer == LayerMask.NameToLayer("Player") || r.gameObject.layer == LayerMask.NameToLayer("Enemy"))
			{
				r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
				r.receiveShadows = false;
			}
			else
			{
				r.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				r.receiveShadows = true;
			}
		}
		
		Shader.SetGlobalVector("_ShadowColor",shadowColor);

		QualitySettings.shadowDistance = 30.0f;

		Shader.EnableKeyword("ATM_SHADOW");
		
		thisLight.shadows = LightShadows.Soft;
	}
}
