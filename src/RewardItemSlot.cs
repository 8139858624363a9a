/*
 * Shows one reward in a slot: an icon picked by reward type and id, with an optional count, and
 * for heroes an attribute mark and a row of stars. Display resets the slot through Initialize,
 * rejects unknown items, and then draws the icon. Equipment, material and hero icons use the atlas
 * named in their table row: if that atlas is already loaded the sprite is set at once, otherwise
 * the atlas is loaded with a callback. Currency rewards use fixed sprites from the lobby atlas.
 * The Count setter and SetMaterialShortcutCount both write the same count label.
 */
using UnityEngine;
using static ClientTableDataBaseDefine;

public class RewardItemSlot : BaseItemSlot
{
    public UILabel countLabel;
    /// <summary>
    /// Both star arrays get one slot per star rank up to the STAR_RANK_6 enum value.
    /// </summary>
    public UISprite[] starRank = new UISprite[TypeSTATEVALUESTAR.STATE_VALUE_STAR.STAR_RANK_6];
    public UISprite[] starRankBackground = new UISprite[TypeSTATEVALUESTAR.STATE_VALUE_STAR.STAR_RANK_6];
    public UISprite rankSprite;
    public UISprite selectedFrame;
    public UISprite disableSprite;
    public UISprite attributeMark;

    protected int count;

    public TypeREWARDTYPE.REWARD_TYPE Type { get; set; }

    /// <summary>
    /// Hides the hero icon, count label, attribute mark and all star sprites, skipping unassigned
    /// ones, so each Display starts from a blank slot.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        if (heroIconSprite_ != null)
            heroIconSprite_.gameObject.SetActive(false);

        if (countLabel != null)
            countLabel.gameObject.SetActive(false);

        if (attributeMark != null)
            attributeMark.gameObject.SetActive(false);

        if (starRank != null)
        {
            for (int i = 0; i < starRank.Length; ++i)
            {
                if (starRank[i] != null)
                {
                    starRank[i].gameObject.SetActive(false);
                }
            }
        }

