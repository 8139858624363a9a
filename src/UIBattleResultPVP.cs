/*
 * Runs the PVP battle result screen. A coroutine first hides its panels and loads a background
 * effect and the tier icon for the final score. On victory it then shows team portraits and three
 * star effects, and on either outcome it reveals the info window and may open a tier popup.
 * SetScore is expected to run before OnShow: it stores the final score and sets checkChangeRank,
 * which OnShow reads to choose a rank-up or rank-down message, and onFirstTierReward overrides
 * both. The tier icon arrives through a static BattleUI callback that is set only while
 * LoadPvpRankImage runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIBattleResultPVP : UIBattleResultBase
{
    public GameObject fxResult_Star;

    public GameObject infoWindow;
    public GameObject rewards;

    public Image rankImage;
    public Text  score;
    public Text  addScore;
    public Text  pvpCoin;

    /// <summary>
    /// When true, OnShow fills the tier popup with the first-achievement reward text and ignores
    /// checkChangeRank.
    /// </summary>
    public bool  onFirstTierReward { get; set;}

    /// <summary>
    /// Set by SetScore: 1 when the score rose into a different tier, -1 when it fell into one, and
    /// 0 otherwise, in which case OnShow opens no popup.
    /// </summary>
    public sbyte checkChangeRank { get; set; }

    public GameObject   rankUpWindow;
    public Image        rankUpImage;
    public Text         rankUpWindowTitle;
    public Text         rankUpContent;

    /// <summary>
    /// Final score stored by SetScore; OnShow uses it to load the tier icon and look up the tier
    /// row, and it stays 0 if SetScore was never called.
    /// </summary>
    private uint scoreResult = 0;

    /// <summary>
    /// OnShow treats the parent of the first star as the parent of the whole group and activates
    /// indices 0 to 2, so all three stars share one parent.
    /// </summary>
    public GameObject[] clearStars      = new GameObject[3];

    /// <summary>
    /// Indexed by team slot 0 to 4 in SetMyTeamUnitsUI.
    /// </summary>
    public HeroFaceIcon[]   heroPortrait    = new HeroFaceIcon[5];

    /// <summary>
    /// OnShow calls this with false first, so the info window, tier popup and stars all start
    /// hidden.
    /// </summary>
    public void Show(bool _enable)
    {        
        infoWindow.SetActive(_enable);

        rankUpWindow.gameObject.SetActive(_enable);

        for (int i = 0; i < clearStars.Length; i++)
            clearStars[i].SetActive(_enable);
    }

    /// <summary>
    /// The prefab's local position is read before instantiating so the copy lands at the same local
    /// offset under this transform, and sibling index 1 places it before later siblings in draw
    /// order. Returns false only when nothing was loaded, and true even if instantiation produced
    /// nothing.
    /// </summary>
    protected override bool CallbackLoadBGEffect(Object _obj, string _abName)
    {
        if (_obj == null)
            return false;

        Vector3 _position = ((GameObject)_obj).transform.localPosition;

        GameObject _instantiation = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(_obj, SafeInstantiater.InstantiateType.None) as GameObject;
        if (_instantiation)
        {
            bgEffect = _instantiation.GetComponent<BattleResultBGEffect>();
            bgEffect.transform.SetParent(transform);
            bgEffect.transform.SetSiblingIndex(1);
            bgEffect.transform.localPosition    = _position;
            bgEffect.transform.localScale       = Vector3.one;
        }
        return true;        
    }

    public override IEnumerator OnShow()
    {        
        Show(false);

        // The star group is taken from the first star's parent before hiding, because on victory
        // that parent is moved to the effect canvas as a whole.
        Transform _starGroup = clearStars[0].transform.parent;
        _starGroup.gameObject.SetActive(false);

        // Both loads finish before anything is revealed: the background variant depends on
        // victory, and the tier icon on scoreResult.
        yield return  StartCoroutine(DoLoadBGEffect(BattleController.isVictory));

        yield return StartCoroutine(LoadPvpRankImage(scoreResult));

        if (BattleController.isVictory)
        {
            SetMyTeamUnitsUI();

            _starGroup.gameObject.SetActive(true);
            // The group keeps its world placement while it is reparented. Its scale is then reset
            // to one and its layer copied from the effect canvas so it renders with that canvas.
            _starGroup.SetParent(BattleUI.Instance.GetLayerUIEffectCanvasTransform(), true);
            clearStars[0].transform.parent.localScale = Vector3.one;
            ClientGameDefine.Setlayer(_starGroup.gameObject, BattleUI.Instance.GetLayerUIEffectCanvasTransform().gameObject.layer);
           
            for (int i = 0; i < 3; i++)
            {
                if(i == 0)
                    clearStars[i].SetActive(true);
                else if(i == 1)
                    clearStars[i].SetActive(true);
                else if(i == 2)
                    clearStars[i].SetActive(true);

                // Each star gets its own effect instance as a child; the first star's effect is
                // placed differently and scaled larger (250) than the other two (200).
                GameObject   fx  = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(fxResult_Star, SafeInstantiater.InstantiateType.Effect) as GameObject;
                if (fx)
                {
                    fx.transform.SetParent(clearStars[i].transform);
                    if (i == 0)
                    {
                        fx.transform.localPosition = new Vector3(41f, -38f, 0f);
                        fx.transform.localScale = new Vector3(250f, 250f, 1f);
                    }
                    else
                    {
                        fx.transform.localPosition = new Vector3(34f, -32f, 0f);
                        fx.transform.localScale = new Vector3(200f, 200f, 1f);
                    }                    
                }
            }
            // Set after reparenting, so this offset is relative to the effect canvas.
            _starGroup.localPosition = new Vector3(0f, -82f, 0f);

            // The info window appears one second after the stars, and the coroutine then waits for
            // its alpha tween's duration so that any popup follows the fade-in.
            yield return new WaitForSeconds(1f);

            if (infoWindow)
            {
                infoWindow.SetActive(true);

                if (rewards)
                    rewards.SetActive(true);

                yield return new WaitForSeconds(infoWindow.GetComponent<UGUIAlphaTween>().duration);
            }
        }
        else
        {
            yield return new WaitForSeconds(1f);

            infoWindow.SetActive(true);

            if (rewards)
                rewards.SetActive(true);

            // On defeat the info window is activated here and its tween duration is read, so
            // infoWindow must be assigned.
            yield return new WaitForSeconds(infoWindow.GetComponent<UGUIAlphaTween>().duration);
        }

        // The menu buttons return after the info window on both outcomes.
        if (BattleUI.Instance)
            BattleUI.Instance.menuButtonsGroup.gameObject.SetActive(true);

        // At most one popup opens: first-tier reward first, otherwise a rank-up or rank-down
        // message; nothing opens when checkChangeRank is 0.
        if (rankUpWindow)
        {
            if (onFirstTierReward)
            {
                BattleUI.Instance.layerPopupCanvas.Show(true, true);
                // Passing false keeps the window's local layout under the popup canvas instead of
                // its world position.
                rankUpWindow.transform.SetParent(BattleUI.Instance.layerPopupCanvas.transform, false);
                rankUpWindow.SetActive(true);

                // The tier is looked up from the final score. If Check fails, the window still
                // opens, with whatever text it already held. The message is formatted with the
                // tier name and the two reward coin counts.
                int _uid = ClientTableDataBaseDefine.PVP_TIER_INFO.GetPvpTierUIDByScore(scoreResult);
                if (ClientTableDataBaseDefine.PVP_TIER_INFO.Check(_uid))
                {
                    rankUpWindowTitle.text = Localization.Get("First_Achive_Reward");

                    string _rankName    = Localization.Get(ClientTableDataBaseDefine.PVP_TIER_INFO.GetStringColumn(_uid, FieldPVPTIERINFO.FIELD.NAME, false));
                    int     _reward1    = ClientTableDataBaseDefine.PVP_TIER_INFO.GetIntColumn(_uid, FieldPVPTIERINFO.FIELD.REWARD_COIN_COUNT_1);
                    int     _reward2    = ClientTableDataBaseDefine.PVP_TIER_INFO.GetIntColumn(_uid, FieldPVPTIERINFO.FIELD.REWARD_COIN_COUNT_2);

                    string _msg = string.Format(Localization.Get("msg_Arena_First_Achive_Reward"), _rankName, _reward1, _reward2);
                    rankUpContent.text = _msg;
                }
            }
            else
            {
                // The rank-up and rank-down branches differ only in the localization key, and both
                // clear the title.
                if (checkChangeRank == 1)
                {
                    BattleUI.Instance.layerPopupCanvas.Show(true, true);
                    rankUpWindow.transform.SetParent(BattleUI.Instance.layerPopupCanvas.transform, false);
                    rankUpWindow.SetActive(true);
                    rankUpWindowTitle.text = string.Empty;

                    int _uid = ClientTableDataBaseDefine.PVP_TIER_INFO.GetPvpTierUIDByScore(scoreResult);
                    if (ClientTableDataBaseDefine.PVP_TIER_INFO.Check(_uid))
                    {
                        string _rankName = Localization.Get(ClientTableDataBaseDefine.PVP_TIER_INFO.GetStringColumn(_uid, FieldPVPTIERINFO.FIELD.NAME, false));

                        string _msg = string.Format(Localization.Get("msg_Arena_RankUP"), _rankName);
                        rankUpContent.text = _msg;
                    }
                }
                else if (checkChangeRank == -1)
                {
                    BattleUI.Instance.layerPopupCanvas.Show(true, true);
                    rankUpWindow.transform.SetParent(BattleUI.Instance.layerPopupCanvas.transform, false);
                    rankUpWindow.SetActive(true);
                    rankUpWindowTitle.text = string.Empty;

                    int _uid = ClientTableDataBaseDefine.PVP_TIER_INFO.GetPvpTierUIDByScore(scoreResult);
                    if (ClientTableDataBaseDefine.PVP_TIER_INFO.Check(_uid))
                    {
                        string _rankName = Localization.Get(ClientTableDataBaseDefine.PVP_TIER_INFO.GetStringColumn(_uid, FieldPVPTIERINFO.FIELD.NAME, false));

                        string _msg = string.Format(Localization.Get("msg_Arena_RankDown"), _rankName);
                        rankUpContent.text = _msg;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the popup canvas, if present, and the tier popup; the window stays parented to the
    /// popup canvas.
    /// </summary>
    public void  CloseRankUPWindow()
    {
        if (BattleUI.Instance.layerPopupCanvas)
            BattleUI.Instance.layerPopupCanvas.Show(false, true);

        if (rankUpWindow)
            rankUpWindow.SetActive(false);
    }

    /// <summary>
    /// Walks team slots 0 to 4 and skips empty slots and portraits without a showGroup; each
    /// remaining portrait gets the unit's face, attribute, star rank and level.
    /// </summary>
    public void SetMyTeamUnitsUI()
    {
        UnitBase _heroUnit = null;
        for (int i = 0; i < 5; i++)
        {
            _heroUnit = BattleController.GetBattleUnitToTeamArrayIdx(i, true);
            if (_heroUnit == null)
                continue;

            if (heroPortrait[i].showGroup)
            {
                heroPortrait[i].showGroup.SetActive(true);
                heroPortrait[i].faceIcon.sprite = _heroUnit.faceIcon;
                heroPortrait[i].SetUnitAttribute((int)_heroUnit.AttributeType);
                heroPortrait[i].SetStarRank(_heroUnit.starRank);
                heroPortrait[i].heroLevel.text = _heroUnit.level.ToString();
            }
        }
    }

    /// <summary>
    /// _score is the score before the battle and _scoreResult the score after. For example, 1200 to
    /// 1250 shows "+ 50" and sets checkChangeRank to 1 only if the two scores map to different tier
    /// UIDs, while 1250 to 1200 shows "- 50" and may set -1. Subtracting the smaller value from the
    /// larger keeps the uint from wrapping, and the reset to 0 first keeps an earlier result from
    /// carrying over.
    /// </summary>
    public void SetScore(uint _score, uint _scoreResult)
    {
        checkChangeRank = 0;
        this.scoreResult = _scoreResult;
        if(score)
            score.text = _scoreResult.ToString();

        uint _addScore = 0;
        if (_scoreResult > _score)
        {
            _addScore = _scoreResult - _score;
            if (addScore)
                addScore.text = string.Format("+ {0}", _addScore.ToString());

            int _scoreGradeUID = ClientTableDataBaseDefine.PVP_TIER_INFO.GetPvpTierUIDByScore(_score);
            int _scoreResultGradeUID = ClientTableDataBaseDefine.PVP_TIER_INFO.GetPvpTierUIDByScore(_scoreResult);

            if (_scoreGradeUID != _scoreResultGradeUID)
                checkChangeRank = 1;
        }
        else if (_scoreResult < _score)
        {
            _addScore = _score - _scoreResult;
            if (addScore)
                addScore.text = string.Format("- {0}", _addScore.ToString());

            int _scoreGradeUID = ClientTableDataBaseDefine.PVP_TIER_INFO.GetPvpTierUIDByScore(_score);
            int _scoreResultGradeUID = ClientTableDataBaseDefine.PVP_TIER_INFO.GetPvpTierUIDByScore(_scoreResult);

            if (_scoreGradeUID != _scoreResultGradeUID)
                checkChangeRank = -1;
        }
        else
        {
            if (addScore)
                addScore.text = string.Empty;
        }
    }

    /// <summary>
    /// Always shown as a gain; for example, 5 shows "+ 5".
    /// </summary>
    public void SetArenaCoin(uint _arenaCoin)
    {
        if (pvpCoin)
            pvpCoin.text = string.Format("+ {0}", _arenaCoin.ToString());
    }

    /// <summary>
    /// The callback is installed only for this load and cleared afterwards, so later tier-icon
    /// loads through BattleUI do not call back into this instance.
    /// </summary>
    public IEnumerator LoadPvpRankImage(uint _scoreResult)
    {
        BattleUI.callbackTierIconImageFunc = CallBackSetPvpRankImage;
        yield return StartCoroutine(BattleUI.LoadPvpRankImage(_scoreResult));
        BattleUI.callbackTierIconImageFunc = null;
    }

    /// <summary>
    /// Builds a sprite that covers the whole texture with a centered pivot and makes the image
    /// fully opaque; the popup's image reuses the same sprite. Returns false when rankImage is not
    /// assigned.
    /// </summary>
    private bool CallBackSetPvpRankImage(Object _obj, string _abName)
    {
        Texture2D _texture = (Texture2D)_obj;
        if (rankImage)
        {
            rankImage.sprite = Sprite.Create((Texture2D)_obj, new Rect(0, 0, _texture.width, _texture.height), new Vector2(0.5f, 0.5f));
            rankImage.color = new Color(1f, 1f, 1f, 1f);

            if (rankUpImage)
            {
                rankUpImage.sprite = rankImage.sprite;
                rankUpImage.color = new Color(1f, 1f, 1f, 1f);
            }
            return true;
        }
        return false;
    }
}
