/*
 * Stages the gacha reveal on a full-screen background: a card animation step, then the drawn hero
 * with name, title, attribute and rank stars. Active(eBackgroundStat) clears the previous result
 * and loads the step's background material onto the camera quad. It then switches on that step's
 * effect object. Update fires the card-animation callback once the step has run for
 * _cardAnimationTimer seconds. Active(heroId, rank, gachaType) fills the labels, loads one star
 * per slot of the rank's star link and loads the hero model, which moves the popup to the
 * heroActive step when it arrives. EndStarActive shows the closing buttons.
 */
using System.Collections;
using UnityEngine;

public class HeroViewPopup : MonoBehaviour
{
    public delegate void CardAnimationEndCallBack();

    /// <summary>
    /// Stages of the reveal. Each value indexes _stepEffectObject and stepBackground, and max sets
    /// their size.
    /// </summary>
    public enum eBackgroundStat
    {
        popup,
        cardAnimation,
        cardActive,
        heroActive,

        max,
    }

    public GameObject               _mainStarLink;
    public GameObject[]             _activeStarLink;
    public GameObject[]             _stepEffectObject = new GameObject[(int)eBackgroundStat.max];
    /// <summary>
    /// A step whose bundle or asset name is null or empty skips the background load.
    /// </summary>
    public BackgroundMaterialData[] stepBackground = new BackgroundMaterialData[(int)eBackgroundStat.max];
    public string                   _starBundleName = string.Empty;
    public string                   _starAssetName = string.Empty;

    public UILabel                  _heroName;
    public UILabel                  _heroNick;
    public UISprite                 _heroAttribute;

    public GameObject               _modelSpawnPoint;

    public GameObject               _endButton;
    public GameObject               _oneMoreButton;

    public UILabel                  _oneMoreButtonLabel;
    public UISprite                 _oneMoreButtonIcon;
    GameObject                      _spawnedHero;

    public GameObject               _heroesCam;
    public CameraScreenQuad         _cameraScreenQuad;

    GameObject                      _currentStarLink;

    public float                    _cardAnimationTimer;
    /// <summary>
    /// Zero means the current step's effect has not started. ActiveEffect sets it to the current
    /// time.
    /// </summary>
    float                           _startTime;
    eBackgroundStat                 _currentStep;
    /// <summary>
    /// Runs once. Update clears it after calling it, so each card animation needs a fresh
    /// SetCardAnimationEndCallBack.
    /// </summary>
    CardAnimationEndCallBack        _cardAnimationEndCallBack           = null;

    int                             _heroId                             = 0;
    /// <summary>
    /// The spawn point's original local position and rotation. They are recorded on the first model
    /// load and used as the base for every later per-hero offset.
    /// </summary>
    Vector3 _oldPosition    = Vector3.zero;
    Vector3 _oldRotation    = Vector3.zero;
    ClientGameDefine.eGachaType _gachaType = ClientGameDefine.eGachaType.OneFriend;

    /// <summary>
    /// Set on the first model load so the base transform is recorded only once.
    /// </summary>
    bool firstSetting = false;

    public void SetCardAnimationEndCallBack(CardAnimationEndCallBack cb)
    {
        _cardAnimationEndCallBack = cb;
    }

