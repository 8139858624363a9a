/*
 * Drives one book in the gacha result set from closed book to revealed hero. Init stores the asset
 * names and callback, creates or reuses a hidden hero slot and activates the item. Activation
 * makes OnEnable load the opening effect into the slot and the book model under the pre-image. A
 * tap (OnClickBook) plays the opening sound and loads the book effect. Once the effect loads, the
 * action animation starts, and Update waits for it to end before showing the hero slot, clearing
 * the pre-image and calling back. _isOpened is the state the parent's auto-open reads, and
 * _isAction marks the wait for the animation.
 */
using UnityEngine;

public class HeroGachaItem : MonoBehaviour
{
    public delegate void OpenCallBack();

    /// <summary>
    /// Created lazily in Init and destroyed in OnDisable, so each enable cycle gets a fresh slot.
    /// </summary>
    HeroSlot _heroSlot;
    public GameObject _heroPrefab;

    public GameObject _preImage;
    public GameObject _button;

    /// <summary>
    /// Animation component of the loaded book model. Cleared once the reveal finishes.
    /// </summary>
    Animation _animationController;
    GameObject _openEffect;

    /// <summary>
    /// True from the effect load until the action animation ends. Update acts only while it is set.
    /// </summary>
    bool _isAction;
    bool _isOpened;

    string _idleAnimation               = string.Empty;
    string _actionAnimation             = string.Empty;

    string _bundleName                  = string.Empty;
    string _assetName                   = string.Empty;

    string _effectBundleName            = string.Empty;
    string _effectAssetName             = string.Empty;

    string _openBundleName              = string.Empty;
    string _openAssetName               = string.Empty;

    string _openSoundBundleName         = string.Empty;
    string _openSoundAssetName          = string.Empty;

    OpenCallBack _openCallBack          = null;

    public bool IsActive()
    {
        return _isOpened;
    }

    public void Init(long uniqueKey, int level, int maxLevel, int rank, string bookBundleName, string bookAssetName, string idleAnimation, string actionAnimation, string effectBundleName, string effectAssetName, string openBundleName, string openAssetName, string openSoundBundleName, string openSoundAssetName, OpenCallBack cb)
    {
        // Marked unopened; the tap marks it opened.
        _isOpened = false;
        // The stored callback is invoked once per reveal, from Update.
        _openCallBack = cb;
        if (_heroSlot == null)
        {
            _heroSlot = ClientGameDefine.CreateDynamicObject(_heroPrefab, this.transform, SafeInstantiater.InstantiateType.None).GetComponent<HeroSlot>();
        }
        // Offset in the item's local space. InstanceOpenEffect places its effect at the inverse
        // offset inside the slot.
        _heroSlot.transform.localPosition = new Vector3(-69, 76, 0);
        _heroSlot.Display(uniqueKey);
        // Hidden until the reveal. Its children, including the opening effect, stay hidden with
        // it.
        _heroSlot.gameObject.SetActive(false);

        _openBundleName = openBundleName;
        _openAssetName = openAssetName;

        _idleAnimation = idleAnimation;
        _actionAnimation = actionAnimation;

        _bundleName = bookBundleName;
        _assetName = bookAssetName;

        _effectBundleName = effectBundleName;
        _effectAssetName = effectAssetName;

        _openSoundBundleName = openSoundBundleName;
        _openSoundAssetName = openSoundAssetName;

        // Must come after the asset names are set, since activation runs OnEnable, which starts
        // the loads with those names.
        this.gameObject.SetActive(true);
    }

    void OnEnable()
    {
        // Both loads run in parallel, so either callback may arrive first. Both callbacks reach
        // into the _heroSlot that Init created.
        StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(_openBundleName, _openAssetName, InstanceOpenEffect, SafeInstantiater.InstantiateType.UI, true, ABLoadingType.Lobby));
        StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(_bundleName, _assetName, InstanceModel, SafeInstantiater.InstantiateType.UI, true, ABLoadingType.Lobby));
    }

    void OnDisable()
    {
        // Destroys the slot so the next Init builds a new one. The slot must exist when the item
        // is disabled.
        Destroy(_heroSlot.gameObject);
        _heroSlot = null;
    }
    
    bool InstanceOpenEffect(Object obj, string abName)
    {
        GameObject go = obj as GameObject;
        // Put on the UI_Effect layer instead of the item's own layer.
        ClientUtilityDefine.SetLayerRecursive(go.transform, LayerMask.NameToLayer("UI_Effect"));
        go.transform.parent = _heroSlot.transform;
        // (69, -76, 0) cancels the slot's (-69, 76, 0) offset, which centres the effect on the
        // item when the slot is unscaled.
        go.transform.localPosition = new Vector3(69, -76, 0);
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;
        return true;
    }

    bool InstanceModel(Object obj, string abName)
	{
        GameObject go = obj as GameObject;
        ClientUtilityDefine.SetLayerRecursive(go.transform, this.gameObject.layer);
        go.transform.parent = _preImage.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;

        _animationController = go.gameObject.GetComponent<Animation>();
        // The book idles until it is tapped.
        _animationController.Play(_idleAnimation);
        // If the book was tapped before its model arrived, the button stays hidden.
        if (!_isOpened)
        {
            _heroSlot.gameObject.SetActive(false);
            _button.SetActive(true);
        }
        return true;
    }

    public void OnClickBook()
    {
         _button.SetActive(false);
         // Set at the tap, before the effect has loaded.
         _isOpened = true;

        // The sound plays immediately, while the animation waits for the effect asset.
        ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB(_openSoundBundleName, _openSoundAssetName, SoundManager.SoundType.UI, this.gameObject);
        StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(_effectBundleName, _effectAssetName, InstanceEffect, SafeInstantiater.InstantiateType.UI, true, ABLoadingType.Lobby));
    }

    bool InstanceEffect(Object obj, string abName)
	{
        GameObject go = obj as GameObject;
        ClientUtilityDefine.SetLayerRecursive(go.transform, this.gameObject.layer);
        go.transform.parent = _preImage.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;

        // A tap before the model loaded leaves no controller, and Update then treats the animation
        // as already finished.
        if (_animationController != null)
        {
            _animationController.Play(_actionAnimation);
        }

        // The action starts only after the effect has loaded; auto-open reads _isOpened, which the
        // tap sets, so a book still loading its effect is not opened twice.
        _isAction = true;
        return true;
     }

	void Update()
	{
        if (_isAction)
        {
            // Checked every frame. A missing controller or a stopped action animation ends the
            // reveal.
            if (_animationController == null || _animationController.IsPlaying(_actionAnimation) == false)
            {
                _isAction = false;
                _heroSlot.gameObject.SetActive(true);
                int childCount = _preImage.gameObject.transform.childCount;
                // Destroy takes effect at frame end, so the child count stays the same through the
                // loop and every book and effect child is removed.
                for (int i = 0; i < _preImage.gameObject.transform.childCount; i++)
                {
                    Transform child = _preImage.gameObject.transform.GetChild(i);
                    Destroy(child.gameObject);
                }

                // Cleared together with the destroyed model it belonged to.
                _animationController = null;
                
                if (_openCallBack != null)
				{
					_openCallBack();
				}
            }
        }
	}
}
