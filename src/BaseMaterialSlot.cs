/*
 * Shows a material icon in a UI slot from the data held in info_, which uniqueID reaches into. It
 * follows the same steps as the equipment slot but reads the material table. Each Display overload
 * calls Initialize to hide the icon, fills info_ and validates the ID. It then sets the sprite at
 * once if the atlas is loaded, or requests the atlas and finishes in GetMaterialCallBack.
 * Display(bool) redraws from a copy of info_, so the data survives Initialize.
 */
using UnityEngine;

public class BaseMaterialSlot : MonoBehaviour
{
    public UISprite itemIconSprite_;
    public UIButton itemButton;

    public ItemDataMaterialManager.ItemMaterialInfo info_ = new ItemDataMaterialManager.ItemMaterialInfo();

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


    void Start()
    {
        if (info_ == null)
            info_ = new ItemDataMaterialManager.ItemMaterialInfo();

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

    public virtual bool Display(ItemDataMaterialManager.ItemMaterialInfo info, bool grayCheck = false)
    {
        Initialize();

        if (info_ == null)
            info_ = new ItemDataMaterialManager.ItemMaterialInfo();

        info_.Copy(info);

        if (isValid() == false)
        {
            if (itemIconSprite_)
                itemIconSprite_.gameObject.SetActive(false);
            return false;
        }

        if (itemIconSprite_)
        {
            // The row's iconAtlasType column picks which atlas holds this material's icon.
            TypeATLAS.ATLAS atlasType = (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Material.GetintColumn(uniqueID, FieldMaterial.FIELD.iconAtlasType);

            UIAtlas atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(atlasType);

            if(atlas)
            {
                ClientGameDefine.GetMaterialSprite(uniqueID, itemIconSprite_);
                itemIconSprite_.gameObject.SetActive(true);
            }
            else
            {
                // Until the callback runs the icon stays hidden, yet Display still returns true.
                ISingletonDontDestroy<AtlasManager>.Instance
                    .LoadAtlas(atlasType, ABLoadingType.Lobby, new ABFunctionTDBID(this.GetMaterialCallBack));
            }
        }

        return true;
    }
    
    // Unique ID 정보 단독으로 단순 정보 Display 
    // (구매 UI 처럼 서버나 Manager 에 저장하는 ItemMaterialInfo 정보와 무관한!! UI Display 에 사용)
    public virtual bool Display(int UID, bool grayCheck = false)
    {
        Initialize();

        if (info_ == null)
            info_ = new ItemDataMaterialManager.ItemMaterialInfo();

        // Only the ID is set here, for display without a stored material record; the other info_
        // fields keep what Initialize left.
        info_.uniqueID = UID;

        if (itemIconSprite_ == null)
            return false;

        if (isValid() == false)
        {
            itemIconSprite_.gameObject.SetActive(false);
            return false;
        }

        if (itemIconSprite_)
        {
            TypeATLAS.ATLAS atlasType = (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Material.GetintColumn(uniqueID, FieldMaterial.FIELD.iconAtlasType);

            UIAtlas atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(atlasType);

            if(atlas)
            {
                ClientGameDefine.GetMaterialSprite(uniqueID, itemIconSprite_);
                itemIconSprite_.gameObject.SetActive(true);
            }
            else
            {
                ISingletonDontDestroy<AtlasManager>.Instance
                    .LoadAtlas(atlasType, ABLoadingType.Lobby, new ABFunctionTDBID(this.GetMaterialCallBack));
            }
        }

        return true;
    }

    public bool GetMaterialCallBack(UnityEngine.Object obj, int tdbId)
    {
        // A destroyed slot compares equal to null under Unity's == operator, so a callback that
        // arrives late stops here.
        if(this == null)
            return false;

        if(obj == null)
            return false;

        // uniqueID is read when the callback fires, so the most recent Display call decides which
        // icon is shown.
        ClientGameDefine.GetMaterialSprite(this.uniqueID, this.itemIconSprite_);
        itemIconSprite_.gameObject.SetActive(true);

        return true;
    }

    public virtual bool Display(bool grayCheck = false)
    {
        // A copy is needed because Display runs Initialize on info_ before copying from its
        // argument; passing info_ itself would copy from info_ after Initialize had already run on
        // it.
        ItemDataMaterialManager.ItemMaterialInfo info = new ItemDataMaterialManager.ItemMaterialInfo();
        info.Copy(info_);
        return Display(info, grayCheck);
    }


    public bool isValid()
    {
        if (info_ == null)
            return false;

        return ClientTableDataBaseDefine.Material.Check(info_.uniqueID);
    }

    /// <summary>
    /// With no UIWidget on the GameObject the ref arguments keep their incoming values, which are
    /// zeros when SetScaleBySize calls this.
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

        // Example: a widget of 120x120 with a target of 84x84 gives scale 0.7 on both axes.
        float xScale = _width / width;
        float yScale = _height / height;

        Vector3 scale = new Vector3(xScale, yScale, 1f);

        this.gameObject.transform.localScale = scale;
    }
}