        if (starRankBackground != null)
        {
            for (int i = 0; i < starRankBackground.Length; ++i)
            {
                if (starRankBackground[i] != null)
                {
                    starRankBackground[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Equipment and material ids must exist in their tables; HERO and any type in the HERO to
    /// PUZZLE enum range pass without a table check; any other type is rejected.
    /// </summary>
    bool IsValid(TypeREWARDTYPE.REWARD_TYPE _type, int _itemID)
    {
        if (TypeREWARDTYPE.REWARD_TYPE.EQUIPMENT == _type)
        {
            if (Equipment.Check(_itemID) == false)
                return false;
        }
        else if (TypeREWARDTYPE.REWARD_TYPE.MATERIAL == _type)
        {
            if (ClientTableDataBaseDefine.Material.Check(_itemID) == false)
                return false;
        }
        else if (TypeREWARDTYPE.REWARD_TYPE.HERO == _type)
        {
        }
        else if (TypeREWARDTYPE.REWARD_TYPE.HERO <= _type && TypeREWARDTYPE.REWARD_TYPE.PUZZLE >= _type)
        {
        }
        else
            return false;

        return true;
    }

    public bool Display(TypeREWARDTYPE.REWARD_TYPE _type, int _itemID, bool grayCheck = false)
    {
        Initialize();
        uniqueID = _itemID;
        Type = _type;

        if (IsValid(_type, _itemID) == false)
        {
            // An invalid reward hides the whole slot and returns false so the caller can skip it.
            gameObject.SetActive(false);
            itemIconSprite_.gameObject.SetActive(false);

            return false;
        }

        if (_type == TypeREWARDTYPE.REWARD_TYPE.EQUIPMENT)
        {
            // The table column gives which atlas holds the icon, so icons are spread across
            // atlases that may not be loaded yet.
            TypeATLAS.ATLAS equipmentAtlasType = (TypeATLAS.ATLAS)Equipment.GetintColumn(uniqueID, FieldEquipment.FIELD.ICONATLASTYPE);
            UIAtlas atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(equipmentAtlasType);

            // The atlas load uses the Lobby loading type, and the callback sets the sprite later,
            // once the atlas is loaded.
            if (atlas != null)
                ClientGameDefine.GetEquipmentSprite(uniqueID, itemIconSprite_);
            else
                ISingletonDontDestroy<AtlasManager>.Instance.LoadAtlas(equipmentAtlasType, ABLoadingType.Lobby, GetEquipmentIconCallBack);
        }
        else if (_type == TypeREWARDTYPE.REWARD_TYPE.MATERIAL)
        {
            TypeATLAS.ATLAS materialAtlasType = (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Material.GetintColumn(uniqueID, FieldMaterial.FIELD.ICONATLASTYPE);
            UIAtlas atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(materialAtlasType);

            if (atlas != null)
                ClientGameDefine.GetMaterialSprite(uniqueID, itemIconSprite_, grayCheck);
            else
                ISingletonDontDestroy<AtlasManager>.Instance.LoadAtlas(materialAtlasType, ABLoadingType.Lobby, GetMaterialIconCallBack);
        }
        else if (_type == TypeREWARDTYPE.REWARD_TYPE.HERO)
        {
            TypeATLAS.ATLAS heroAtlasType = (TypeATLAS.ATLAS)Hero.GetintColumn(uniqueID, FieldHero.FIELD.ICONATLASTYPE);
            UIAtlas atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(heroAtlasType);

            if (atlas != null)
                ClientGameDefine.GetHeroSprite(uniqueID, heroIconSprite_);
            else
                ISingletonDontDestroy<AtlasManager>.Instance.LoadAtlas(heroAtlasType, ABLoadingType.Lobby, GetHeroIconCallBack);

            // Hero rewards need attributeMark assigned, since it is shown without a null check.
            ClientGameDefine.GetUnitAttributeSprite(uniqueID, attributeMark, "Lobby_attribute_large_0");
            attributeMark.gameObject.SetActive(true);

            // The grade is passed as the lit star count and the star level as maxRank. Example:
            // grade 3, star level 5 lights stars 0 to 2, shows backgrounds 3 and 4 and hides the
            // rest.
            int nRank = Hero.GetintColumn( uniqueID, FieldHero.FIELD.GRADE );
            int nStarCount = Hero.GetintColumn( uniqueID, FieldHero.FIELD.STARLEVEL );
            ShowStarRank( nRank, nStarCount );
        }
        else if (_type == TypeREWARDTYPE.REWARD_TYPE.GOLD)
        {
            itemIconSprite_.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.LOBBY);
            itemIconSprite_.spriteName = "Lobby_big_icon_gold";
        }
        else if (_type == TypeREWARDTYPE.REWARD_TYPE.RUBY)
        {
            itemIconSprite_.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.LOBBY);
            itemIconSprite_.spriteName = "Lobby_big_icon_garnet";
        }
        else if (_type == TypeREWARDTYPE.REWARD_TYPE.CASH)
        {
            itemIconSprite_.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.LOBBY);
            itemIconSprite_.spriteName = "Lobby_big_icon_freegarnet";
        }
        else if (_type == TypeREWARDTYPE.REWARD_TYPE.DIA)
        {
            itemIconSprite_.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.LOBBY);
            itemIconSprite_.spriteName = "Lobby_big_icon_crystal";
        }
        else if (_type == TypeREWARDTYPE.REWARD_TYPE.FRIENDSHIP)
        {
            itemIconSprite_.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.LOBBY);
            itemIconSprite_.spriteName = "Lobby_big_icon_friendship_point";
        }
        else if (_type == TypeREWARDTYPE.REWARD_TYPE.ARENA)
        {
            itemIconSprite_.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.LOBBY);
            itemIconSprite_.spriteName = "Lobby_big_icon_arena_coin";
        }
        else if (_type == TypeREWARDTYPE.REWARD_TYPE.PUZZLE)
        {
            itemIconSprite_.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.LOBBY);
            itemIconSprite_.spriteName = "Lobby_big_icon_mandolin";
        }

        // Heroes draw into heroIconSprite_ and every other type into itemIconSprite_, so only the
        // icon that was set is turned on.
        if (_type == TypeREWARDTYPE.REWARD_TYPE.HERO)
            heroIconSprite_.gameObject.SetActive(true);
        else
            itemIconSprite_.gameObject.SetActive(true);

        gameObject.SetActive(true);

        return true;
    }

    /// <summary>
    /// The label text is always updated, but it is shown only for counts above zero; 0 or a
    /// negative value hides it.
    /// </summary>
    public int Count
    {
        get { return count; }
        set
        {
            count = value;
            if (countLabel != null)
            {
                countLabel.text = count.ToString();

                if (count > 0)
                    countLabel.gameObject.SetActive(true);
                else
                    countLabel.gameObject.SetActive(false);
            }
        }
    }

    public void SetDisable(bool _disable)
    {
    }

    /// <summary>
    /// Shows the holding and required amounts as text, e.g. 3 and 10 give "3/10", along with the
    /// selected frame; both sprites must be assigned.
    /// </summary>
    public void SetMaterialShortcutCount(bool _show, int _holdingCount = 0, int _requireCount = 0)
    {
        if (_show)
        {
            selectedFrame.gameObject.SetActive(true);
            countLabel.gameObject.SetActive(true);
            countLabel.text = _holdingCount.ToString() + "/" + _requireCount.ToString();
        }
        else
        {
            selectedFrame.gameObject.SetActive(false);
            countLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A count above STAR_RANK_6 returns early and leaves the stars as they were. Star i is lit
    /// when i is below count, and background i is shown only when count is at most i and i is below
    /// maxRank, marking unearned slots up to maxRank. Every array element must be assigned.
    /// </summary>
    void ShowStarRank(int count, int maxRank = (int)TypeSTATEVALUESTAR.STATE_VALUE_STAR.STAR_RANK_6)
    {
        if (TypeSTATEVALUESTAR.STATE_VALUE_STAR.STAR_RANK_6 < count)
            return;

        for( int i = 0; i < starRank.Length; ++i )
        {
            if( count > i )
            {
                starRank[i].gameObject.SetActive(true);       
            }
            else
            {
                starRank[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < starRankBackground.Length; ++i)
        {
            if (count > i || maxRank <= i)
            {
                starRankBackground[i].gameObject.SetActive(false);
            }
            else
            {
                starRankBackground[i].gameObject.SetActive(true);
            }
        }
    }
}
