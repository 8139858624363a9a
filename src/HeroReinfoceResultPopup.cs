/*
 * Shows a reinforce result: the hero icon, experience bar, stats before and after, and staged
 * effects. SetInfo raises loading, picks the overlay message from _isGreatSuccess and clears
 * earlier effects. It loads the main effect plus an optional second one, and schedules
 * DelayEffect. DelayEffect loads up to two more and one second later EffectDelayClick clears
 * loading and the touch block. Hide is ignored while loading. The hero slot is built once and
 * reused, and OnDisable turns the overlay off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeroReinfoceResultPopup : LobbyPopup
{	
	public GameObject heroPrefab_;
		
	public UISprite heroSelectPos_;
	
	private HeroSlot 	heroSlot;
	public UIGrid PreHeroStatVal_;
	public UIGrid CurrentheroStatVal_;	
	public UILabel labelExp;
	public UISprite sliderExp;
	
	private long UKEY;	
		
	private System.Action _callBack;
	
	public Transform effectTrans;
	public Transform effectTrans2;
	
	public string _effectUIName = string.Empty;
	public string _effectAssetBundleName = string.Empty;	
	
	public string _effectUIName2 = string.Empty;
	public string _effectAssetBundleName2 = string.Empty;	
	public float delayTime = 0.5f;
	
	public string _effectUIName3 = string.Empty;	
	public string _effectUIName4 = string.Empty;
		
	/// <summary>
	/// Every loaded effect is tracked here so the next SetInfo can destroy it before loading again.
	/// </summary>
	private List<GameObject> listLoadGameObject = new List<GameObject>();

	/// <summary>
	/// True from SetInfo until EffectDelayClick, about delayTime plus one second; during that time
	/// Hide is ignored.
	/// </summary>
	private bool loading = false;

	
	public void SetInfo ( long uniqueKey , int starRank,  int preLv , int currentLv , byte _isGreatSuccess , System.Action callBack = null )
	{		
		loading = true;
		this.gameObject.SetActive( true );
		UKEY 		= uniqueKey;
		_callBack	= callBack;
				
		string effectMessage = string.Empty;
		// Any non-zero _isGreatSuccess selects the levelup_success2 text, and zero selects
		// levelup_success.
		if(_isGreatSuccess > 0)
		{
			effectMessage = Localization.Get("levelup_success2");
		}else
		{
			effectMessage = Localization.Get("levelup_success");
		}	
		LobbyPage.Instance.ldrController.SetVisible( true, LDRController.LDRType.Reinforce, effectMessage );	
		
		
		// Effects from an earlier showing are destroyed before the list is cleared so none stay
		// behind.
		foreach(GameObject obj in listLoadGameObject){
			GameObject.DestroyImmediate(obj);
		}
		
		listLoadGameObject.Clear();
		
		StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine( 	_effectAssetBundleName, 
																							_effectUIName, 
																							new ABFunction(LoadPromotionEffect), 
																							SafeInstantiater.InstantiateType.Effect, 
																							true, ABLoadingType.Lobby ) );
		
		// The second effect goes through LoadSetLayerEffect, so it lands on the UI_Tutorial layer
		// under effectTrans2.
		if( !string.IsNullOrEmpty( _effectUIName2 ) )
		{
			StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine( 	_effectAssetBundleName2, 
			                                                                                     	_effectUIName2, 
			                                                                                     	new ABFunction(LoadSetLayerEffect), 
			                                                                                     	SafeInstantiater.InstantiateType.Effect, 
			                                                                                     	true, ABLoadingType.Lobby ) );
		}
			
		// Called by name; renaming DelayEffect would leave loading true and Hide blocked.
		Invoke("DelayEffect", delayTime);
		
		

		if( heroSlot == null )
		{
			GameObject goHeroObj = ClientGameDefine.CreateDynamicObject( heroPrefab_, 
																		heroSelectPos_.transform, 
																		SafeInstantiater.InstantiateType.None );

			heroSlot = goHeroObj.GetComponent<HeroSlot>();
			heroSelectPos_.enabled = false;
			
			IconScaleModifier iconScaleModifier = heroSelectPos_.gameObject.GetComponent<IconScaleModifier>();
			if( iconScaleModifier )
			{
				iconScaleModifier.UpdateScale();
			}
		}
		
		
		if( heroSlot )
		{
			heroSlot.Display( uniqueKey );
		}
		
		// The percentage is treated as a 0 to 100 value, since the fill divides it by 100. If
		// GetPercentage returns 45.67, the label shows 45.7% and fillAmount becomes 0.4567. The
		// maximum experience comes from currentLv and the stored starRank.
		ServerStat stat       = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(uniqueKey);
		uint maxLevelExp      = ClientTableDataBaseDefine.HeroExp.GetMaxHeroExp(currentLv, stat.starRank);
		float expPercent      = ClientUtilityDefine.GetPercentage(stat.experience , maxLevelExp);
		this.labelExp.text    = expPercent.ToString("F1") + "%";
		sliderExp.fillAmount  = expPercent / 100.0f;		
		
		// The same hero is shown at both levels, so the two grids differ only through lv.
		SetStat( UKEY, preLv , PreHeroStatVal_);
		SetStat( UKEY, currentLv , CurrentheroStatVal_);
	}
	
	
	public void DelayEffect()
	{
		if( !string.IsNullOrEmpty( _effectUIName3 ) )
		{
			// Both delayed effects are read from _effectAssetBundleName, not from the second
			// bundle.
			StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine( 	_effectAssetBundleName, 
			                                                                                    _effectUIName3, 
			                                                                                    new ABFunction(LoadSetLayerEffect), 
			                                                                                    SafeInstantiater.InstantiateType.Effect, 
			                                                                                    true, ABLoadingType.Lobby ) );
		}
		
		if( !string.IsNullOrEmpty( _effectUIName4 ) )
		{
			StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine( 	_effectAssetBundleName, 
			                                                                                     	_effectUIName4, 
			                                                                                     	new ABFunction(LoadSetLayerEffect), 
			                                                                                     	SafeInstantiater.InstantiateType.Effect, 
			                                                                                     	true, ABLoadingType.Lobby ) );
		}	
				
		// Only EffectDelayClick puts loading back to false, one second after the delayed loads
		// start.
		Invoke( "EffectDelayClick", 1.0f);
	}
	
	public void EffectDelayClick()
	{
		loading = false;
		ISingletonDontDestroy<Main>.Instance.SetTouchBlock(false);
	}
	
	
	/// <summary>
	/// The main effect is parented under effectTrans2, the same parent used by the layered effects,
	/// at local origin and unit scale.
	/// </summary>
	private bool LoadPromotionEffect( UnityEngine.Object obj, string abName )
	{
		GameObject effect = obj as GameObject;
		effect.transform.parent = effectTrans2.transform;		
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localScale = Vector3.one;
			
		listLoadGameObject.Add(effect);
				
		return true;
	}
	
	
	/// <summary>
	/// GetComponentsInChildren includes the root but skips inactive children, so only active
	/// objects move to UI_Tutorial. The effect is then parented under effectTrans2 and tracked.
	/// </summary>
	private bool LoadSetLayerEffect( UnityEngine.Object obj, string abName )
	{	
		GameObject effect = obj as GameObject;
		effect.layer = UnityEngine.LayerMask.NameToLayer("UI_Tutorial");
			
		Transform[] effectTrans = effect.GetComponentsInChildren<Transform>();
		for(int i=0;i<effectTrans.Length;++i)
		{
			effectTrans[i].gameObject.layer = UnityEngine.LayerMask.NameToLayer("UI_Tutorial");
		}    
		
		
		effect = obj as GameObject;
		effect.transform.parent = effectTrans2.transform;		
		effect.transform.localPosition = Vector3.zero;
				
		listLoadGameObject.Add(effect);
				
		return true;
	}
	
		
	/// <summary>
	/// Stats are built from the stored hero's uniqueID and starRank at level lv. Child 0 shows lv
	/// itself. Every other child shows the array entry indexed by its HeroStatEnumType, truncated
	/// to int. Children without the component keep their text, and every type_ must be below 20.
	/// </summary>
	public void SetStat(long uniqueKey, int lv, UIGrid grid)
	{
		List<Transform> statTransList = grid.GetChildList();
		
		if( statTransList == null || statTransList.Count == 0 )
			return;
				
		int				statTxtValue		= 0;
		
		LoadDBHeroStatInfo StatInfo = new LoadDBHeroStatInfo();
		StatInfo.fStat = new float[20];
		
		ServerStat	stat	= ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(uniqueKey);
		HeroController.SetStat	( stat.uniqueID, ref StatInfo.fStat, lv , stat.starRank );
					
		for( int index = 0; index < statTransList.Count; ++index )
		{
			Transform	statValueTrans	= statTransList[index];
			
			if( statValueTrans == null )
				continue;
			
			UILabel statValueTxt =  statValueTrans.gameObject.GetComponent<UILabel>();
			
			if( index == 0 )
			{
				statTxtValue = lv;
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
	
	/// <summary>
	/// During the effect sequence Hide returns at once, so neither the base hide nor the callback
	/// runs.
	/// </summary>
	public override void Hide()
	{
		if(loading)
			return;
		
		
		base.Hide();
		
		if( _callBack != null )
			_callBack();
	}
		
	public override void RefreshAll()
	{
		Hide();	
	}
	
	/// <summary>
	/// The overlay is switched off on any disable, not only through Hide.
	/// </summary>
	protected override void OnDisable ()
	{
		base.OnDisable ();
		
		LobbyPage.Instance.ldrController.SetVisible( false, LDRController.LDRType.NONE, null );
	}
}
