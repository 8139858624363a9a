/*
 * Shows the result of a multi-hero gacha as a set of closed books that the player opens one by one
 * or all at once. ActiveConfirm sets the buy-again button from the gacha store table. It also
 * picks book, effect and sound assets for each hero by star rank and initialises one HeroGachaItem
 * per key with OpenCallBack. Each item calls OpenCallBack when its opening finishes. When the
 * count reaches the number of keys, the touch block is lifted and the button group replaces the
 * auto-open button. OnAutoOpen opens the remaining books in order, with a short delay between
 * them.
 */
using System.Collections;
using UnityEngine;

public class HeroGachaConfirm : MonoBehaviour
{
    public GameObject   _tenGachaObj;
    public HeroGachaItem[] _heroMiniInfo;
    public GameObject   _buttonGroup;
    public GameObject _autoOpenButton;
    public UILabel _oneMoreButtonLabel;
    public UISprite _oneMoreButtonIcon;

    public GameObject _bonusobject;

    /// <summary>
    /// Asset names are grouped by book grade (normal, unique and epic), which ActiveConfirm chooses
    /// by star rank.
    /// </summary>
    public string _normalBookBundleName             = string.Empty;
    public string _normalBookAssetName              = string.Empty;
    public string _normalBookEffectBundleName       = string.Empty;
    public string _normalBookEffectAssetName        = string.Empty;

    public string _uniqueBookBundleName             = string.Empty;
    public string _uniqueBookAssetName              = string.Empty;
    public string _uniqueBookEffectBundleName       = string.Empty;
    public string _uniqueBookEffectAssetName        = string.Empty;

    public string _epicBookBundleName               = string.Empty;
    public string _epicBookAssetName                = string.Empty;
    public string _epicBookEffectBundleName         = string.Empty;
    public string _epicBookEffectAssetName          = string.Empty;

    public string _normalOpenBundleName             = string.Empty;
    public string _normalOpenAssetName              = string.Empty;

    public string _uniqueOpenBundleName             = string.Empty;
    public string _uniqueOpenAssetName              = string.Empty;

    public string _epicOpenBundleName               = string.Empty;
    public string _epicOpenAssetName                = string.Empty;
    /// <summary>
    /// Only two opening sounds exist, so epic books reuse the unique sound.
    /// </summary>
    public string _uniqueOpenSoundBundleName        = string.Empty;
    public string _uniqueOpenSoundAssetName         = string.Empty;
    public string _normalOpenSoundBundleName        = string.Empty;
    public string _normalOpenSoundAssetName         = string.Empty;

    public string _idleAnimation                    = string.Empty;
    public string _actionAnimation                  = string.Empty;

    /// <summary>
    /// Keys of the current draw. OpenProcess reads them, so ActiveConfirm must have stored them
    /// first.
    /// </summary>
    long[] _openHeroUniqueKeys;
    int _openCount;
    /// <summary>
    /// Counts the finished openings for the current draw. Each ActiveConfirm resets it.
    /// </summary>
    int _openCallBackCount;

    void OnEnable()
    {
        // Both buttons start hidden each time the panel is enabled. ActiveConfirm shows the
        // auto-open button afterwards.
        _buttonGroup.SetActive(false);
        _autoOpenButton.SetActive(false);
    }

    void OnDisable()
    {
        // Skipped when no Main instance exists.
        if (ISingletonDontDestroy<Main>.Instance == null)
            return;

        ISingletonDontDestroy<Main>.Instance.SetBlockBackKey(false);
    }

