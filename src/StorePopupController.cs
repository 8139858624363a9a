/*
 * Drives the purchase confirmation popup. InitPopup stores the store ID, cost type and amount and
 * fills the labels and icons; if the item's atlas is not loaded yet, it requests a load and
 * AtlasLoadDone sets the sprite afterwards. On confirm, BuyCheck compares the stored price with
 * the account balances. If it passes, the handler for reply 59 is registered and request 58 is
 * sent with StoreID; otherwise EnoughCurrency shows a shortage message or a dialog that can open a
 * store tab.
 */
using System;
using UnityEngine;

public class StorePopupController : LobbyPopup
{
	public UILabel TitleText;

	public UILabel DescText;

	public UISprite ItemSprite;

	public UISprite SpendItemSprite;

	public UILabel SpendItemCountText;

	public UISprite SpendItemSprite2;

	public UILabel SpendItemCountText2;

	/// <summary>
	/// Values stored by InitPopup and read later by BuyCheck, EnoughCurrency, the purchase request
	/// and AtlasLoadDone. If confirm runs before InitPopup, they keep their defaults: NONE and
	/// zeros.
	/// </summary>
	private TypeCOSTTYPE.COST_TYPE SpendType;

	private int SpendCount;

	/// <summary>
	/// Holds the CenterItemTDBID argument; it is the row used for the item's atlas choice and
	/// sprite name.
	/// </summary>
	private int SpendTDBID;

	private ushort StoreID;

	private static StorePopupController _instance;

	public static StorePopupController Instance
	{
		get
		{
			return _instance;
		}
	}

	private void Awake()
	{
		_instance = GetComponent<StorePopupController>();
	}

