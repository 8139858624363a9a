/*
 * Confirmation popup for selling heroes. It shows the chosen heroes in slots built once under
 * emptyPos, with gold and crystal totals. ClickConfirm runs the callback and then deactivates the
 * popup directly, while ClickCancel and RefreshAll go through Hide and do not run the callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeroSalePopup : LobbyPopup
{			
	public GameObject heroPrefab_;

	public UISprite[] emptyPos;

	public UILabel goldLabel;
	public UILabel crystalLabel;
	
	System.Action funk;
	
	
	
	private List<HeroSlot> heroMaterialList = new List<HeroSlot>();

	/// <summary>
	/// Shows the popup without changing slots, totals or the callback.
	/// </summary>
	public void SetInfo()
	{
		this.gameObject.SetActive( true );
	}
	
	public void SetInfo(List<long> materialUidList, int gold, int crystal, System.Action calBack)
	{
		if( materialUidList.Count < 0 )
			return;
		
		this.gameObject.SetActive( true );
		funk = calBack;
		
		// Slots are created on the first call, one per placeholder, and reused afterwards.
		if( heroMaterialList.Count <= 0 )
		{			
			for( int iter = 0; iter < emptyPos.Length; ++iter )
			{
				GameObject goHeroObj = ClientGameDefine.CreateDynamicObject( heroPrefab_, 
																			emptyPos[iter].transform, 
																			SafeInstantiater.InstantiateType.None );
				goHeroObj.SetActive(true);
				
				heroMaterialList.Add( goHeroObj.GetComponent<HeroSlot>() );
			}
		}

		// emptyPos must contain at least one entry, since index 0 is read without a check.
		IconScaleModifier iconScaleModifier = emptyPos[0].gameObject.GetComponent<IconScaleModifier>();
		if( iconScaleModifier )
		{
			iconScaleModifier.UpdateScale();
		}
		
		// All slots are hidden before the listed ones are shown. A list longer than emptyPos
		// throws; with 3 ids and 5 positions, placeholders 3 and 4 stay visible.
		for( int index = 0; index < emptyPos.Length; ++index )
		{
			heroMaterialList[index].gameObject.SetActive(false);
			emptyPos[index].enabled = false;
		}
		
		for( int index = 0; index < materialUidList.Count; ++index )
		{
			heroMaterialList[index].gameObject.SetActive(true);
			heroMaterialList[index].Display(materialUidList[index]);
		}
		
		for( int index = materialUidList.Count; index < emptyPos.Length; ++index )
			emptyPos[index].enabled = true;
		
		if( goldLabel )
			goldLabel.text = string.Format("{0:n0}", gold);
		
		if( crystalLabel )
			crystalLabel.text = string.Format("{0:n0}", crystal);
	}
	
	public void ClickCancel()
	{
		Hide();
	}
	
	
	/// <summary>
	/// The callback runs first, then the object is deactivated without Hide, so any Hide override
	/// logic is skipped here.
	/// </summary>
	public void ClickConfirm()
	{
		if( funk != null)
			funk();
		
		this.gameObject.SetActive( false );
	}
		
	public override void RefreshAll()
	{
		Hide();	
	}
}
