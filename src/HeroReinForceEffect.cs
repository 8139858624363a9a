/*
 * Plays the hero reinforce presentation in stages. DoEffectStart hides the button layer, stores
 * the stat, callback and extra data, picks the main effect by the hero's gacha grade, plays a
 * sound, schedules DelayCreateStar and loads the main effect. That effect's callback activates the
 * character view and hides _effectActiveHideObject. DelayCreateStar shows the title, loads two
 * more effects and loads one star for each slot of the star link matching starRank. InstanceStar
 * drops each star into the first empty slot. DelalyExit restores touch and buttons one second
 * later, and EffectEnd undoes the visible changes.
 */
using UnityEngine;
using System;
public class HeroReinForceEffect : MonoBehaviour 
{
    /// <summary>
    /// _stat, _callBack and _datas are handed to _heroReinforceCharView once the main effect loads,
    /// and _stat.starRank later picks the star link.
    /// </summary>
    private ServerStat _stat;
    private Action _callBack;
    private object[] _datas;

    public Transform _effectPositionTrans;
    public GameObject[] _effectActiveHideObject;
    public HeroReinforceCharView _heroReinforceCharView;
    private GameObject _loadEffectAttachCharacter;

    public GameObject _mainStarLink;
    public GameObject[ ] _activeStarLink;
    /// <summary>
    /// The star link chosen in DelayCreateStar. InstanceStar fills it and Deactive empties it and
    /// resets it to null.
    /// </summary>
    private GameObject _currentStarLink;
    public GameObject buttonLayer;
	
    public float starCreateDelayTime;	
    public Transform effectTrans2;
    public Transform effectTrans3;
    private GameObject loadGameObject;
    private GameObject loadGameObject2;
    private GameObject loadGameObject3;
    public string[] effectName;
    public UILabel labelTitle;

    public string _effectUIName = string.Empty;
    public string _effectAssetBundleName = string.Empty;
    public string _starBundleName = string.Empty;
    public string _starAssetName = string.Empty;
    public string _effectUIName2 = string.Empty;
    public string _effectAssetBundleName2 = string.Empty;

    public string _effectUIName3 = string.Empty;
    public string _effectAssetBundleName3 = string.Empty;

