/*
 * Shows an equipment icon for one item in a UI slot, keeping the item's data in info_, which
 * uniqueID and uniqueKey read and write through. Each Display overload first calls Initialize,
 * which hides the icon. It then fills info_ and checks the ID against the equipment table. Next it
 * either sets the sprite at once or asks AtlasManager to load the icon atlas and finishes in a
 * callback. The callbacks read uniqueID when they run, so a later Display call made before the
 * load completes decides which icon appears. GetSize and SetScaleBySize stretch the slot to a
 * target pixel size.
 */
using UnityEngine;

public class BaseItemSlot : MonoBehaviour {
    public UISprite itemIconSprite_;
    public UISprite heroIconSprite_;
    public UIButton itemButton;

    /// <summary>
    /// Created when the field is initialized, so uniqueID and uniqueKey work before Start; Start
    /// and each Display still recreate it if it was set to null.
    /// </summary>
    public ItemDataManager.ItemInfo info_ = new ItemDataManager.ItemInfo();

    public int uniqueID
    {
        get
        {
            return info_.uniqueID;
        }
        set
        {
            info_.uniqueID = value;
        }
    }

    //서버에서 사용할 아이디 정보 추가        
    public long uniqueKey
    {
        get
        {
            return info_.uniqueKey;
        }
        set
        {
            info_.uniqueKey = value;
        }
    }

    /// <summary>
    /// Falls back to a UISprite on this same GameObject when no icon sprite was assigned in the
    /// inspector.
    /// </summary>
    void Start()
    {
        if (info_ == null)
            info_ = new ItemDataManager.ItemInfo();

        if (itemIconSprite_ == null)
        {
            itemIconSprite_ = this.gameObject.GetComponent<UISprite>();
        }
    }


    public virtual void Initialize()
    {
        if (info_ != null)
            info_.Clear();

        if (itemIconSprite_ != null)
            itemIconSprite_.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns false and keeps the icon hidden when the copied ID is not in the equipment table.
    /// Otherwise it returns true, even while the atlas is still loading and the icon stays hidden.
    /// </summary>
    public virtual bool Display(ItemDataManager.ItemInfo info, bool grayCheck = false)
    {
        Initialize();

        if (info_ == null)
            info_ = new ItemDataManager.ItemInfo();

        info_.Copy(info);

        if (isValid() == false)
        {
            if (itemIconSprite_)
                itemIconSprite_.gameObject.SetActive(false);
            return false;
        }

        if (itemIconSprite_)
        {
            // The atlas type comes from the item's own row in the equipment table, so each item
            // can live in a different atlas.
            TypeATLAS.ATLAS atlasType = (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Equipment.GetintColumn(uniqueID, FieldEquipment.FIELD.iconAtlasType);

            UIAtlas atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(atlasType);

            if(atlas)
            {
                ClientGameDefine.GetEquipmentSprite(uniqueID, itemIconSprite_);
                itemIconSprite_.gameObject.SetActive(true);
            }
            else
            {
                // The icon stays hidden from Initialize until GetEquipmentIconCallBack runs after
                // the load.
                ISingletonDontDestroy<AtlasManager>.Instance
                    .LoadAtlas(atlasType, ABLoadingType.Lobby, new ABFunctionTDBID(this.GetEquipmentIconCallBack));
            }
        }
        
        return true;
    }

    
    public bool GetHeroIconCallBack(UnityEngine.Object obj, int tdbId)
    {
        // Unity's overloaded == reports a destroyed component as null, so a callback arriving
        // after the slot was destroyed does nothing and returns false.
        if(this == null)
            return false;

        if(obj == null)
            return false;

        ClientGameDefine.GetHeroSprite(this.uniqueID, this.heroIconSprite_);
        heroIconSprite_.gameObject.SetActive(true);

        return true;
    }

    public bool GetEquipmentIconCallBack(UnityEngine.Object obj, int tdbId)
    {
        if(this == null)
            return false;

        if(obj == null)
            return false;

        ClientGameDefine.GetEquipmentSprite(this.uniqueID, this.itemIconSprite_);
        itemIconSprite_.gameObject.SetActive(true);

        return true;
    }

    public bool GetMaterialIconCallBack(UnityEngine.Object obj, int tdbId)
    {
        if(this == null)
            return false;

        if(obj == null)
            return false;

        ClientGameDefine.GetMaterialSprite(this.uniqueID, this.itemIconSprite_);
        itemIconSprite_.gameObject.SetActive(true);

        return true;
    }
    
    // Unique ID 정보 단독으로 단순 정보 Display 
    // (구매 UI 처럼 서버나 Manager 에 저장하는 ItemInfo 정보와 무관한!! UI Display 에 사용)
    public virtual bool Display(int UID, bool grayCheck = false)
    {
        Initialize();

        if (info_ == null)
            info_ = new ItemDataManager.ItemInfo();

        // Only uniqueID is written, so the other info_ fields keep whatever Initialize left in
        // them.
        info_.uniqueID = UID;

        // Unlike the ItemInfo overload, a missing sprite makes this overload return false before
        // the table check.
        if (itemIconSprite_ == null)
            return false;

        if (isValid() == false)
        {
            itemIconSprite_.gameObject.SetActive(false);
            return false;
        }

        if (itemIconSprite_)
        {
            TypeATLAS.ATLAS atlasType = (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Equipment.GetintColumn(uniqueID, FieldEquipment.FIELD.iconAtlasType);

            UIAtlas atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(atlasType);

            if(atlas)
            {
                ClientGameDefine.GetEquipmentSprite(uniqueID, itemIconSprite_);
                itemIconSprite_.gameObject.SetActive(true);
            }
            else
            {
                ISingletonDontDestroy<AtlasManager>.Instance
                    .LoadAtlas(atlasType, ABLoadingType.Lobby, new ABFunctionTDBID(this.GetEquipmentIconCallBack));
            }
        }

        return true;
    }


    public virtual bool Display(bool grayCheck = false)
    {
        // This redraws from a copy of info_, since Initialize clears info_ before Copy runs.
        ItemDataManager.ItemInfo current = new ItemDataManager.ItemInfo();
        current.Copy(info_);
        return Display(current, grayCheck);
    }


    public bool isValid()
    {
        if (info_ == null)
            return false;

        // Validity depends only on the ID being present in the equipment table; no other info_
        // field is checked.
        return ClientTableDataBaseDefine.Equipment.Check(info_.uniqueID);
    }

    /// <summary>
    /// Leaves _width and _height unchanged when the GameObject has no UIWidget.
    /// </summary>
    public void GetSize(ref float _width, ref float _height)
    {
        UIWidget uiWidget = this.gameObject.GetComponent<UIWidget>();

        if(uiWidget == null)
            return;

        _width = uiWidget.localSize.x;
        _height = uiWidget.localSize.y;
    }

    public void SetScaleBySize(float _width, float _height)
    {
        float width = 0f;
        float height = 0f;

        this.GetSize(ref width, ref height);

        // Scale is the target size divided by the widget's own size: a 100x50 widget with target
        // 84x84 gets localScale (0.84, 1.68, 1).
        float xScale = _width / width;
        float yScale = _height / height;

        Vector3 scale = new Vector3(xScale, yScale, 1f);

        this.gameObject.transform.localScale = scale;
    }
}
