/*
 * Drives one store item cell. InitItem reads the item's Store table row by its TDB number and
 * fills in the name, cost icon and value, and goods sprite. It also fills in the purchase-limit
 * and cooldown texts, and sets MyLockState when the item cannot be bought. The goods sprite comes
 * from one of two store atlases; if that atlas is not loaded yet, it is requested and
 * AtlasLoadDone finishes the sprite later. OnClick first checks MyLockState and then the result
 * code from IsValid. It either shows a shortage message through EnoughCurrency or opens the
 * expansion or buy popup. InitItem must run before OnClick, because MySpendType, MyTDBNumber,
 * isExpansionItem and is_StageKey are all set there.
 */
using UnityEngine;
using System;

public class StoreItemController : MonoBehaviour
{
	[SerializeField]
	private TypeSTORETAB.STORE_TAB MyTab;

	[SerializeField]
	private TypeSTOREPERIOD.STORE_PERIOD MyPeriod;

	[SerializeField]
	private float PeriodTime;

	[SerializeField]
	private ushort MyBuyCount;

	/// <summary>
	/// Store table row index for this cell, set by InitItem and read again by AtlasLoadDone and by
	/// the popups opened from OnClick.
	/// </summary>
	private ushort MyTDBNumber;

	/// <summary>
	/// CHARACTER, STORAGE and KEEP switch pricing to the slot-expansion table and route clicks to
	/// the expansion popup; NONE, the default, uses the Store cost columns.
	/// </summary>
	private TypeINVENEXPANSION.INVEN_EXPANSION isExpansionItem = TypeINVENEXPANSION.INVEN_EXPANSION.NONE;

	public UILabel ItemNameText;

	public UILabel ItemDescText;

	public UILabel ItemBuylimitText;

	public UILabel ItemBuyPeriodText;

	public UITexture GoodsTexture;

	public UISprite GoodsSprite;

	public GameObject LockedItem;

	public GameObject SpendBox;

	/// <summary>
	/// When true, OnClick only shows msg_Store_NotBuy. InitItem sets it when no expansion slot is
	/// left or a limited item is still cooling down.
	/// </summary>
	private bool MyLockState;

    /// <summary>
    /// Set in InitItem from the third cost type column; IsValid uses it to refuse purchase once
    /// mandolin has reached maxMandolin.
    /// </summary>
    private bool is_StageKey;

	/// <summary>
	/// Up to two costs for one purchase; IsValid checks the second pair only when SpendType2 is not
	/// NONE.
	/// </summary>
	private struct SpendType
	{
		public TypeCOSTTYPE.COST_TYPE SpendType1;

		public int SpendType1_Count;

		public TypeCOSTTYPE.COST_TYPE SpendType2;

		public int SpendType2_Count;
	}

	/// <summary>
	/// Values start at 1; GetBuffName maps each one to a sprite name.
	/// </summary>
	private enum TypeStoreItemBuffState
	{
		New = 1,
		Hot = 2,
		Sale = 3,
		Free = 4,
		None = 5
	}

	private StoreItemController.SpendType MySpendType;

	public UISprite Category_Image;

	public UISprite Category_Image_Garnet;

	public UISprite Buff_Image;

	private StoreItemController.TypeStoreItemBuffState ItemState;

	public UISprite ItemSpendType;

	public UILabel ItemSpendValue;

	public UISprite ItemBuffSprite;

	public UISprite ItemTypeSprite;

	/// <summary>
	/// Resets the lock flag and rebuilds the cell from the Store row GetTDBNumber. The steps run in
	/// order: cost, then goods sprite, then limit and cooldown text. The cooldown branch can relock
	/// the cell after the cost has been shown.
	/// </summary>
	public void InitItem(TypeSTORETAB.STORE_TAB GetTab, ushort GetTDBNumber)
	{
		this.MyLockState = false;
		this.MyTab = GetTab;
		this.MyTDBNumber = GetTDBNumber;
		this.ItemBuffSprite.spriteName = "none";
		this.isExpansionItem = (TypeINVENEXPANSION.INVEN_EXPANSION)ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.INVEN_EXPANSION_TYPE);