    public void DoEffectStart(ServerStat stat, Action callBack = null, params object[] datas)
    {
        buttonLayer.gameObject.SetActive( false);
        _heroReinforceCharView.gameObject.SetActive( true);
        _stat = stat;
        _callBack = callBack;
        _datas = datas;
        int grade = ClientTableDataBaseDefine.Hero.GetintColumn( _stat.uniqueID, FieldHero.FIELD.GACHA_GRADE);
        // GACHA_GRADE is treated as 1-based: grade 3 picks effectName[2]. A grade of 0, or one
        // above the array length, throws.
        _effectUIName = effectName[grade-1];
        ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB( "sound/ui.abd", "UI_Hero_evolve", SoundManager.SoundType.Effect, this.gameObject);
        // Called by name after starCreateDelayTime seconds, independently of when the main effect
        // finishes loading.
        Invoke("DelayCreateStar", starCreateDelayTime);

        StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine( 	_effectAssetBundleName, 
                                                                                            _effectUIName, 
                                                                                            new ABFunction(LoadPromotionEffect), 
                                                                                            SafeInstantiater.InstantiateType.Effect, 
                                                                                            true, ABLoadingType.Lobby ) );
    }

    public void DelayCreateStar()
    {
        ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB( "sound/ui.abd", "UI_Congratulation", SoundManager.SoundType.Effect, this.gameObject);        
        labelTitle.gameObject.SetActive( true);
        StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine( 	_effectAssetBundleName2, 
                                                                                            _effectUIName2, 
                                                                                            new ABFunction(LoadPromotionEffect2), 
                                                                                            SafeInstantiater.InstantiateType.Effect, 
                                                                                            true, ABLoadingType.Lobby ) );
        StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine( 	_effectAssetBundleName3, 
                                                                                            _effectUIName3, 
                                                                                            new ABFunction(LoadPromotionEffect3), 
                                                                                            SafeInstantiater.InstantiateType.Effect, 
                                                                                            true, ABLoadingType.Lobby ) );
        // starRank is 1-based as well: rank 5 uses _activeStarLink[4].
        _currentStarLink = _activeStarLink[_stat.starRank-1];

        // Starts one star load per child slot, so a link with 5 slot children starts 5 loads.
        for( int i = 0 ; i < _currentStarLink.transform.childCount; ++i)
        {
            StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine( 	_starBundleName, 
            _starAssetName, 
            new ABFunction(InstanceStar), 
            SafeInstantiater.InstantiateType.UI, 
            true, ABLoadingType.Lobby ) );
        }
            			
		// The method is found by this exact string, so the name must match DelalyExit as spelled.
		Invoke( "DelalyExit", 1.0f);
    }
	
	public void DelalyExit()
	{
		ISingletonDontDestroy<Main>.Instance.SetTouchBlock(false);
		buttonLayer.gameObject.SetActive( true);
	}

    /// <summary>
    /// Puts the star into the first slot child with no children. When all slots start empty, N
    /// loads fill N slots in arrival order. The link becomes active only when a star lands at index
    /// childCount-1. With 3 slots, the third star stops at count 2, which equals 3-1, and activates
    /// it. If no slot is empty, count ends at childCount and nothing is activated.
    /// </summary>
    private bool InstanceStar( UnityEngine.Object obj, string abName )
    {
        GameObject star = obj as GameObject;
        Transform starTrans = star.transform;
        int count = 0;
        for( count = 0; count < _currentStarLink.transform.childCount; ++count )
        {
            if( _currentStarLink.transform.GetChild(count).childCount == 0)
            {
                // Assigning Transform.parent keeps the world pose, so the prefab's local values
                // are saved here and reapplied after reparenting.
                Vector3 local = starTrans.localPosition;
                Quaternion localQua = starTrans.localRotation;
                Vector3 size = starTrans.localScale;
                starTrans.parent = _currentStarLink.transform.GetChild(count);
                starTrans.localPosition = local;
                starTrans.localRotation = localQua;
                starTrans.localScale = size;
                break;
            }
        }

        if( count == (_currentStarLink.transform.childCount - 1 ) )
            _currentStarLink.SetActive( true);
        

        return true;
    }

    /// <summary>
    /// Hides the current star link and destroys every star under its slots. Destroy takes effect at
    /// the end of the frame, so a second call in the same frame would still find them.
    /// </summary>
    public void Deactive()
    {
        if( _currentStarLink != null)
        {
            _currentStarLink.SetActive( false);
            for( int i = 0; i< _currentStarLink.transform.childCount; ++i)
            {
                Transform starPos = _currentStarLink.transform.GetChild(i);
                if( starPos.childCount != 0 )
                {
                    for( int j = 0; j < starPos.childCount; ++j )
                    {
                        Destroy( starPos.GetChild(j).gameObject);
                    }
                }
            }
            _currentStarLink = null;
        }
    }

    /// <summary>
    /// Runs only when the load yields a GameObject. It hides the resource menu and starts the
    /// character view with the stored data. It also hooks Fx_AutoDestruct, which the effect must
    /// have, so the view plays its social idle animation from EffectDestroyCallBack.
    /// </summary>
    private bool LoadPromotionEffect( UnityEngine.Object obj, string abName )
    {
        GameObject effect = obj as GameObject;
        if( effect != null)
        {
            Vector3 prefabScale = effect.transform.localScale;
            ResourceMenu.Instance.OnHide();
            _heroReinforceCharView.Active( _stat, _callBack, _datas);
            effect.GetComponent<Fx_AutoDestruct>()._callBack = EffectDestroyCallBack;
            effect.transform.parent = _effectPositionTrans.transform;		
            effect.transform.localPosition = Vector3.zero;
            SetEffectVisible(false);
        }

        return true;
    }

    private bool LoadPromotionEffect2( UnityEngine.Object obj, string abName )
    {
        loadGameObject2 = obj as GameObject;
        loadGameObject2.transform.parent = effectTrans2.transform;		
        loadGameObject2.transform.localPosition = Vector3.zero;
        loadGameObject2.transform.localScale = Vector3.one;
        return true;
    }

    private bool LoadPromotionEffect3( UnityEngine.Object obj, string abName )
    {
        loadGameObject3 = obj as GameObject;
        loadGameObject3.transform.parent = effectTrans3.transform;		
        loadGameObject3.transform.localPosition = Vector3.zero;
        loadGameObject3.transform.localScale = Vector3.one;
        return true;
    }

    void EffectDestroyCallBack()
    {
        _heroReinforceCharView.PlaySocialIdleAnimation();
    }

    /// <summary>
    /// Every entry of _effectActiveHideObject must be non-null; the main effect hides them and
    /// EffectEnd shows them again.
    /// </summary>
    public void SetEffectVisible( bool visible )
    {
        for( int index = 0; index < _effectActiveHideObject.Length; ++index )
            _effectActiveHideObject[index].SetActive( visible);
    }

    /// <summary>
    /// Destroys the second and third effects if they loaded, hides the title, clears the stars and
    /// character view, and re-shows the objects hidden by the main effect.
    /// </summary>
    public void EffectEnd()
    {
        if( loadGameObject2 != null )
        {
            GameObject.DestroyImmediate( loadGameObject2);
        }
        if( loadGameObject3 != null )
        {
            GameObject.DestroyImmediate( loadGameObject3);
        }
        labelTitle.gameObject.SetActive( false);
        Deactive();
        _heroReinforceCharView.Deactive();
        SetEffectVisible(true);
    }
}
