/*
 * Loads UI atlases from asset bundles on demand and caches each UIAtlas by its atlas type, on an
 * object kept across scenes. Bundle and atlas names come from the atlas table row for each type.
 * The hero, equipment and material helpers map owned units or items to atlas types through their
 * tables and pass each distinct type to LoadAtlas. LoadAtlas starts a coroutine whose InstancAtlas
 * callback fills the cache, so GetAtlas returns null until that callback has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class AtlasManager : ISingletonDontDestroy<AtlasManager>
{//UI图集管理器
    /// <summary>
    /// Cache of loaded atlases; a key can hold null if the loaded object had no UIAtlas component.
    /// </summary>
    Dictionary<TypeATLAS.ATLAS, UIAtlas> elements_ = new Dictionary<TypeATLAS.ATLAS, UIAtlas>();
    
	public AtlasManager()
	{

	}
    /// <summary>
    /// Preloads the chat face atlas, with no callback.
    /// </summary>
    void Awake()
    {
        LoadAtlas(TypeATLAS.ATLAS.HERO_CHATFACE, ABLoadingType.Atlas);
    }
    /// <summary>
    /// Returns an empty string when the type has no row in the atlas table (row id 0).
    /// </summary>
    private string  GetBundleName(TypeATLAS.ATLAS type)
    {
        int uniqueID = ClientTableDataBaseDefine.AtlasManager.GetUniqueID(type);
        if (uniqueID == 0)
            return string.Empty;
        return ClientTableDataBaseDefine.AtlasManager.GetStringColumn(uniqueID, FieldAtlasManager.FIELD.ABNAME, false);
    }
    private string GetAtlasName(TypeATLAS.ATLAS type)
    {
        int uniqueID = ClientTableDataBaseDefine.AtlasManager.GetUniqueID(type);
        return ClientTableDataBaseDefine.AtlasManager.GetStringColumn(uniqueID, FieldAtlasManager.FIELD.ATLASNAME, false);
    }
    
    /// <summary>
    /// Loads each distinct atlas type once, in first-seen order; e.g. heroes using types X, X, Y
    /// load X then Y and return 2. The count includes types that are skipped or already cached, and
    /// an empty list returns 0.
    /// </summary>
    public int LoadHeroAtlas(List<short> heroList, ABLoadingType abTag)
    {
        TypeATLAS.ATLAS l_type = TypeATLAS.ATLAS.HERO_MAIN_ATLAS;
        List<TypeATLAS.ATLAS> l_atlasTypeList = new List<TypeATLAS.ATLAS>();
        for (int i = 0; i < heroList.Count; i++)
        {
            l_type = (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Hero.GetintColumn(heroList[i], FieldHero.FIELD.ATLASTYPE);
            if (!l_atlasTypeList.Contains(l_type))
                l_atlasTypeList.Add(l_type);
        }
        for (int i = 0; i < l_atlasTypeList.Count; i++)
        {
            LoadAtlas(l_atlasTypeList[i] , abTag);
        }
        return l_atlasTypeList.Count;
    }

    /// <summary>
    /// Reads heroes from the acquired unit list, and passes the callback to every LoadAtlas call,
    /// so it may run once per distinct type.
    /// </summary>
    public int LoadHeroAtlas(ABLoadingType abTag,ABFunctionTDBID callBack = null)
    {
        List<ServerStat> heroList = new List<ServerStat>();
        ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUnitList(ref heroList);
        TypeATLAS.ATLAS l_type = TypeATLAS.ATLAS.HERO_MAIN_ATLAS;
        List<TypeATLAS.ATLAS> l_atlasTypeList = new List<TypeATLAS.ATLAS>();
        for (int i = 0; i < heroList.Count; i++)
        {
            l_type = (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Hero.GetintColumn(heroList[i].uniqueID, FieldHero.FIELD.ATLASTYPE);
            if (!l_atlasTypeList.Contains(l_type))
                l_atlasTypeList.Add(l_type);
        }
        for (int i = 0; i < l_atlasTypeList.Count; i++)
        {
            LoadAtlas(l_atlasTypeList[i], abTag, callBack);
        }
        return l_atlasTypeList.Count;
    }

    public int LoadEquipmentAtlas(ABLoadingType abTag, ABFunctionTDBID callBack = null)
    {
        List<ItemDataManager.ItemInfo> equ_list = new List<ItemDataManager.ItemInfo>();
        ISingletonDontDestroy<ItemDataManager>.Instance.GetItemList(ref equ_list);
        TypeATLAS.ATLAS l_type = TypeATLAS.ATLAS.HERO_MAIN_ATLAS;
        List<TypeATLAS.ATLAS> l_atlasTypeList = new List<TypeATLAS.ATLAS>();
        for (int i = 0; i < equ_list.Count; i++)
        {
            // Equipment uses its icon atlas column rather than an atlas type column.
            l_type = (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Equipment.GetintColumn(equ_list[i].uniqueID, FieldEquipment.FIELD.ICONATLASTYPE);//装备图集
            if (!l_atlasTypeList.Contains(l_type))
                l_atlasTypeList.Add(l_type);
        }
        for (int i = 0; i < l_atlasTypeList.Count; i++)
        {
            LoadAtlas(l_atlasTypeList[i], abTag,callBack);
        }
        return l_atlasTypeList.Count;
    }

    public int LoadMaterialAtlas(ABLoadingType abTag, ABFunctionTDBID callBack = null)
    {
        List<ItemDataMaterialManager.ItemMaterialInfo> material_list = new List<ItemDataMaterialManager.ItemMaterialInfo>();
        ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemList(ref material_list);
        TypeATLAS.ATLAS l_type = TypeATLAS.ATLAS.HERO_MAIN_ATLAS;
        List<TypeATLAS.ATLAS> l_atlasTypeList = new List<TypeATLAS.ATLAS>();
        for (int i = 0; i < material_list.Count; i++)
        {
            l_type = (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Material.GetintColumn(material_list[i].uniqueID, FieldMaterial.FIELD.ATLASTYPE);
            if (!l_atlasTypeList.Contains(l_type))
                l_atlasTypeList.Add(l_type);
        }
        for (int i = 0; i < l_atlasTypeList.Count; i++)
        {
            LoadAtlas(l_atlasTypeList[i], abTag, callBack);
        }
        return l_atlasTypeList.Count;
    }

    public void LoadAtlas(TypeATLAS.ATLAS atlasType,ABLoadingType abTag, ABFunctionTDBID callBack = null)
    {
        int uniqueID = ClientTableDataBaseDefine.AtlasManager.GetUniqueID(atlasType);
        // An unknown type loads nothing and never calls the callback.
        if (uniqueID == 0)
            return;
        
        // A cached null entry counts as not loaded, so the load is started again.
        if (elements_.ContainsKey(atlasType) && elements_[atlasType] != null )
        {
            // For a cached atlas, the callback runs before this method returns.
            if (callBack != null)
                callBack(elements_[atlasType], uniqueID);
            return;
        }
        
        string ab_name  = GetBundleName(atlasType);
        string name     = GetAtlasName(atlasType);
        if (callBack == null)
            StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(
                ab_name,
                name,
                new ABFunctionTDBID(InstancAtlas),
                uniqueID,
                SafeInstantiater.InstantiateType.UI,
                false,
                abTag
                ));
        else
        {
            // InstancAtlas is listed ahead of the caller's callback.
            List<ABFunctionTDBID> funcList = new List<ABFunctionTDBID>();
            funcList.Add(new ABFunctionTDBID(InstancAtlas));
            funcList.Add(callBack);
            StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(
                ab_name,
                name,
                funcList,
                uniqueID,
                SafeInstantiater.InstantiateType.UI,
                false,
                abTag
                ));
        }
    }
    /// <summary>
    /// Maps the atlas table row id back to its type and stores the object's UIAtlas. A null object
    /// returns false and leaves the cache unchanged; a non-GameObject makes the cast throw.
    /// </summary>
    public bool InstancAtlas(Object obj, int tdbUID)
    {
        if (obj == null)
            return false;
        TypeATLAS.ATLAS type = (TypeATLAS.ATLAS)ClientTableDataBaseDefine.AtlasManager.GetintColumn(tdbUID, FieldAtlasManager.FIELD.TYPE);

        GameObject go = (GameObject)obj;
        elements_[type] = go.GetComponent<UIAtlas>();

        return true;
    }
    public UIAtlas GetAtlas(TypeATLAS.ATLAS type)
    {
        // Returns null both for types never loaded and for entries stored as null.
        if (!elements_.ContainsKey(type))
            return null;
        return elements_[type];
    }

    protected override void OnDestroy()
    {
    }
}