	/// <summary>
	/// After the base cleanup, the blur texture is cleared on every disable.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();
		blurTexture.mainTexture = null;
	}

	/// <summary>
	/// Must run before confirm, since it stores the values the purchase uses. The CHAR_OR_PART
	/// column picks the atlas: 1 selects the character portrait atlas, any other value the item
	/// information atlas. If that atlas is already loaded, the sprite is set here; otherwise it is
	/// loaded and AtlasLoadDone sets the sprite.
	/// </summary>
	public void InitPopup(string MyTitleText, string MyDescText, ushort StoreTDBID, int CenterItemTDBID, TypeCOSTTYPE.COST_TYPE SpendItemTDBID = TypeCOSTTYPE.COST_TYPE.NONE, int SpendItemCount = 0)
	{
		TitleText.text = MyTitleText;
		DescText.text = MyDescText;
		SpendTDBID = CenterItemTDBID;
		SpendType = SpendItemTDBID;
		SpendCount = SpendItemCount;
		StoreID = StoreTDBID;
		if (ClientTableDataBaseDefine.Store.GetintColumn(SpendTDBID, FieldStore.FIELD.CHAR_OR_PART) == 1)
		{
			UIAtlas atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.ITEM_PORTRAIT_CHAR);
			if ((bool)atlas)
			{
				int intColumn = ClientTableDataBaseDefine.Store.GetintColumn(SpendTDBID, FieldStore.FIELD.CHAR_OR_PART);
				ItemSprite.atlas = ((intColumn != 1) ? ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.ITEM_INOFORMATION_ATLAS) : ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.ITEM_PORTRAIT_CHAR));
				ItemSprite.spriteName = ClientTableDataBaseDefine.Store.GetStringColumn(SpendTDBID, FieldStore.FIELD.ATLAS_NAME);
				ItemSprite.MakePixelPerfect();
			}
			else
			{
				ISingletonDontDestroy<AtlasManager>.Instance.LoadAtlas(TypeATLAS.ATLAS.ITEM_PORTRAIT_CHAR, ABLoadingType.Atlas, AtlasLoadDone);
			}
		}
		else
		{
			UIAtlas atlas2 = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.ITEM_INOFORMATION_ATLAS);
			if ((bool)atlas2)
			{
				int intColumn2 = ClientTableDataBaseDefine.Store.GetintColumn(SpendTDBID, FieldStore.FIELD.CHAR_OR_PART);
				ItemSprite.atlas = ((intColumn2 != 1) ? ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.ITEM_INOFORMATION_ATLAS) : ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.ITEM_PORTRAIT_CHAR));
				ItemSprite.spriteName = ClientTableDataBaseDefine.Store.GetStringColumn(SpendTDBID, FieldStore.FIELD.ATLAS_NAME);
				ItemSprite.MakePixelPerfect();
			}
			else
			{
				ISingletonDontDestroy<AtlasManager>.Instance.LoadAtlas(TypeATLAS.ATLAS.ITEM_INOFORMATION_ATLAS, ABLoadingType.Atlas, AtlasLoadDone);
			}
		}
		SpendItemSprite.spriteName = ClientGameDefine.GetCommonAtlasCostTypeName(SpendType);
		// Both price labels show the same amount with n0 group separators, so 12500 shows as
		// 12,500 under an English culture.
		SpendItemCountText.text = $"{SpendItemCount:n0}";
		SpendItemSprite2.spriteName = ClientGameDefine.GetCommonAtlasCostTypeName(SpendType);
		SpendItemCountText2.text = $"{SpendItemCount:n0}";
	}

	/// <summary>
	/// Shows the wait indicator before checking; the failure path hides it, while the success path
	/// leaves it up after sending. The popup closes in both cases.
	/// </summary>
	public void OnClick_ConfirmButton()
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		if (!BuyCheck())
		{
			ISingletonDontDestroy<Main>.Instance.HideWait();
			EnoughCurrency(SpendType);
			base.gameObject.SetActive(value: false);
			return;
		}
		// The reply handler is added before request 58 is sent, and StoreID is the request's only
		// payload.
		Net.Instance.AddNetworkFunction(59, ISingletonDontDestroy<StorePreloadManager>.Instance.RecvBuyItemRecv);
		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(58);
		packetSend.Add(ref StoreID);
		Net.Instance.SendPacket(packetSend);
		base.gameObject.SetActive(value: false);
	}

	public void OnClick_CancelButton()
	{
		base.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Returns false only when the balance for SpendType is below SpendCount; cost types without a
	/// case, including NONE, always pass. Garnet and free garnet costs both count the sum of the
	/// two balances: with 30 garnet, 20 free garnet and a price of 45, the sum 50 passes.
	/// </summary>
	private bool BuyCheck()
	{
		switch (SpendType)
		{
		case TypeCOSTTYPE.COST_TYPE.COST_ARENA_COIN:
			if (AccountDataManager.arenaCoin < SpendCount)
			{
				return false;
			}
			break;
		case TypeCOSTTYPE.COST_TYPE.COST_CRYSTAL:
			if (AccountDataManager.crystal < SpendCount)
			{
				return false;
			}
			break;
		case TypeCOSTTYPE.COST_TYPE.COST_FREE_GARNET:
			if (AccountDataManager.freegarnet + AccountDataManager.garnet < SpendCount)
			{
				return false;
			}
			break;
		case TypeCOSTTYPE.COST_TYPE.COST_FRIENDSHIP_POINT:
			if (AccountDataManager.friendship_point < SpendCount)
			{
				return false;
			}
			break;
		case TypeCOSTTYPE.COST_TYPE.COST_GARNET:
			ISingletonDontDestroy<Main>.Instance.HideWait();
			if (AccountDataManager.garnet + AccountDataManager.freegarnet < SpendCount)
			{
				return false;
			}
			break;
		case TypeCOSTTYPE.COST_TYPE.COST_GOLD:
			if (AccountDataManager.gold < SpendCount)
			{
				return false;
			}
			break;
		case TypeCOSTTYPE.COST_TYPE.COST_MANDOLIN:
			if (AccountDataManager.mandolin < SpendCount)
			{
				return false;
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Garnet, free garnet and gold shortages open a two-button dialog whose move button calls
	/// OpenStore with DIAMOND or GOLD. Arena coin, crystal, friendship point and mandolin shortages
	/// show a localized notification by key, and other types show nothing.
	/// </summary>
	private void EnoughCurrency(TypeCOSTTYPE.COST_TYPE GetType)
	{
		switch (GetType)
		{
		case TypeCOSTTYPE.COST_TYPE.COST_ARENA_COIN:
			ClientGameDefine.MsgNotify("NOT_PVP_COIN", true);
			break;
		case TypeCOSTTYPE.COST_TYPE.COST_CRYSTAL:
			ClientGameDefine.MsgNotify("msg_NotEnoughCrystal", true);
			break;
		case TypeCOSTTYPE.COST_TYPE.COST_FREE_GARNET:
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, string.Empty, Localization.Get("msg_NotEnough_Garnet"), null, Localization.Get("Cancel"), GoGarnetPage, Localization.Get("move_shop"), ClientGameDefine.IconType.None, 0, string.Empty);
			break;
		case TypeCOSTTYPE.COST_TYPE.COST_FRIENDSHIP_POINT:
			ClientGameDefine.MsgNotify("msg_NotEnoughFP", true);
			break;
		case TypeCOSTTYPE.COST_TYPE.COST_GARNET:
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, string.Empty, Localization.Get("msg_NotEnough_Garnet"), null, Localization.Get("Cancel"), GoGarnetPage, Localization.Get("move_shop"), ClientGameDefine.IconType.None, 0, string.Empty);
			break;
		case TypeCOSTTYPE.COST_TYPE.COST_GOLD:
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, string.Empty, Localization.Get("MSG_GOLD_SHORTAGE"), null, Localization.Get("Cancel"), GoGoldPage, Localization.Get("move_shop"), ClientGameDefine.IconType.None, 0, string.Empty);
			break;
		case TypeCOSTTYPE.COST_TYPE.COST_MANDOLIN:
			ClientGameDefine.MsgNotify("MSG_MANDOLIN_SHORTAGE", true);
			break;
		}
	}

	private void GoGoldPage()
	{
		StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.GOLD);
	}

	private void GoGarnetPage()
	{
		StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.DIAMOND);
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void OnClose()
	{
		base.OnClose();
	}

	public override void OnOpen()
	{
		base.OnOpen();
	}

	/// <summary>
	/// After the base refresh, the popup closes itself.
	/// </summary>
	public override void RefreshAll()
	{
		base.RefreshAll();
		base.gameObject.SetActive(value: false);
	}

	public override void Show()
	{
		base.Show();
	}

	/// <summary>
	/// Ignores both arguments and rereads the row at SpendTDBID, so it uses the values from the
	/// latest InitPopup call; it always returns true.
	/// </summary>
	private bool AtlasLoadDone(UnityEngine.Object obj, int tdbId)
	{
		int intColumn = ClientTableDataBaseDefine.Store.GetintColumn(SpendTDBID, FieldStore.FIELD.CHAR_OR_PART);
		ItemSprite.atlas = ((intColumn != 1) ? ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.ITEM_INOFORMATION_ATLAS) : ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.ITEM_PORTRAIT_CHAR));
		ItemSprite.spriteName = ClientTableDataBaseDefine.Store.GetStringColumn(SpendTDBID, FieldStore.FIELD.ATLAS_NAME);
		ItemSprite.MakePixelPerfect();
		return true;
	}
}
