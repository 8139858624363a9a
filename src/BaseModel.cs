/*
 * Switches weapon renderers on or off, and the AE_ methods let animation events hide and show
 * weapons through HideWeapon.
 */
using UnityEngine;

public class BaseModel : MonoBehaviour 
{
	[HideInInspector]
	public Renderer[] weaponRenderNodes;	//무기 Renderer들

	/// <summary>
	/// Passing true disables every renderer and passing false enables them all. A null array does
	/// nothing.
	/// </summary>
	public void HideWeapon(bool _hide)
	{
		if(weaponRenderNodes == null)
			return;

		for(int i = 0 ; i < weaponRenderNodes.Length ; i ++)
		{
			weaponRenderNodes[i].enabled = !_hide;
		}
	}

	//=================================================================================================================
	// 애니메이션에 의해 호출 되는 함수들
	//=================================================================================================================
	void AE_HideWeapon()
	{
		HideWeapon(true);
	}

	void AE_ShowWeapon()
	{
		HideWeapon(false);
	}	
}
