/*
 * A page whose buttons each open another page through the inherited OpenPageWithBlur coroutine,
 * passing the page object bound to the button and the component type name to look up on it.
 */
using UnityEngine;

public class EquipmentPage : RevertiblePage
{
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	/// <summary>
	/// Ignores the blur texture and only activates itself.
	/// </summary>
	public override void OnOpenPage(Texture blurTexture)
	{
		this.gameObject.SetActive (true);
	}
	
	public void OnClickInventoryButton(GameObject openPage)
	{
		StartCoroutine(OpenPageWithBlur(openPage, "HeroListPage"));
	}
	
	public void OnClickEquipSaleButton(GameObject openPage)
	{
		StartCoroutine(OpenPageWithBlur(openPage, "EquipSalePage"));
	}
	
	public void OnClickItemCombineButton(GameObject openPage)
	{
		StartCoroutine(OpenPageWithBlur(openPage, "ItemCombineListPage"));
	}
	
	public void OnClickMaterialManagerButton(GameObject openPage)
	{
		StartCoroutine(OpenPageWithBlur(openPage, "MaterialManagerPage"));
	}
	
	public void OnClickMaterialSaleButton(GameObject openPage)
	{
		StartCoroutine(OpenPageWithBlur(openPage, "MaterialSalePage"));
	}

	public void OnClickEquipCraftingButton(GameObject openPage)
	{
		StartCoroutine(OpenPageWithBlur(openPage, "EquipCraftingPage"));
	}
}