        // The value 11 is compared as read from the table; a match marks the item for the mandolin
        // cap check in IsValid.
        if ((int)ClientTableDataBaseDefine.Store.GetintColumn((int)GetTDBNumber, FieldStore.FIELD.COST_TYPE3) == 11)
        {
            is_StageKey = true;
        }
        this.ItemNameText.text = ClientTableDataBaseDefine.Store.GetStringColumn((int) GetTDBNumber, FieldStore.FIELD.SHOP_ITEM_NAME, true);
		this.ItemDescText.text = string.Empty;
		// Expansion items take their price from the next slot. GetNextSlot returning -1 means
		// nothing is left to expand, so the cell is locked, the spend box is hidden and the price
		// is 0. Otherwise the value it returns is used as the cash price.
		if (this.isExpansionItem == TypeINVENEXPANSION.INVEN_EXPANSION.CHARACTER || this.isExpansionItem == TypeINVENEXPANSION.INVEN_EXPANSION.STORAGE || this.isExpansionItem == TypeINVENEXPANSION.INVEN_EXPANSION.KEEP)
		{
			int nextSlot = ClientTableDataBaseDefine.Inven_Slot_Expansion.GetNextSlot(this.isExpansionItem, true);
			if (nextSlot == -1)
			{
				this.MyLockState = true;
				this.LockedItem.SetActive(true);
				this.SpendBox.SetActive(false);
				this.MySpendType.SpendType1 = TypeCOSTTYPE.COST_TYPE.CASH;
				this.MySpendType.SpendType1_Count = 0;
			}
			else
			{
				this.MySpendType.SpendType1 = TypeCOSTTYPE.COST_TYPE.CASH;
				this.MySpendType.SpendType1_Count = ClientTableDataBaseDefine.Inven_Slot_Expansion.GetNextSlot(this.isExpansionItem, true);
			}
		}
		else
		{
			// Only the listed cost types are copied. Any other table value leaves SpendType1 as it
			// already was, either the struct default or the value from an earlier InitItem call,
			// while the count is still read below.
			switch ((TypeCOSTTYPE.COST_TYPE)ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.COST_TYPE1))
			{
			case TypeCOSTTYPE.COST_TYPE.CRISTAL:
				this.MySpendType.SpendType1 = TypeCOSTTYPE.COST_TYPE.CRISTAL;
				break;
			case TypeCOSTTYPE.COST_TYPE.ARENACOIN:
				this.MySpendType.SpendType1 = TypeCOSTTYPE.COST_TYPE.ARENACOIN;
				break;
			case TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT:
				this.MySpendType.SpendType1 = TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT;
				break;
			case TypeCOSTTYPE.COST_TYPE.POINT:
				this.MySpendType.SpendType1 = TypeCOSTTYPE.COST_TYPE.POINT;
				break;
			case TypeCOSTTYPE.COST_TYPE.CASH:
				this.MySpendType.SpendType1 = TypeCOSTTYPE.COST_TYPE.CASH;
				break;
			case TypeCOSTTYPE.COST_TYPE.TICKET:
				this.MySpendType.SpendType1 = TypeCOSTTYPE.COST_TYPE.TICKET;
				break;
			}
			this.MySpendType.SpendType1_Count = ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.COST1_VALUE1);
		}
		this.ItemSpendType.spriteName = ClientGameDefine.GetCommonAtlasCostTypeName(this.MySpendType.SpendType1);
        // An ATLAS_NUM of 1 selects the garnet atlas and any other value selects the bundle atlas.
        // If the chosen atlas is not loaded yet, LoadAtlas is asked for it with AtlasLoadDone as
        // the callback, which repeats the same choice once loading finishes.
        if (ClientTableDataBaseDefine.Store.GetintColumn((int)this.MyTDBNumber, FieldStore.FIELD.ATLAS_NUM) == 1)
        {
            UIAtlas uIAtlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.LOBBY_STORE_GARNET_30D);
            if (uIAtlas)
            {
                int iSpriteCount = ClientTableDataBaseDefine.Store.GetintColumn((int)this.MyTDBNumber, FieldStore.FIELD.ATLAS_NUM);
                if (iSpriteCount != 1)
                {
                    GoodsSprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.LOBBY_STORE_BUNDLE);
                }
                else
                {
                    GoodsSprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.LOBBY_STORE_GARNET_30D);
                }
                GoodsSprite.spriteName = ClientTableDataBaseDefine.Store.GetStringColumn((int)this.MyTDBNumber, FieldStore.FIELD.PRODUCT_ID, false);
                GoodsSprite.MakePixelPerfect();


            }
            else
            {
                ISingletonDontDestroy<AtlasManager>.Instance.LoadAtlas(TypeATLAS.ATLAS.LOBBY_STORE_GARNET_30D, ABLoadingType.Atlas, AtlasLoadDone);
            }
        }
        else
        {
            UIAtlas uIAtlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.LOBBY_STORE_BUNDLE);
            if (uIAtlas)
            {
                int iSpriteCount = ClientTableDataBaseDefine.Store.GetintColumn((int)this.MyTDBNumber, FieldStore.FIELD.ATLAS_NUM);
                if (iSpriteCount != 1)
                {
                    GoodsSprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.LOBBY_STORE_BUNDLE);
                }
                else
                {
                    GoodsSprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.LOBBY_STORE_GARNET_30D);
                }
                GoodsSprite.spriteName = ClientTableDataBaseDefine.Store.GetStringColumn((int)this.MyTDBNumber, FieldStore.FIELD.PRODUCT_ID, false);
                GoodsSprite.MakePixelPerfect();
            }
            else
            {
                ISingletonDontDestroy<AtlasManager>.Instance.LoadAtlas(TypeATLAS.ATLAS.LOBBY_STORE_BUNDLE, ABLoadingType.Atlas, AtlasLoadDone);
            }

        }
        // The n0 format adds group separators and no decimals; for example, 12000 shows as 12,000
        // under a culture that uses commas.
        this.ItemSpendValue.text = string.Format("{0:n0}", this.MySpendType.SpendType1_Count);
		this.ItemBuffSprite.spriteName = "none";
		// Limited items have a stored record with the cooldown end time and the buy count. Items
		// without one take the plain path at the bottom.
		if (StorePreloadManager.Instance.IsLimiteItem(this.MyTDBNumber))
		{
			StorePreloadManager.StoreInfo empty = new StorePreloadManager.StoreInfo();
			uint num = 0u;
			num = StorePreloadManager.Instance.GetServerTime();
			empty = StorePreloadManager.Instance.GetLimiteItem(this.MyTDBNumber);
			uint num2;
			// The cooldown has ended, so the stored record is dropped and the cell is shown as
			// fresh. This means no period text and a 0/limit counter.
			if (num >= empty.dwCoolTime)
			{
				StorePreloadManager.Instance.DeleteItem(this.MyTDBNumber);
				num2 = 0u;
				this.ItemBuffSprite.spriteName = "none";
				this.ItemBuyPeriodText.text = string.Empty;
				this.ItemBuyPeriodText.cachedGameObject.SetActive(false);
				this.ItemBuylimitText.text = string.Empty;
				this.ItemBuylimitText.cachedGameObject.SetActive(false);
				if (ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT) > 0)
				{
					this.ItemBuylimitText.gameObject.SetActive(true);
					// LIMIT_YN picks the localized period string, which is formatted with
					// LIMIT_COUNT. For example, DAY with a limit of 3 gives Store_BuyTypeDay
					// filled with 3, and the description "0/3".
					switch ((TypeSTORETIME.STORE_TIME)ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_YN))
					{
					case TypeSTORETIME.STORE_TIME.DAY:
						this.ItemBuylimitText.text = string.Format(Localization.Get("Store_BuyTypeDay"), ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT));
						this.ItemDescText.text = "0/" + ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT);
						break;
					case TypeSTORETIME.STORE_TIME.HOUR:
						this.ItemBuylimitText.text = string.Format(Localization.Get("Store_BuyTypeHour"), ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT));
						this.ItemDescText.text = "0/" + ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT);
						break;
					case TypeSTORETIME.STORE_TIME.WEEK:
						this.ItemBuylimitText.text = string.Format(Localization.Get("Store_BuyTypeWeek"), ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT));
						this.ItemDescText.text = "0/" + ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT);
						break;
					case TypeSTORETIME.STORE_TIME.MONTH:
						this.ItemBuylimitText.text = string.Format(Localization.Get("Store_BuyTypeMonth"), ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT));
						this.ItemDescText.text = "0/" + ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT);
						break;
					}
				}
				// Returning here skips the still-cooling branch and the unlimited-item reset
				// below.
				return;
			}
			else
			{
				// No underflow is possible here, because this branch runs only when num is below
				// dwCoolTime. For example, a cool time of 1000 and a server time of 400 leave 600,
				// which TimeCalc turns into display text.
				num2 = empty.dwCoolTime - num;
				// This column is read from the row stored in the record, wStoreDataIndex, which is
				// not necessarily GetTDBNumber.
				int intColumn = ClientTableDataBaseDefine.Store.GetintColumn((int)empty.wStoreDataIndex, FieldStore.FIELD.COOLTIME_YN);
				// While time remains, the cell is locked, the spend box is hidden and the
				// remaining time is shown.
				if (num2 > 0u)
				{
					this.ItemBuyPeriodText.gameObject.SetActive(true);
					this.ItemBuyPeriodText.text = string.Empty;
					this.MyLockState = true;
					this.LockedItem.SetActive(true);
					this.SpendBox.SetActive(false);
					if (intColumn == 0)
					{
						this.ItemBuyPeriodText.text = ClientGameDefine.TimeCalc(num2, false) + " " + Localization.Get("BeLeft") + "[-]";
						Debug.Log("X시간 후 구매 가능" + num2);
					}
					else
					{
						this.ItemBuyPeriodText.text = ClientGameDefine.TimeCalc(num2, false) + " " + Localization.Get("BeLeft") + "[-]";
						Debug.Log("X시간 남음: " + num2);
					}
				}
				else if ((int)empty.BuyCount == ClientTableDataBaseDefine.Store.GetintColumn((int)GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT) && num2 > 0u)
				{
					this.MyLockState = true;
					this.LockedItem.SetActive(true);
					this.SpendBox.SetActive(false);
					this.ItemBuylimitText.text = Localization.Get("msg_Store_NotBuy");
					this.ItemBuylimitText.cachedGameObject.SetActive(true);
					this.ItemDescText.text = string.Concat(new object[]
					{
						empty.BuyCount,
						"/",
						ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT)
					});
				}
				// For items with a limit, the period text and the count so far are shown. For
				// example, BuyCount 2 with a limit of 5 shows "2/5".
				if (ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT) > 0)
				{
					this.ItemBuylimitText.gameObject.SetActive(true);
					switch ((TypeSTORETIME.STORE_TIME)ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_YN))
					{
					case TypeSTORETIME.STORE_TIME.DAY:
						this.ItemBuylimitText.text = string.Format(Localization.Get("Store_BuyTypeDay"), ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT));
						this.ItemDescText.text = string.Concat(new object[]
						{
							empty.BuyCount,
							"/",
							ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT)
						});
						break;
					case TypeSTORETIME.STORE_TIME.HOUR:
						this.ItemBuylimitText.text = string.Format(Localization.Get("Store_BuyTypeHour"), ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT));
						this.ItemDescText.text = string.Concat(new object[]
						{
							empty.BuyCount,
							"/",
							ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT)
						});
						break;
					case TypeSTORETIME.STORE_TIME.WEEK:
						this.ItemBuylimitText.text = string.Format(Localization.Get("Store_BuyTypeWeek"), ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT));
						this.ItemDescText.text = string.Concat(new object[]
						{
							empty.BuyCount,
							"/",
							ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT)
						});
						break;
					case TypeSTORETIME.STORE_TIME.MONTH:
						this.ItemBuylimitText.text = string.Format(Localization.Get("Store_BuyTypeMonth"), ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT));
						this.ItemDescText.text = string.Concat(new object[]
						{
							empty.BuyCount,
							"/",
							ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT)
						});
						break;
					}
				}
				return;
			}
		}
		else
		{
			// Items without a limit record get their period and limit labels cleared and hidden.
			// The limit label comes back only when the table sets a LIMIT_COUNT.
			this.ItemBuffSprite.spriteName = "none";
			this.ItemBuyPeriodText.text = string.Empty;
			this.ItemBuyPeriodText.cachedGameObject.SetActive(false);
			this.ItemBuylimitText.text = string.Empty;
			this.ItemBuylimitText.cachedGameObject.SetActive(false);
			if (ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT) > 0)
			{
				this.ItemBuylimitText.gameObject.SetActive(true);
				switch ((TypeSTORETIME.STORE_TIME)ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_YN))
				{
				case TypeSTORETIME.STORE_TIME.DAY:
					this.ItemBuylimitText.text = string.Format(Localization.Get("Store_BuyTypeDay"), ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT));
					this.ItemDescText.text = "0/" + ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT);
					break;
				case TypeSTORETIME.STORE_TIME.HOUR:
					this.ItemBuylimitText.text = string.Format(Localization.Get("Store_BuyTypeHour"), ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT));
					this.ItemDescText.text = "0/" + ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT);
					break;
				case TypeSTORETIME.STORE_TIME.WEEK:
					this.ItemBuylimitText.text = string.Format(Localization.Get("Store_BuyTypeWeek"), ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT));
					this.ItemDescText.text = "0/" + ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT);
					break;
				case TypeSTORETIME.STORE_TIME.MONTH:
					this.ItemBuylimitText.text = string.Format(Localization.Get("Store_BuyTypeMonth"), ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT));
					this.ItemDescText.text = "0/" + ClientTableDataBaseDefine.Store.GetintColumn((int) GetTDBNumber, FieldStore.FIELD.LIMIT_COUNT);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Locked cells only show a notice. Otherwise the IsValid code decides the next step: a
	/// shortage dialog, a mandolin-cap notice, or the purchase popup.
	/// </summary>
	public void OnClick()
	{
		if (ClientGlobalDefine.clientOnly)
		{
		}
		if (this.MyLockState)
		{
			ClientGameDefine.MsgNotify("msg_Store_NotBuy", true);
            return;
		}
		// IsValid returns 1 when the first cost is short and 2 when the second is short. It
		// returns 3 when both are short, 4 when the mandolin cap has been reached, and 0 when the
		// purchase can go ahead, which falls to the default case.
		switch (this.IsValid())
		{
		case 1:
                this.EnoughCurrency(this.MySpendType.SpendType1);
			break;
		case 2:
                this.EnoughCurrency(this.MySpendType.SpendType2);
			break;
		case 3:
                ClientGameDefine.MsgNotify(Localization.Get("보유한 재화가 부족합니다.\n\n" + this.MySpendType.SpendType1 + "\n" + this.MySpendType.SpendType2), true);
			break;
         case 4:
                 ClientGameDefine.MsgNotify("msg_Store_KeyMAX", true);
             break;
		default:

            // Expansion items open the expansion popup instead of the generic buy popup. The popup
            // object is activated before it is initialized.
            if (isExpansionItem == TypeINVENEXPANSION.INVEN_EXPANSION.CHARACTER || this.isExpansionItem == TypeINVENEXPANSION.INVEN_EXPANSION.STORAGE || this.isExpansionItem == TypeINVENEXPANSION.INVEN_EXPANSION.KEEP)
			{
                StorePageManager.Instance.ExpansionPopupObject.gameObject.SetActive(true);
				StoreExpansionPopupController.Instance.InitExpansionPopup(this.MyTDBNumber, this.isExpansionItem, false);
			}
			else
			{
				// The regular purchase path passes the name, the confirm text, the row index
				// (twice) and the first cost to the buy popup.
				StorePopupController storePopupController = StorePageManager.Instance.OpenBuyPopup();
				storePopupController.InitPopup(this.ItemNameText.text, Localization.Get("msg_buy_confirm"), this.MyTDBNumber, this.MyTDBNumber, this.MySpendType.SpendType1, this.MySpendType.SpendType1_Count);
			}
			break;
		}
	}

	/// <summary>
	/// The mandolin cap is checked first and returns 4 at once. Otherwise the result adds a
	/// first-cost flag (0 or 1) to a second-cost flag (0 or 2), so 3 means both costs fall short.
	/// Cost types not listed in a switch leave their flag at 0.
	/// </summary>
	private int IsValid()
	{
		int num = 0;
		int num2 = 0;
        if (is_StageKey && AccountDataManager.maxMandolin <= AccountDataManager.mandolin)
        {
            return 4;
        }
		switch (this.MySpendType.SpendType1)
		{
		case TypeCOSTTYPE.COST_TYPE.GOLD:
			if (this.MySpendType.SpendType1_Count <= AccountDataManager.gold)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			break;
		case TypeCOSTTYPE.COST_TYPE.CASH:
			// Cash is compared against the sum of garnet and freegarnet. For example, a price of
			// 100 with 60 garnet and 50 freegarnet passes, because 100 ≤ 110.
			if (this.MySpendType.SpendType1_Count <= AccountDataManager.garnet + AccountDataManager.freegarnet)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			break;
		case TypeCOSTTYPE.COST_TYPE.CRISTAL:
			if (this.MySpendType.SpendType1_Count <= AccountDataManager.crystal)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			break;
		case TypeCOSTTYPE.COST_TYPE.ARENACOIN:
			if (this.MySpendType.SpendType1_Count <= AccountDataManager.arenaCoin)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			break;
		case TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT:
			if (this.MySpendType.SpendType1_Count <= AccountDataManager.friendship_point)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			break;

		// The TICKET cost is checked against the same garnet plus freegarnet total as CASH.
		case TypeCOSTTYPE.COST_TYPE.TICKET:
			if (this.MySpendType.SpendType1_Count <= AccountDataManager.garnet + AccountDataManager.freegarnet)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			break;
		}
		if (this.MySpendType.SpendType2 != TypeCOSTTYPE.COST_TYPE.NONE)
		{
			switch (this.MySpendType.SpendType2)
			{
			case TypeCOSTTYPE.COST_TYPE.GOLD:
				if (this.MySpendType.SpendType2_Count <= AccountDataManager.gold)
				{
					num2 = 0;
				}
				else
				{
					num2 = 2;
				}
				break;
			case TypeCOSTTYPE.COST_TYPE.CASH:
				if (this.MySpendType.SpendType1_Count <= AccountDataManager.garnet + AccountDataManager.freegarnet)
				{
					num = 0;
				}
				else
				{
					num = 2;
				}
				break;
			case TypeCOSTTYPE.COST_TYPE.CRISTAL:
				if (this.MySpendType.SpendType2_Count <= AccountDataManager.crystal)
				{
					num2 = 0;
				}
				else
				{
					num2 = 2;
				}
				break;
			case TypeCOSTTYPE.COST_TYPE.ARENACOIN:
				if (this.MySpendType.SpendType2_Count <= AccountDataManager.arenaCoin)
				{
					num2 = 0;
				}
				else
				{
					num2 = 2;
				}
				break;
			case TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT:
				if (this.MySpendType.SpendType2_Count <= AccountDataManager.friendship_point)
				{
					num2 = 0;
				}
				else
				{
					num2 = 2;
				}
				break;
			case TypeCOSTTYPE.COST_TYPE.TICKET:
				if (this.MySpendType.SpendType1_Count <= AccountDataManager.garnet + AccountDataManager.freegarnet)
				{
					num = 0;
				}
				else
				{
					num = 2;
				}
				break;
			}
		}
		else
		{
			num2 = 0;
		}
		// For example, a short first cost and an affordable second cost give 1 + 0 = 1, which
		// makes OnClick report the first currency.
		return num + num2;
	}

	/// <summary>
	/// Switches the category image objects on or off as well as returning a name. The garnet tab
	/// shows Category_Image_Garnet and the other listed tabs show Category_Image. A tab not listed
	/// returns "None_Category" and leaves both objects as they were.
	/// </summary>
	private string GetCategorySpriteName(TypeSTORETAB.STORE_TAB GetTab)
	{
		switch (GetTab)
		{
		case TypeSTORETAB.STORE_TAB.SUBSCRIPTION_GARNET_30:
			this.Category_Image.gameObject.SetActive(false);
			this.Category_Image_Garnet.gameObject.SetActive(true);
			return "Lobby_tag_garnet";
		case TypeSTORETAB.STORE_TAB.SUBSCRIPTION_GOLD_80:
			this.Category_Image.gameObject.SetActive(true);
			this.Category_Image_Garnet.gameObject.SetActive(false);
			return "Lobby_tag_gold";
		case TypeSTORETAB.STORE_TAB.ETC:
			this.Category_Image.gameObject.SetActive(true);
			this.Category_Image_Garnet.gameObject.SetActive(false);
			return "Lobby_tag_";
		case TypeSTORETAB.STORE_TAB.SUBSCRIPTION_ARMOR_70:
			this.Category_Image.gameObject.SetActive(true);
			this.Category_Image_Garnet.gameObject.SetActive(false);
			return "Lobby_tag_";
		case TypeSTORETAB.STORE_TAB.SUBSCRIPTION_BOX:
			this.Category_Image.gameObject.SetActive(true);
			this.Category_Image_Garnet.gameObject.SetActive(false);
			return "Lobby_tag_";
		case TypeSTORETAB.STORE_TAB.SUBSCRIPTION_CURRENCY_10:
			this.Category_Image.gameObject.SetActive(true);
			this.Category_Image_Garnet.gameObject.SetActive(false);
			return "Lobby_tag_scenario_coin";
		case TypeSTORETAB.STORE_TAB.SUBSCRIPTION_ARENA_90:
			this.Category_Image.gameObject.SetActive(true);
			this.Category_Image_Garnet.gameObject.SetActive(false);
			return "Lobby_tag_pvp";
		}
		return "None_Category";
	}

	/// <summary>
	/// Values outside the enum, such as an unset 0, fall to "None_State", which is a different name
	/// from the one returned for None.
	/// </summary>
	private string GetBuffName(StoreItemController.TypeStoreItemBuffState MyState)
	{
		switch (MyState)
		{
		case StoreItemController.TypeStoreItemBuffState.New:
			return "Lobby_tag_new";
		case StoreItemController.TypeStoreItemBuffState.Hot:
			return "Lobby_tag_hot";
		case StoreItemController.TypeStoreItemBuffState.Sale:
			return "Lobby_tag_sale";
		case StoreItemController.TypeStoreItemBuffState.Free:
			return "Lobby_icon_store_free";
		case StoreItemController.TypeStoreItemBuffState.None:
			return "State_None";
		default:
			return "None_State";
		}
	}

	/// <summary>
	/// Callback for LoadAtlas. It ignores both arguments, re-reads ATLAS_NUM for the current
	/// MyTDBNumber to choose the atlas, then sets the goods sprite and sizes it. Returning true is
	/// the value the loader receives.
	/// </summary>
	private bool AtlasLoadDone(UnityEngine.Object obj, int tdbId)
	{
        if (ClientTableDataBaseDefine.Store.GetintColumn((int)this.MyTDBNumber, FieldStore.FIELD.ATLAS_NUM) == 1)
        {
            GoodsSprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.LOBBY_STORE_GARNET_30D);
        }
        else
        {
            GoodsSprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.LOBBY_STORE_BUNDLE);
        }
        GoodsSprite.spriteName = ClientTableDataBaseDefine.Store.GetStringColumn((int)this.MyTDBNumber, FieldStore.FIELD.PRODUCT_ID, false);
        GoodsSprite.MakePixelPerfect();
		return true;
	}

	/// <summary>
	/// Crystal, arena coin and friendship point shortages only show a notice. Gold, cash, ticket
	/// and ETC_ITEM open a two-button dialog: Cancel has no callback, and the move_shop button
	/// jumps to a store tab. Any other type shows nothing.
	/// </summary>
	private void EnoughCurrency(TypeCOSTTYPE.COST_TYPE GetType)
	{
		switch (GetType)
		{
		case TypeCOSTTYPE.COST_TYPE.CRISTAL:
			ClientGameDefine.MsgNotify("msg_NotEnoughCrystal", true);
			break;
		case TypeCOSTTYPE.COST_TYPE.ARENACOIN:
			ClientGameDefine.MsgNotify("NOT_PVP_COIN", true);
			break;
		case TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT:
			ClientGameDefine.MsgNotify("msg_NotEnoughFP", true);
			break;
		case TypeCOSTTYPE.COST_TYPE.GOLD:
			Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("msg_NotEnough_Gold_And_Buy"), null, Localization.Get("Cancel"), new ClientGlobalDefine.OnEvent(GoGoldPage), Localization.Get("move_shop"), ClientGameDefine.IconType.None, 0, string.Empty, null);
			break;
		case TypeCOSTTYPE.COST_TYPE.CASH:
			Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("msg_NotEnough_Garnet_And_Buy"), null, Localization.Get("Cancel"), new ClientGlobalDefine.OnEvent(GoGarnetPage), Localization.Get("move_shop"), ClientGameDefine.IconType.None, 0, string.Empty, null);
			break;
        case TypeCOSTTYPE.COST_TYPE.TICKET:
            Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("msg_NotEnough_Garnet_And_Buy"), null, Localization.Get("Cancel"), new ClientGlobalDefine.OnEvent(GoGarnetPage), Localization.Get("move_shop"), ClientGameDefine.IconType.None, 0, string.Empty, null);
            break;
        case TypeCOSTTYPE.COST_TYPE.ETC_ITEM:
            Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("msg_NotEnough_Mandolin_And_Buy"), null, Localization.Get("Cancel"), new ClientGlobalDefine.OnEvent(GoEtcPage), Localization.Get("move_shop"), ClientGameDefine.IconType.None, 0, string.Empty, null);
            break;
		}
	}

	private void GoGoldPage()
	{
		StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.SUBSCRIPTION_GOLD_80);
	}

	private void GoGarnetPage()
	{
		StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.SUBSCRIPTION_GARNET_30);
	}

    /// <summary>
    /// Opens the same store tab as GoGarnetPage.
    /// </summary>
    private void GoEtcPage()
    {
        StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.SUBSCRIPTION_GARNET_30);
    }
}
