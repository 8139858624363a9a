/*
 * Shows a used/max slot counter for one inventory kind (hero, equipment or material), picked by
 * _invenType. Awake reads both counts from the matching singleton manager. Update re-reads them
 * every frame and rewrites the label, so the text follows changes made elsewhere. The extension
 * button opens a two-button notice, and its confirm action opens the store's inventory-expansion
 * tab.
 */
using UnityEngine;

public class InvenCounter : MonoBehaviour {
    public enum InvenType
    {
        Hero = 0, 
        Equipment = 1, 
        Material = 2
    }

    /**********************
        Public Field
    **********************/
    // 보유수/최대보유수 Label
    public UILabel _currentCountLabel;
    // 인벤 타입
    public InvenType _invenType;
    // 이 컴포넌트가 붙은 페이지 오브젝트(LobbyHome객체에서 관리 및 NaviBar설정에 필요)
    public GameObject _currentPageObj;

    /**********************
        Private Field
    **********************/
    private int _maxCount;
    private int _currentCount;
    
    /// <summary>
    /// Seeds the cached counts before the first Update; _invenType must already be set, normally
    /// from the inspector.
    /// </summary>
    private void Awake()
    {
        switch(_invenType)
        {
            case InvenType.Hero:
                _maxCount = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetCurrentSlotCount();
                _currentCount = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUsedSlotCount();
                break;
            case InvenType.Equipment:
                _maxCount = ISingletonDontDestroy<ItemDataManager>.Instance.GetCurrentSlotCount();
                _currentCount = ISingletonDontDestroy<ItemDataManager>.Instance.GetUsedSlotCount();
                break;
            case InvenType.Material:
                _maxCount = ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetCurrentSlotCount();
                _currentCount = ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetUsedSlotCount();
                break;
        }
    }

    /// <summary>
    /// Runs every frame and needs _currentCountLabel to be assigned. The cached counts change only
    /// when either one differs from the manager's value, but the label is rewritten every frame
    /// regardless.
    /// </summary>
    private void Update()
    {
        switch (_invenType)
        {
            case InvenType.Hero:
                if (_maxCount != ISingletonDontDestroy<AcquiredUnitList>.Instance.GetCurrentSlotCount() ||
                    _currentCount != ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUsedSlotCount())
                {
                    _maxCount = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetCurrentSlotCount();
                    _currentCount = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUsedSlotCount();
                }
                break;
            case InvenType.Equipment:
                if (_maxCount != ISingletonDontDestroy<ItemDataManager>.Instance.GetCurrentSlotCount() ||
                    _currentCount != ISingletonDontDestroy<ItemDataManager>.Instance.GetUsedSlotCount())
                {
                    _maxCount = ISingletonDontDestroy<ItemDataManager>.Instance.GetCurrentSlotCount();
                    _currentCount = ISingletonDontDestroy<ItemDataManager>.Instance.GetUsedSlotCount();
                }
                break;
            case InvenType.Material:
                if (_maxCount != ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetCurrentSlotCount() ||
                    _currentCount != ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetUsedSlotCount())
                {
                    _maxCount = ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetCurrentSlotCount();
                    _currentCount = ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetUsedSlotCount();
                }
                break;
        }

        // Used count comes first, then the maximum: 12 used of 50 slots shows 12/50.
        _currentCountLabel.text = string.Format("{0}/{1}", _currentCount, _maxCount);
    }

    /// <summary>
    /// The message key depends on _invenType; for a value outside the three cases desc stays empty.
    /// </summary>
    public void OnClickExtensionBtn()
    {
        string desc = string.Empty;
        switch (_invenType)
        {
            case InvenType.Hero:
                desc = Localization.Get("msg_Hero_ExpandIvenSlot");
                break;
            case InvenType.Equipment:
                desc = Localization.Get("msg_Equipment_ExpandIvenSlot");
                break;
            case InvenType.Material:
                desc = Localization.Get("msg_Material_ExpandIvenSlot");
                break;
        }

        ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton,
            Localization.Get("Notice"),
            desc,
            null,
            null,
            OnClickConfirm, null);
       
    }
    void OnClickConfirm()
    {
        // Opens the store on the AddInventory tab, whichever inventory kind raised the popup.
        StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.AddInventory);
    }
}
