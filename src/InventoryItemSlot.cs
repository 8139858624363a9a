/*
 * Base slot for rows that can be marked. The checked state is the active state of check_, and
 * SetChecked shows or hides check_, the type icon and the frame together, choosing sprites and
 * colours by ItemCheckType. SetSelected reuses the same frame for a highlight driven by its
 * TweenAlpha.
 */
using UnityEngine;

public class InventoryItemSlot : BaseItemSlot
{

    public bool IsChecked
    {
        get
        {
            // Reflects whatever SetChecked or Initialize last set on check_.
            return check_.activeSelf;
        }
    }

    public UISprite checkedType_;
    public GameObject check_;
    public GameObject newMark_;
    public UISprite checkFrame_;
    /// <summary>
    /// Styles used by SetChecked; None and Max show the mark objects without setting sprites or
    /// colours.
    /// </summary>
    public enum ItemCheckType
    {
        None,
        Disabled,
        Checked,
        Ordered,
        Max
    }

    /// <summary>
    /// Hides every mark object that is assigned; null references are skipped.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        if (checkedType_ != null)
            checkedType_.gameObject.SetActive(false);

        if (check_ != null)
            check_.gameObject.SetActive(false);

        if (null != newMark_)
            newMark_.gameObject.SetActive(false);

        if (null != checkFrame_)
            checkFrame_.gameObject.SetActive(false);
    }

    // 여기도 겉종은 Display(ItemDataManager.ItemInfo info ...) 임.
    // inventory uid 에 값을 넘겨주면 그곳에 있는 것.
    public void DisplayInventorySlot(int invenSlotIndex, bool grayCheck = false)
    {
        ItemDataManager.ItemInfo display_data   = new ItemDataManager.ItemInfo();

        ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(invenSlotIndex, ref display_data);

        // Items without an equipment table row reset the slot to empty instead of being displayed.
        if (!ClientTableDataBaseDefine.Equipment.Check(display_data.uniqueID))
        {            
            Initialize();
            return;
        }

        Display(display_data, grayCheck);

    }

    // 장비장착, 장비판매 창에서 체크를 위해 사용.
    public void SetChecked(bool enable, ItemCheckType checkType = ItemCheckType.None, int _number = 0)
    {
        if (check_ == null)
            return;

        // All three objects follow enable; when disabling, sprites and colours are left as they
        // were.
        check_.SetActive(enable);
        checkedType_.gameObject.SetActive(enable);
        checkFrame_.gameObject.SetActive(enable);

        if (false == enable)
            return;

        switch (checkType)
        {
            case ItemCheckType.Disabled:
                {
                    checkedType_.spriteName = "Lobby_icon_prohibit";
                    checkFrame_.spriteName = "Common_frame_metal_r4_effect";
                    checkFrame_.color = Color.red;
                    checkedType_.color = Color.red;
                    break;
                }
            
            case ItemCheckType.Checked:
                {
                    checkedType_.spriteName = "Lobby_icon_check";
                    checkFrame_.spriteName = "Common_frame_metal_r4_effect";
                    checkedType_.color = Color.white;
                    checkFrame_.color = Color.white;
                    break;
                }

            case ItemCheckType.Ordered:
                {
                    // Two-digit number in the icon name: _number 3 gives Lobby_icon_03. Colours
                    // keep whatever an earlier Disabled or Checked call set.
                    checkedType_.spriteName = "Lobby_icon_" + string.Format("{0:D2}", _number);
                    checkFrame_.spriteName = "Lobby_default_frame_effect";
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Selecting restarts the frame's alpha tween from its beginning; deselecting hides the frame,
    /// stops the tween and resets the sprite colour to white. The frame is shared with SetChecked,
    /// so each can hide the other's frame.
    /// </summary>
    public void SetSelected(bool enable)
    {
        if (checkFrame_ == null)
            return;

        if (enable)
        {
            checkFrame_.gameObject.SetActive(true);
            TweenAlpha tweener = checkFrame_.GetComponent<TweenAlpha>();
            tweener.enabled = true;
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
        else
        {
            checkFrame_.gameObject.SetActive(false);
            TweenAlpha tweener = checkFrame_.GetComponent<TweenAlpha>();
            tweener.enabled = false;
            UISprite itemSprite = checkFrame_.GetComponent<UISprite>();
            itemSprite.color = Color.white;

        }
    }
}
