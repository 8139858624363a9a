/*
 * Shows a before-and-after comparison for a hero evolution. SetInfo activates the popup and starts
 * an asynchronous asset-bundle load, whose callback LoadPromotionEffect places the effect under
 * effectTrans. It also builds two HeroSlot icons the first time it runs, shows the previous and
 * current hero ids in them, and fills one stat grid per hero through SetStat. Hide runs the stored
 * callback after the base hide, and RefreshAll just hides.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeroEvolveResult_Popup : LobbyPopup
{			
	public GameObject heroPrefab_;
	
	public UISprite PreheroSelectPos_;
	public UISprite heroSelectPos_;
	/// <summary>
	/// Both slots are created together on the first SetInfo and reused by every later call.
	/// </summary>
	private HeroSlot	preHeroSlot;
	private HeroSlot 	heroSlot;
	
	public UIGrid PreHeroStatVal_;
	public UIGrid CurrentheroStatVal_;

	private long UKEY;	
		
	public string _effectUIName = string.Empty;
	public string _effectAssetBundleName = string.Empty;

	private System.Action _callBack;
	
	public Transform effectTrans;
	
		
	public void SetInfo ( long uniqueKey, int preHeroId, int currentHeroId, System.Action callBack = null )
	{
		this.gameObject.SetActive( true );

		UKEY 		= uniqueKey;
		_callBack	= callBack;

		StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine( 	_effectAssetBundleName, 
																							_effectUIName, 
																							new ABFunction(LoadPromotionEffect), 
																							SafeInstantiater.InstantiateType.Effect, 
																							true, ABLoadingType.Lobby ) );	
		
		// Only heroSlot is tested because both slots are built in this one block, which also
		// disables the placeholder sprites.
		if( heroSlot == null )
		{
			GameObject obj = ClientGameDefine.CreateDynamicObject( heroPrefab_, 
																	PreheroSelectPos_.transform, 
																	SafeInstantiater.InstantiateType.None );

			preHeroSlot = obj.GetComponent<HeroSlot>();
			PreheroSelectPos_.enabled = false;

			obj = ClientGameDefine.CreateDynamicObject( heroPrefab_, 
														heroSelectPos_.transform, 
														SafeInstantiater.InstantiateType.None );

			heroSlot = obj.GetComponent<HeroSlot>();
			heroSelectPos_.enabled = false;
		}
		
		
		if( preHeroSlot )
		{
			preHeroSlot.DisplayByHeroIDOriginal( preHeroId );
		}

		if( heroSlot )
		{
			heroSlot.DisplayByHeroIDOriginal( currentHeroId );
		}
		
		SetStat( UKEY, preHeroId , PreHeroStatVal_);
		SetStat( UKEY, currentHeroId, CurrentheroStatVal_);
	}
	
	/// <summary>
	/// Asset-bundle callback: parents the loaded effect under effectTrans and puts it at local
	/// origin.
	/// </summary>
	private bool LoadPromotionEffect( UnityEngine.Object obj, string abName )
	{
		GameObject effect = obj as GameObject;
		effect.transform.parent = effectTrans.transform;		
		effect.transform.localPosition = Vector3.zero;

		return true;
	}
		
	/// <summary>
	/// Stats come from HeroController.SetStat, called with heroId, 1 and the hero's MIN_LEVEL from
	/// the table. Grid child 0 shows that base level. Every later child shows the array entry
	/// chosen by its HeroStatEnumType, truncated to int, so 123.9 shows as 123. Children without
	/// that component keep their old text.
	/// </summary>
	public void SetStat(long uniqueKey, int heroId, UIGrid grid)
	{
		List<Transform> statTransList = grid.GetChildList();
		
		if( statTransList == null || statTransList.Count == 0 )
			return;
				
		int				statTxtValue		= 0;
		
		LoadDBHeroStatInfo StatInfo = new LoadDBHeroStatInfo();
		// Every HeroStatEnumType.type_ used in the grid must be below 20, or indexing this array
		// throws.
		StatInfo.fStat = new float[20];
		
		int iBaseLevel = ClientTableDataBaseDefine.Hero.GetintColumn( heroId, FieldHero.FIELD.MIN_LEVEL );		
		HeroController.SetStat	( heroId, ref StatInfo.fStat, 1, iBaseLevel );
					
		for( int index = 0; index < statTransList.Count; ++index )
		{
			Transform	statValueTrans	= statTransList[index];
			
			if( statValueTrans == null )
				continue;
			
			UILabel statValueTxt =  statValueTrans.gameObject.GetComponent<UILabel>();
			
			if( index == 0 )
			{
				statTxtValue = iBaseLevel;
			}
			else
			{
				HeroStatEnumType heroStatEnumType	=  statValueTrans.gameObject.GetComponent<HeroStatEnumType>();
						
				if( heroStatEnumType == null )
					continue;
									
				statTxtValue	= (int)StatInfo.fStat[(int)heroStatEnumType.type_];
			}
			statValueTxt.text = statTxtValue.ToString();
		}
	}
		
	public override void Hide()
	{
		base.Hide();
		
		if( _callBack != null )
			_callBack();
	}
		
	public override void RefreshAll()
	{
		Hide();	
	}
}