    public void Active(eBackgroundStat eType)
    {
        // Reset so that Update does not time the card animation until the background has loaded
        // and ActiveEffect restarts the clock.
        _startTime = 0f;
        // Clears the stars and any model left from an earlier hero.
        Deactive();
        _mainStarLink.SetActive(false);
        _endButton.SetActive(false);
        _oneMoreButton.SetActive(false);
        _heroName.gameObject.SetActive(false);
        _heroNick.gameObject.SetActive(false);
        _heroAttribute.gameObject.SetActive(false);
        _currentStep = eType;

        if (stepBackground[(int)_currentStep].stepBackgroundAssetName != null && stepBackground[(int)_currentStep].stepBackgroundAssetName != string.Empty &&
            stepBackground[(int)_currentStep].stepBackgroundBundleName != null && stepBackground[(int)_currentStep].stepBackgroundBundleName != string.Empty)
        {
            // InstanceBackground applies the material and then activates the step effect, so the
            // effect waits for the load.
            StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(stepBackground[(int)_currentStep].stepBackgroundBundleName, stepBackground[(int)_currentStep].stepBackgroundAssetName, InstanceBackground, SafeInstantiater.InstantiateType.UI, true, ABLoadingType.Lobby));
        }
        else
        {
            ActiveEffect();
        }
    }

    public void Active(int heroId, int rank, ClientGameDefine.eGachaType gachaType)
    {
        _gachaType = gachaType;

        _heroId = heroId;
        _startTime = 0f;
        // rank is 1-based, so rank 3 uses _activeStarLink[2]. A rank above the link count returns
        // before any display change.
        if (rank > _activeStarLink.Length)
            return;

        _mainStarLink.SetActive(true);
        _endButton.SetActive(false);
        _oneMoreButton.SetActive(false);

        _heroName.gameObject.SetActive(true);
        _heroNick.gameObject.SetActive(true);
        _heroAttribute.gameObject.SetActive(true);
        _currentStarLink = _activeStarLink[rank-1];

        // One load per star slot. Each loaded star fills the next empty slot.
        for (int i=0; i<_currentStarLink.transform.childCount; i++)
        {
            StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine( _starBundleName, _starAssetName, InstanceStar, SafeInstantiater.InstantiateType.UI, true, ABLoadingType.Lobby));
        }

        string modelName = ClientTableDataBaseDefine.Hero.GetStringColumn(heroId, FieldHero.FIELD.MODEL_PREFAB, false);

        ClientGameDefine.GetUnitAttributeSprite(heroId, _heroAttribute, "Lobby_attribute_large_0");
        ClientGameDefine.GetUnitTitle(heroId, modelName, _heroNick);
         _heroName.text = Localization.Get(modelName);

        // Bundles of the previous hero display are unloaded before the new model is requested.
        if (ISingletonDontDestroy<AssetBundleManager>.Instance != null)
        {
            ISingletonDontDestroy<AssetBundleManager>.Instance.UnloadAssetBundleList(ABLoadingType.HeroDisplay, false);
        }

        if (_spawnedHero != null)
        {
            Destroy(_spawnedHero);
            _spawnedHero = null;
        }

        // Shows the wait indicator, which InstanceModel hides again.
        OnLoadHeroModel(heroId);
    }

    bool InstanceStar(Object obj, string abName)
    {
        GameObject go = obj as GameObject;
        Transform starTransform = go.transform;
        int i = 0;

        // Finds the first slot with no star and moves the star under it, keeping its local
        // position, rotation and scale.
        for (i=0; i< _currentStarLink.transform.childCount; i++)
        {
            if (_currentStarLink.transform.GetChild(i).childCount == 0)
            {
                Vector3 position = starTransform.localPosition;
                Quaternion rotation = starTransform.localRotation;
                Vector3 scale = starTransform.localScale;
                starTransform.parent = _currentStarLink.transform.GetChild(i);
                starTransform.localPosition = position;
                starTransform.localRotation = rotation;
                starTransform.localScale = scale;
                break;
            }
        }

        // The link is shown when a star lands in the last slot. With 5 slots, the fifth star stops
        // the loop at i = 4.
        if (i == _currentStarLink.transform.childCount - 1)
        {
            _currentStarLink.SetActive(true);
        }

        return true;
    }

    public void Deactive()
    {
        if (_currentStarLink != null)
        {
            _currentStarLink.SetActive(false);
            // Only the stars under each slot are destroyed. The slot objects stay.
            for (int i = 0; i < _currentStarLink.transform.childCount; i++)
            {
                Transform childTransform = _currentStarLink.transform.GetChild(i);

                if (childTransform.childCount != 0)
                {
                    for (int j = 0; j < childTransform.childCount; j++)
                    {
                        Destroy(childTransform.GetChild(j).gameObject);
                    }
                }
            }

            _currentStarLink = null;
        }

        int childCount = _modelSpawnPoint.gameObject.transform.childCount;
        // Destroy runs at frame end, so stepping by index over the live count removes every child.
        for (int i = 0; i < _modelSpawnPoint.gameObject.transform.childCount; i++)
        {
            Transform child = _modelSpawnPoint.gameObject.transform.GetChild(i);
            Destroy(child.gameObject);
        }
    }

    public void OnLoadHeroModel(int heroUID)
    {
        string bundleName = ClientTableDataBaseDefine.Hero.GetStringColumn(heroUID, FieldHero.FIELD.BUNDLE_NAME, false);
        string displayModel = ClientTableDataBaseDefine.Hero.GetStringColumn(heroUID, FieldHero.FIELD.DISPLAY_MODEL, false);

        ISingletonDontDestroy<Main>.Instance.ShowWait();
        LoadUnitPrefab(bundleName, displayModel);
    }

    void LoadUnitPrefab(string bundleName, string displayModel)
    {
        StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, displayModel, InstanceModel, SafeInstantiater.InstantiateType.Hero, true, ABLoadingType.HeroDisplay));
    }

	/// <summary>
	/// Runs when the hero model has loaded. It replaces any model under the spawn point and
	/// positions the spawn point for this hero.
	/// </summary>
	bool InstanceModel(Object obj, string abName)
	{
        int childCount = _modelSpawnPoint.gameObject.transform.childCount;
        for (int i = 0; i < _modelSpawnPoint.gameObject.transform.childCount; i++)
        {
            Transform child = _modelSpawnPoint.gameObject.transform.GetChild(i);
            Destroy(child.gameObject);
        }

        _spawnedHero = (GameObject)obj;

        UnitDisplay UD = _spawnedHero.GetComponent<UnitDisplay>();

        if (_modelSpawnPoint != null)
        {
            if (firstSetting == false)
            {
                firstSetting = true;
                _oldPosition = _modelSpawnPoint.transform.localPosition;
                _oldRotation = _modelSpawnPoint.transform.localRotation.eulerAngles;
                UD.SetOldTransform(_oldPosition, _oldRotation, 1);
            }

            // Example: a base of (0, 1, 5) with a gacha cam position of (0.2, -0.1, z) gives (0.2,
            // 0.9, 5). The base z is kept.
            _modelSpawnPoint.transform.localPosition = new Vector3(_oldPosition.x + UD.gachaCamPosition_.x, _oldPosition.y  + UD.gachaCamPosition_.y, _oldPosition.z);
            _modelSpawnPoint.transform.eulerAngles = _oldRotation + UD.gachaCamRotation_;

            // Scaling waits in a coroutine until the display reports that it has loaded.
            StartCoroutine(LoadedAllCheck(UD));
        }

        if (UD != null)
        {
            UD.heroId = _heroId;
            UD.groupId = ClientTableDataBaseDefine.Hero.GetintColumn(_heroId, FieldHero.FIELD.BLOOD);

            // Coroutines cannot start on an inactive object, so the social animation plays only
            // while the popup is active.
            if (this.gameObject.activeSelf == true)
            {
                StartCoroutine(UD.PlaySocialAnimation(false, 10));
            }

            UD.spawnPoint_ = _modelSpawnPoint;
        }

        ISingletonDontDestroy<Main>.Instance.HideWait();
        // Loading the model moves the popup to the hero step and starts that step's effect.
        _currentStep = eBackgroundStat.heroActive;
        ActiveEffect();


        return true;
    }

    IEnumerator LoadedAllCheck(UnitDisplay display)
    {
        while (display.IsLoaded() == false)
        {
            yield return null;
        }

        while (display.IsLoadEnd() == false)
        {
            yield return null;
        }

        // Sets the model to 82% of its gacha scale. For example, a gachaScale_ of (1, 1, 1) gives
        // 0.82 on each axis.
        _spawnedHero.transform.localScale = display.gachaScale_ * 0.82f;
    }

    public void EndStarActive()
    {
        _endButton.SetActive(true);
        // Free and one-day draws hide the buy-again button. Every other type shows it.
        switch(_gachaType)
        {
            case ClientGameDefine.eGachaType.FreeGarnet:
            case ClientGameDefine.eGachaType.FreeFriend:
            case ClientGameDefine.eGachaType.OneDay:
                _oneMoreButton.SetActive(false);
                break;
            default:
                _oneMoreButton.SetActive(true);
                break;
        }
    }
    
    /// <summary>
    /// Only the step effect at the current step's index stays on. Every entry must be assigned.
    /// </summary>
    void ActiveEffect()
    {
        _startTime = Time.time;

        for (int i = 0; i < _stepEffectObject.Length; i++)
        {
            if (i == (int)_currentStep)
            {
                _stepEffectObject[i].SetActive(true);
            }
            else
            {
                _stepEffectObject[i].SetActive(false);
            }
        }
    }

    public void DisableAllStep()
    {
        for(int i = 0; i < _stepEffectObject.Length; i++)
        {
            _stepEffectObject[i].SetActive(false);
        }
    }

    bool InstanceBackground(Object obj, string abName)
    {
        Material material = obj as Material;
        _cameraScreenQuad.SetMaterial(material);
        ActiveEffect();
        return true;
    }

	void Update()
	{
        if (_currentStep == eBackgroundStat.cardAnimation)
        {
            // Fires once, when more than _cardAnimationTimer seconds have passed since the effect
            // started. For example, with a start at 10.0 and a 2.5 timer, it fires on the first
            // frame after 12.5.
            if (_startTime != 0f && Time.time > _startTime + _cardAnimationTimer)
            {
                _startTime = 0f;
                if (_cardAnimationEndCallBack != null)
                {
                    _cardAnimationEndCallBack();
                    _cardAnimationEndCallBack = null;
                }
            }
        }
    }
}
