/*
 * Hero portrait slot that adds a check overlay, a representative-hero mark and size-based scaling
 * to BaseHeroSlot. SetChecked shows or hides the check mark and frame and picks sprites per
 * HeroCheckType. The Effect type also loads a particle object, which InstanceCallBack parents to
 * the slot and which is destroyed on uncheck or redisplay. SetScaleBySize scales the whole slot to
 * a target size and then counter-scales and moves the widgets in fixedScaleWidgets toward their
 * pivot side. Awake records the check sprite's original position, and SetChecked restores it on
 * every call before the lock types shift it.
 */
using UnityEngine;

public class HeroSlot : BaseHeroSlot
{
    public UISprite checkedTypeSprite;
    public GameObject check_;
    public UISprite checkFrame_;
    public UISprite representMark_; //대표표시
    public bool IsTooltip;
    /// <summary>
    /// Last representCheck passed to Display. It stays false when representMark_ is missing,
    /// because Display returns before storing it.
    /// </summary>
    private bool _isRepresentCheck;
    public bool IsChecked { get { return check_.activeSelf; } }

    /// <summary>
    /// Effect instance loaded for HeroCheckType.Effect, kept so it can be destroyed on uncheck or
    /// redisplay.
    /// </summary>
    private GameObject _checkEffectObject;
    public string _checkEffectBundleName = string.Empty;
    public string _checkEffectAssetName = string.Empty;

    private HeroCheckType checkType = HeroCheckType.Default;

    public UIWidget[] fixedScaleWidgets;

	/// <summary>
	/// Local position of checkedTypeSprite captured in Awake, the base that the lock offsets are
	/// applied to.
	/// </summary>
	Vector3 origCheckPos;
	
    private void Awake()
    {
        if (checkedTypeSprite != null) origCheckPos = checkedTypeSprite.transform.localPosition;
    }
	
    public override void Initialize()
    {
        base.Initialize();

        if (checkedTypeSprite != null) checkedTypeSprite.gameObject.SetActive(false);
        if (check_ != null) check_.gameObject.SetActive(false);
        if (checkFrame_ != null) checkFrame_.gameObject.SetActive(false);
        if (representMark_ != null) representMark_.gameObject.SetActive(false);
    }

    public HeroCheckType GetCheckType()
    {
        return checkType;
    }
    
	/// <summary>
	/// If check_ is null nothing changes, not even the stored check type. Otherwise
	/// checkedTypeSprite and checkFrame_ are used without checks, so both must be assigned.
	/// </summary>
	public void SetChecked(bool enable, HeroCheckType _checkType = HeroCheckType.Default)
    {
        if (check_ == null)
        {
            return;
        }

        checkType = _checkType;

        // Unchecking destroys the effect instance; checking leaves an existing one in place.
        if (!enable && _checkEffectObject != null)
        {
            Destroy(_checkEffectObject);
            _checkEffectObject = null;
        }

        check_.SetActive(enable);
        checkedTypeSprite.gameObject.SetActive(enable);
        checkFrame_.gameObject.SetActive(enable);
		// Restoring the position first keeps the lock offset from building up over calls. For
		// example, an original x of 30 becomes 12 on every lock call, not 12, then -6.
		checkedTypeSprite.transform.localPosition = origCheckPos;


        // Sprites are assigned even when enable is false, so hidden objects still get the names
        // for this type.
        switch (checkType)
        {
            case HeroCheckType.Default:
                checkedTypeSprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.COMMON);
                checkedTypeSprite.spriteName = "Lobby_icon_check";
                checkFrame_.spriteName = "Common_frame_metal_r4_effect";
                break;

            case HeroCheckType.BlueTeam:
                checkedTypeSprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.COMMON);
                checkedTypeSprite.spriteName = "Lobby_frame_effect_check_1";
                checkFrame_.spriteName = "Lobby_frame_effect_1";
                break;

