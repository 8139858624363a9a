/*
 * Equipment row for the inventory lists. It switches between a filled view (_main) and an empty
 * placeholder (_empty) depending on whether the inherited Display succeeds, then fills level text,
 * grade stars and the attack-type mark from info_ and the equipment table. Every Display overload
 * ends in SetInfoData on success.
 */
using UnityEngine;

public class EquipmentSlot : InventoryItemSlot
{
    public GameObject       _main;
    public GameObject       _empty;
    public UILabel          itemEnchant_;
    /// <summary>
    /// The first grade-many sprites are shown, so the star count is capped at the array length.
    /// </summary>
    public UISprite[]       _itemStarRank   = new UISprite[6];
    public GameObject       lockObject_;
    public GameObject       selectObject_;
    /// <summary>
    /// Grade read from the equipment table in SetInfoData.
    /// </summary>
    protected int           starRank;

    public UISprite attributeMark;

    private long ownerHeroUniqueKey = 0;
    public long OwnerHeroUniqueKey
    {
        get
        {
            return ownerHeroUniqueKey;
        }
        set
        {
            ownerHeroUniqueKey = value;
        }
    }

    private int equipSlot = 0;
    public int EquipSlot
    {
        get
        {
            return equipSlot;
        }
        set
        {
            equipSlot = value;
        }
    }

    protected int level;
    protected int maxLevel;


    /// <summary>
    /// Resets to the empty look: level and stars hidden, _main off, _empty on when present.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        if (null != itemEnchant_)
            itemEnchant_.gameObject.SetActive(false);

        if (null != _itemStarRank)
        {
            for (int i = 0; i < _itemStarRank.Length; ++i)
            {
                _itemStarRank[i].gameObject.SetActive(false);
            }
        }

        _main.SetActive (false);

        if (_empty != null)
        {
            _empty.SetActive(true);
        }
    }

    /// <summary>
    /// On base failure the empty placeholder is shown and false returned.
    /// </summary>
    public override bool Display(ItemDataManager.ItemInfo info, bool grayCheck = false)
    {
        if(false == base.Display(info, grayCheck))
        {
            _main.SetActive (false);

            if(_empty != null)
            {
                _empty.SetActive(true);
            }

            return false;
        }

        _main.SetActive (true);
        if(_empty != null)
        { 
            _empty.SetActive(false);
        }

        SetInfoData();

        return true;
    }


    public override bool Display(int UID, bool grayCheck = false)
    {
        if (false == base.Display(UID, grayCheck))
        {
            _main.SetActive(false);

            if (_empty != null)
            {
                _empty.SetActive(true);
            }

            return false;
        }

        _main.SetActive(true);
        if (_empty != null)
        {
            _empty.SetActive(false);
        }

        SetInfoData();

        return true;
    }

    public bool Display(int UID, int _enchantLevel, bool grayCheck = false)
    {
        if (false == base.Display(UID, grayCheck))
        {
            _main.SetActive(false);

            if (_empty != null)
            {
                _empty.SetActive(true);
            }

            return false;
        }

        _main.SetActive(true);
        if (_empty != null)
        {
            _empty.SetActive(false);
        }

        SetInfoData();

        return true;
    }

    /// <summary>
    /// Shows the lock overlay and redraws the slot from its own info_.
    /// </summary>
    public bool LockDisplay()
    {
        lockObject_.SetActive(true);
        Display(false);

        return true;
    }

    public bool UnLockDisplay()
    {
        lockObject_.SetActive(false);
        Display(false);

        return true;
    }

    public void SelectDisplay(bool flag)
    {
        selectObject_.SetActive(flag);
    }


    /// <summary>
    /// Redraws the slot from a copied ItemInfo built from its own info_.
    /// </summary>
    public override bool Display(bool grayCheck = false)
    {
        ItemDataManager.ItemInfo data   = new ItemDataManager.ItemInfo();

        data.Copy(info_);

        return Display(data, grayCheck);
    }


    private void SetInfoData()
    {      
        if ( itemEnchant_ )
        {
            SetLevel(info_.level, (int)info_.limitLevel);
        }

        // With grade 3 and 6 sprites, sprites 0 to 2 are shown and 3 to 5 hidden.
        starRank = ClientTableDataBaseDefine.Equipment.GetintColumn(info_.uniqueID, FieldEquipment.FIELD.GRADE);

        for (int i = 0; i < _itemStarRank.Length; ++i)
        {
            if (starRank > i)
            {
                _itemStarRank[i].gameObject.SetActive(true);
            }
            else
            {
                _itemStarRank[i].gameObject.SetActive(false);
            }
        }

        attributeMark.spriteName = ClientGameDefine.GetEquipmentAttackTypeSprite(info_.uniqueID);
    }


    #region // ItemLevel
    /// <summary>
    /// Shows "level/max", e.g. 5/20, and hides the label when max is 0 or less.
    /// </summary>
    private void SetLevel(int _level, int _maxLevel)
    {
        if (itemEnchant_ == null)
            return;

        level = _level;
        maxLevel = _maxLevel;

        if (maxLevel > 0)
        {
            itemEnchant_.text = string.Format("{0}/{1}", _level, _maxLevel);
            itemEnchant_.gameObject.SetActive(true);
        }
        else
        {
            itemEnchant_.gameObject.SetActive(false);
        }
    }
    #endregion
}