    /// <summary>
    /// Only the two ten-draw types are handled. Any other type returns before the panel is shown or
    /// the keys are stored.
    /// </summary>
    public void ActiveConfirm(long[] uniqueKeys, ClientGameDefine.eGachaType type)
    {
        _openCallBackCount = 0;

        switch (type)
        {
            case ClientGameDefine.eGachaType.TenGarnet:
                int materialValue = ClientTableDataBaseDefine.GachaStore.GetintColumn((int)type, FieldGachaStore.FIELD.PRICE_COST);
                TypeCOSTTYPE.COST_TYPE materialType = (TypeCOSTTYPE.COST_TYPE)ClientTableDataBaseDefine.GachaStore.GetintColumn((int)type, FieldGachaStore.FIELD.PRICE_TYPE);
                // The localized Purchase text takes the price as its format argument.
                _oneMoreButtonLabel.text = string.Format(Localization.Get("Purchase"), materialValue);
                _oneMoreButtonIcon.spriteName = ClientGameDefine.GetCommonAtlasCostTypeName(materialType);
                // The bonus marker shows only for the garnet draw.
                _bonusobject.SetActive(true);
                break;
            case ClientGameDefine.eGachaType.TenFriend:
                materialValue = ClientTableDataBaseDefine.GachaStore.GetintColumn((int)type, FieldGachaStore.FIELD.PRICE_COST);
                materialType = (TypeCOSTTYPE.COST_TYPE)ClientTableDataBaseDefine.GachaStore.GetintColumn((int)type, FieldGachaStore.FIELD.PRICE_TYPE);
                _oneMoreButtonLabel.text = string.Format(Localization.Get("Purchase"), materialValue);
                _oneMoreButtonIcon.spriteName = ClientGameDefine.GetCommonAtlasCostTypeName(materialType);
                _bonusobject.SetActive(false);
                break;
            default:
                return;
        }

        this.gameObject.SetActive(true);
        _openHeroUniqueKeys = uniqueKeys;
        _openCount = _openHeroUniqueKeys.Length;
        // Every item is hidden first, so that Init's SetActive(true) fires each item's OnEnable
        // again and starts its asset loads.
        for (int i = 0; i < _heroMiniInfo.Length; ++i)
        {
            _heroMiniInfo[i].gameObject.SetActive(false);
        }

        // Precondition: _heroMiniInfo has at least as many entries as there are keys.
        for (int i = 0; i < uniqueKeys.Length; ++i)
        {
            ServerStat serverStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(uniqueKeys[i]);
            // Rank 3 or below gets normal assets, rank 5 or above gets epic assets, and only rank
            // 4 gets unique assets. For example, rank 4 falls through to the else branch.
            if (serverStat.starRank <= 3)
            {
                _heroMiniInfo[i].Init(uniqueKeys[i], 1, serverStat.maxLevel, serverStat.starRank, _normalBookBundleName, _normalBookAssetName,
                                        _idleAnimation, _actionAnimation,
                                        _normalBookEffectBundleName, _normalBookEffectAssetName,
                                        _normalOpenBundleName, _normalOpenAssetName, _normalOpenSoundBundleName, _normalOpenSoundAssetName, OpenCallBack);
            }
            else if (serverStat.starRank >= 5)
            {
                _heroMiniInfo[i].Init(uniqueKeys[i], 1, serverStat.maxLevel, serverStat.starRank, _epicBookBundleName, _epicBookAssetName,
                                        _idleAnimation, _actionAnimation,
                                        _epicBookEffectBundleName, _epicBookEffectAssetName,
                                        _epicOpenBundleName, _epicOpenAssetName, _uniqueOpenSoundBundleName, _uniqueOpenSoundAssetName, OpenCallBack);
            }
            else
            {
                _heroMiniInfo[i].Init(uniqueKeys[i], 1, serverStat.maxLevel, serverStat.starRank, _uniqueBookBundleName, _uniqueBookAssetName,
                                        _idleAnimation, _actionAnimation,
                                        _uniqueBookEffectBundleName, _uniqueBookEffectAssetName,
                                        _uniqueOpenBundleName, _uniqueOpenAssetName, _uniqueOpenSoundBundleName, _uniqueOpenSoundAssetName, OpenCallBack);
            }
        }

        _tenGachaObj.SetActive(true);
        _buttonGroup.SetActive(false);
        _autoOpenButton.SetActive(true);
    }

    /// <summary>
    /// Called once per finished book. With 10 keys, the tenth call lifts the touch block and swaps
    /// the auto-open button for the button group.
    /// </summary>
    void OpenCallBack()
    {
        _openCallBackCount++;
        if (_openCallBackCount >= _openCount)
        {
            ISingletonDontDestroy<Main>.Instance.SetTouchBlock(false);
            _buttonGroup.SetActive(true);
            _autoOpenButton.SetActive(false);
        }
    }

    public void OnClose()
    {
        _tenGachaObj.SetActive(false);
        _buttonGroup.SetActive(false);

        this.gameObject.SetActive(false);
        // The auto-open button is shown again here, but OnEnable hides it again when the panel is
        // next activated.
        _autoOpenButton.SetActive(true);
        
        // Null until the first ActiveConfirm that reaches the key assignment.
        if (_openHeroUniqueKeys != null)
        {
            for (int i = 0; i < _openHeroUniqueKeys.Length; ++i)
            {
                _heroMiniInfo[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hidden at once so the sequence cannot be started twice from the button.
    /// </summary>
    public void OnAutoOpen()
    {
        _autoOpenButton.SetActive(false);
        StartCoroutine(OpenProcess());
    }

    /// <summary>
    /// Walks the items in key order. Opened items are skipped with no wait, and unopened ones are
    /// tapped 0.1 seconds apart, so 10 closed books take about a second to all start.
    /// </summary>
    IEnumerator OpenProcess()
    {
        int count = 0;
        while (count < _openHeroUniqueKeys.Length)
        {
            if (_heroMiniInfo[count].IsActive() == false)
            {
                _heroMiniInfo[count].OnClickBook();
                yield return new WaitForSeconds(0.10f);
            }
            ++count;
        }
    }
}