            case HeroCheckType.RedTeam:
                checkedTypeSprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.COMMON);
                checkedTypeSprite.spriteName = "Lobby_frame_effect_check_2";
                checkFrame_.spriteName = "Lobby_frame_effect_2";
                break;

            case HeroCheckType.BlueTeamLock:
                checkedTypeSprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.COMMON);
                checkedTypeSprite.spriteName = "Lobby_icon_lock_1";
                checkFrame_.spriteName = "Lobby_frame_effect_1";
				checkedTypeSprite.transform.localPosition += new Vector3(-18, 0, 0);
                break;

            case HeroCheckType.RedTeamLock:
                checkedTypeSprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.COMMON);
                checkedTypeSprite.spriteName = "Lobby_icon_lock_2";
                checkFrame_.spriteName = "Lobby_frame_effect_2";
				checkedTypeSprite.transform.localPosition += new Vector3(-18, 0, 0);
                break;

            case HeroCheckType.Effect:
                checkedTypeSprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.COMMON);
                checkedTypeSprite.spriteName = "Lobby_icon_check";
                checkFrame_.spriteName = "Common_frame_metal_r4_effect";
                // The effect loads only when checking an active object, since coroutines can't
                // start on an inactive one.
                if(enable && gameObject.activeSelf)
                    StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(
                        _checkEffectBundleName, _checkEffectAssetName, InstanceCallBack, SafeInstantiater.InstantiateType.UI, true, ABLoadingType.Lobby));
                break;
                              
            default:
                break;
        }

        // Resizes the sprite to the native size of whichever sprite was just chosen.
        checkedTypeSprite.MakePixelPerfect();
    }

    /// <summary>
    /// Places the loaded effect as a child at a fixed offset of (70, -80) with scale 720 and puts
    /// it on the UI_Effect layer.
    /// </summary>
    private bool InstanceCallBack(Object obj, string abName)
    {
        _checkEffectObject = obj as GameObject;
        _checkEffectObject.transform.parent = this.transform;
        _checkEffectObject.transform.localPosition = new Vector3(70f, -80f, 0f);
        _checkEffectObject.transform.localScale = new Vector3(720f, 720, 720);
        _checkEffectObject.transform.localRotation = Quaternion.identity;
        ClientGameDefine.Setlayer(_checkEffectObject, LayerMask.NameToLayer("UI_Effect"));
        return true;
    }



    public void Display(long uniqueKey, bool representCheck)
    {
        // Removing the old effect first stops it from staying on a slot that now shows another
        // hero.
        if (_checkEffectObject != null)
        {
            Destroy(_checkEffectObject);
            _checkEffectObject = null;
        }

        base.Display(uniqueKey);

        if (representMark_ == null) return;

        _isRepresentCheck = representCheck;

        // With representCheck true, the mark is turned on only when the key equals
        // AccountDataManager.RepresentHeroUniqueKey; otherwise this branch leaves it as it was.
        // That branch also forces the main object on and the empty object off.
        if (representCheck == false)
        {
            representMark_.gameObject.SetActive(false);
        }
        else
        {
            if (AccountDataManager.RepresentHeroUniqueKey == uniqueKey)
            {
                representMark_.gameObject.SetActive(true);
            }

            if(_mainObject != null)
                _mainObject.SetActive(true);

            if(_emptyObject != null)
                _emptyObject.SetActive(false);
        }
    }
    public bool isRepresentCheck()
    {
        return _isRepresentCheck;
    }

    public void ShowRepresentMark(bool enable)
    {
        if (representMark_ != null)
            representMark_.gameObject.SetActive(enable);
    }

    /// <summary>
    /// GetSize returns the current size, and the scale is target divided by current. For example,
    /// 100 by 100 sized to 80 by 80 sets scale (0.8, 0.8, 1). The slot scale is replaced, not
    /// multiplied, so the children get origScale divided by the new scale, here 1.25.
    /// </summary>
    public override void SetScaleBySize(float _width, float _height)
    {
        float w = 0f;
        float h = 0f;
        GetSize(ref w, ref h);

        float widgetScaleWidth = _width / w;
        float widgetScaleHeight = _height / h;

        Vector3 widgetScale = new Vector3(widgetScaleWidth, widgetScaleHeight, 1f);
        Vector3 origScale = base.gameObject.transform.localScale;

        base.gameObject.transform.localScale = widgetScale;

        SetChildTransBySize(widgetScaleWidth,widgetScaleHeight,origScale.x/widgetScaleWidth, origScale.y/widgetScaleHeight);
    }

    /// <summary>
    /// Widgets that are not labels take the inverse scale, which cancels the parent's scale, and
    /// their width and height are multiplied by the slot scale and truncated to int; e.g. width 50
    /// at 0.8 becomes 40. Labels keep their scale and size and are only moved.
    /// </summary>
    void SetChildTransBySize(float widgetScaleWidth, float widgetScaleHeight,float width, float height)
    {
        for (int i = 0; i < fixedScaleWidgets.Length; i++)
        {
            UIWidget widget = fixedScaleWidgets[i];
            Transform childTrans = widget != null ? widget.transform : null;

            if (widget != null)
            {
                if (childTrans.GetComponent<UILabel>() == null)
                {
                    childTrans.localScale = new Vector3(width, height, 1f);

                    widget.width = (int)(widget.width * widgetScaleWidth);
                    widget.height = (int)(widget.height * widgetScaleHeight);
                }
                Vector3 childTransPos = childTrans.localPosition;

                // Each coordinate moves by itself times the inverse factor; left and top pivots
                // add it, right and bottom subtract it. For example, TopLeft x -40 with factor
                // 1.25 becomes -90. Center and any pivot not listed are not moved.
                switch (widget.pivot)
                {
                    case UIWidget.Pivot.TopLeft:
                        childTransPos.x += childTransPos.x * width;
                        childTransPos.y += childTransPos.y * height;
                        childTrans.localPosition = childTransPos;
                        break;

                    case UIWidget.Pivot.Top:
                        childTransPos.y += childTransPos.y * height;
                        childTrans.localPosition = childTransPos;
                        break;

                    case UIWidget.Pivot.TopRight:
                        childTransPos.x -= childTransPos.x * width;
                        childTransPos.y += childTransPos.y * height;
                        childTrans.localPosition = childTransPos;
                        break;

                    case UIWidget.Pivot.Left:
                        childTransPos.x += childTransPos.x * width;
                        childTrans.localPosition = childTransPos;
                        break;

                    case UIWidget.Pivot.Right:
                        childTransPos.x -= childTransPos.x * width;
                        childTrans.localPosition = childTransPos;
                        break;

                    case UIWidget.Pivot.BottomLeft:
                        childTransPos.x += childTransPos.x * width;
                        childTransPos.y -= childTransPos.y * height;
                        childTrans.localPosition = childTransPos;
                        break;

                    case UIWidget.Pivot.Bottom:
                        childTransPos.y -= childTransPos.y * height;
                        childTrans.localPosition = childTransPos;
                        break;

                    case UIWidget.Pivot.BottomRight:
                        childTransPos.x -= childTransPos.x * width;
                        childTransPos.y -= childTransPos.y * height;
                        childTrans.localPosition = childTransPos;
                        break;
                }
            }
        }
    }
}
