/*
 * Plays a layered result effect for a finality enchant and keeps the popup from closing until it
 * ends. SetInfo raises loading, destroys effects left from the last showing, shows the LDR overlay
 * and loads the first effect under effectTrans, plus an optional second one under effectTrans2.
 * After delayTime, DelayEffect loads up to two more effects moved onto the UI_Tutorial layer. One
 * second later, EffectDelayClick clears loading and lifts the touch block. Every loaded effect is
 * kept in listLoadGameObject so the next SetInfo can remove it, and OnDisable hides the overlay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeroFinalityEnchantResult_Popup : LobbyPopup
{	
		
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
	/// Holds every effect instance from the loaders so a repeated SetInfo starts from an empty
	/// effect area.
	/// </summary>
	private List<GameObject> listLoadGameObject = new List<GameObject>();

	/// <summary>
	/// Blocks Hide from SetInfo until EffectDelayClick, which is delayTime plus one second (1.5 s
	/// by default).
	/// </summary>
	private bool loading = false;
		
	public void SetInfo ( System.Action callBack = null )
	{
		loading = true;
		this.gameObject.SetActive( true );
		_callBack	= callBack;
			
		// Destroyed before the clear so no instance from an earlier showing stays in the scene
		// unreferenced.
		foreach(GameObject obj in listLoadGameObject){
			GameObject.DestroyImmediate(obj);
		}
		
		listLoadGameObject.Clear();
			
		// Switched off again in OnDisable, whichever way the popup closes.
		LobbyPage.Instance.ldrController.SetVisible( true, LDRController.LDRType.FinalityEnchant, null );	
		
		StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine( 	_effectAssetBundleName, 
																							_effectUIName, 
																							new ABFunction(LoadPromotionEffect), 
																							SafeInstantiater.InstantiateType.Effect, 
																							true, ABLoadingType.Lobby ) );

		if( !string.IsNullOrEmpty( _effectUIName2 ) )
		{
			StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine( 	_effectAssetBundleName2, 
			                                                                                        _effectUIName2, 
			                                                                                        new ABFunction(LoadPromotionEffect2), 
			                                                                                        SafeInstantiater.InstantiateType.Effect, 
			                                                                                        true, ABLoadingType.Lobby ) );
		}
			
		// Invoke takes the method by name, so renaming DelayEffect would silently stop the second
		// stage and leave loading stuck true.
		Invoke("DelayEffect", delayTime);
	}

	
	public void DelayEffect()
	{
		if( !string.IsNullOrEmpty( _effectUIName3 ) )
		{
			// The third and fourth effect names are both read from the first bundle,
			// _effectAssetBundleName.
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
				
		// By name as well: EffectDelayClick is the only place loading goes back to false.
		Invoke( "EffectDelayClick", 1.0f);
	}
	
	public void EffectDelayClick()
	{
		loading = false;
		ISingletonDontDestroy<Main>.Instance.SetTouchBlock(false);
	}
	
	
	private bool LoadPromotionEffect( UnityEngine.Object obj, string abName )
	{
		GameObject effect = obj as GameObject;
		effect.transform.parent = effectTrans.transform;		
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localScale = Vector3.one;
			
		listLoadGameObject.Add(effect);
				
		return true;
	}
	
	private bool LoadPromotionEffect2( UnityEngine.Object obj, string abName )
	{
		GameObject effect = obj as GameObject;
		effect.transform.parent = effectTrans2.transform;		
		effect.transform.localPosition = Vector3.zero;
				
		listLoadGameObject.Add(effect);
				
		return true;
	}
	
	
	/// <summary>
	/// GetComponentsInChildren&lt;Transform&gt; includes the root but skips inactive children, so
	/// only active objects in the hierarchy move to the UI_Tutorial layer. The effect is then
	/// parented under the effectTrans2 field (the local array only shadows effectTrans) and tracked
	/// for cleanup.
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
	/// While effects are still staging, Hide does nothing: the popup stays open and the callback
	/// does not run.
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
	/// Clears the overlay on any disable, including the popup being switched off directly.
	/// </summary>
	protected override void OnDisable ()
	{
		base.OnDisable ();
		
		LobbyPage.Instance.ldrController.SetVisible( false, LDRController.LDRType.NONE, null );
	}
}
