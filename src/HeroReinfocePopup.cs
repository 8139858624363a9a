/*
 * Confirmation popup for reinforcing a hero. It shows the target hero, one material hero per key
 * up to emptyPos.Length, and the formatted cost. HeroSlot icons are built on the first SetInfo and
 * reused. ClickConfirm hides the popup and then runs the stored callback, while ClickCancel and
 * RefreshAll only hide.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeroReinfocePopup : LobbyPopup
{			
	public GameObject heroPrefab_;	
	public UISprite heroSelectPos_;
	public UISprite[] emptyPos;
	public UILabel costLabel;
	public UILabel heroTranscendLabel;

	private HeroSlot 	_selectHeroSlot;
	
	System.Action funk;

	private List<HeroSlot> heroMaterialList = new List<HeroSlot>();

	
	
	/// <summary>
	/// charUniqueKey must resolve to a ServerStat when heroTranscendLabel is set.
	/// materialUniqueKeyList may be null, which leaves the material slots as they were.
	/// </summary>
	public void SetInfo(long charUniqueKey, List<long> materialUniqueKeyList = null, int cost = 0, System.Action calBack = null)
	{
		this.gameObject.SetActive( true );
		funk = calBack;

		if( heroTranscendLabel != null)
		{
			ServerStat stat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(charUniqueKey);
			int transcend = (int) stat.transcendence;
           heroTranscendLabel.text = string.Format("{0} +{1}", stat.level, 2);
		}
		
		// Slots are built only when both the target slot and the material list are empty, which
		// holds only on the first call.
		if( _selectHeroSlot == null && heroMaterialList.Count <= 0 )
		{	
			GameObject goHeroObj = ClientGameDefine.CreateDynamicObject( heroPrefab_, 
																		heroSelectPos_.transform, 
																		SafeInstantiater.InstantiateType.None );

			_selectHeroSlot = goHeroObj.GetComponent<HeroSlot>();
			heroSelectPos_.enabled = false;
			
			IconScaleModifier iconScaleModifier = heroSelectPos_.gameObject.GetComponent<IconScaleModifier>();
			if( iconScaleModifier )
			{
				iconScaleModifier.UpdateScale();
			}
			
			if( emptyPos != null )
			{
				for( int iter = 0; iter < emptyPos.Length; ++iter )
				{	
					goHeroObj = ClientGameDefine.CreateDynamicObject( heroPrefab_, 
																		emptyPos[iter].transform, 
																		SafeInstantiater.InstantiateType.None );
					goHeroObj.SetActive(true);

					heroMaterialList.Add( goHeroObj.GetComponent<HeroSlot>() );
				}
				if( emptyPos.Length > 0 )
				{
					// The scale modifier is looked up on the parent of the first placeholder
					// rather than on each placeholder.
					iconScaleModifier = emptyPos[0].parent.gameObject.GetComponent<IconScaleModifier>();
					if( iconScaleModifier )
					{
						iconScaleModifier.UpdateScale();
					}
				}
			}
		}

		_selectHeroSlot.Display( charUniqueKey );
			
		if( costLabel )
			costLabel.text = string.Format("{0:n0}", cost);
		
			
		// Without placeholders, keys or built slots, the method stops here and the material icons
		// are not refreshed.
		if( emptyPos == null || materialUniqueKeyList == null || heroMaterialList.Count <= 0 || materialUniqueKeyList.Count < 0 )
			return;
			
		if( emptyPos != null)
		{
			// All material slots are hidden first, then one is shown per key. More keys than
			// emptyPos entries throws. With 2 keys and 4 positions, slots 0 and 1 show heroes and
			// placeholders 2 and 3 reappear.
			for( int index = 0; index < emptyPos.Length; ++index )
			{
				heroMaterialList[index].gameObject.SetActive(false);
				emptyPos[index].enabled = false;
			}
		}
		
		for( int index = 0; index < materialUniqueKeyList.Count; ++index )
		{
			heroMaterialList[index].gameObject.SetActive(true);
			heroMaterialList[index].Display(materialUniqueKeyList[index]);
		}
		
		if( emptyPos != null)
		{
			for( int index = materialUniqueKeyList.Count; index < emptyPos.Length; ++index )
				emptyPos[index].enabled = true;
		}
		
	}

	/// <summary>
	/// Hide runs before the callback, so the callback sees the popup already closed.
	/// </summary>
	public void ClickConfirm()
	{
		Hide();
		if( funk != null)
			funk();
	}
	
	public void ClickCancel()
	{
		Hide();
	}
	
	public override void RefreshAll()
	{
		Hide();
	}
}
