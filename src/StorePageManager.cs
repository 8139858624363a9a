/*
 * Runs the store screen. Enabling it shows the wait indicator, registers the preload manager's
 * enter-shop handler for reply 57, sends request 56, and shows the warning text only for the KR
 * server. OpenStore activates the page and sends the requested tab to a tab handler. Each handler
 * sets the six toggles so that one tab is on, then calls UpdateStoreItem to rebuild the item grid
 * from the store table. _MyTab is the shared state: it lets handlers skip rebuilding a tab already
 * shown, and OnDisable resets it to NONE so the next opening rebuilds.
 */
using System.Collections.Generic;
using UnityEngine;

public class StorePageManager : MonoBehaviour
{
	public GameObject StoreItem;

	public GameObject StoreBannerItem;

	public GameObject StoreWarningTextObject;

	public GameObject[] BannerList = new GameObject[3];

	public UIToggle SpecialButton;

	public UIToggle GarnetButton;

	public UIToggle TimePowderButton;

	public UIToggle GoldButton;

	public UIToggle EtcButton;

	public UIToggle ArenaShopButton;

	public GameObject OriginalPrevPage;

	/// <summary>
	/// Tab whose items the grid currently holds; NONE after OnDisable.
	/// </summary>
	public TypeSTORETAB.STORE_TAB _MyTab;

	private static StorePageManager _instance;

	public UIScrollView StoreItemView;

	public UIScrollView StoreBannerView;

	public UIGrid StoreItemGrid;

	public UIGrid StoreBannerGrid;

	public UISlider ItemListSlider;

	public UICenterOnChild uco;

	public int NowPos;

	private StorePreloadManager.BannerType[] MyBannerList;

	public PageIndicator Pageidc;

	public float BannerMoveTime;

	public UIWrapContent BannerWrapContent;

	public GameObject StorePopupObject;

	public StorePopupController SPC;

	public StoreExpansionPopupController ExpansionPopupObject;

	private uint ServerTime;

	/// <summary>
	/// Set again by every rebuild so that onStopMove resets the slider once after the first stop
	/// following that rebuild.
	/// </summary>
	private bool isFirstMoving = true;


	/// <summary>
	/// Set by Awake and LobbyInit, so it returns whichever instance ran them last, and is null
	/// until one has.
	/// </summary>
	public static StorePageManager Instance
	{
		get
		{
			return _instance;
		}
	}

	private void Awake()
	{
		_instance = GetComponent<StorePageManager>();
	}

	/// <summary>
	/// The handler for reply 57 is added before request 56 is sent, so the reply is routed to
	/// RecvEnterShop.
	/// </summary>
	private void OnEnable()
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		if (ClientGlobalDefine.serverName != "KR")
		{
			StoreWarningTextObject.SetActive(false);
		}
		else
		{
			StoreWarningTextObject.SetActive(true);
		}
		Net.Instance.AddNetworkFunction(57, ISingletonDontDestroy<StorePreloadManager>.Instance.RecvEnterShop);
		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(56);
		Net.Instance.SendPacket(packetSend);
		// Every enable resets the back target to OriginalPrevPage, whatever it held before.
		GetComponent<RevertiblePage>().prevPage = OriginalPrevPage;
		// Smooth animation is turned off so items added by UpdateStoreItem are placed directly.
		StoreItemGrid.animateSmoothly = false;
	}

	private void OnDisable()
	{
		_MyTab = TypeSTORETAB.STORE_TAB.NONE;
	}

	public void LobbyInit()
	{
		_instance = this;
	}

	/// <summary>
	/// Each tab handler reapplies the toggles every time but rebuilds, with the wait indicator,
	/// only when the tab changes or isOpenStore is true. For example, with _MyTab GOLD, OnGoldTab()
	/// only resets the toggles, while OnGoldTab(true) rebuilds the list.
	/// </summary>
	public void OnTimePowderTab(bool isOpenStore = false)
	{
		if (_MyTab == TypeSTORETAB.STORE_TAB.TIME_POWDER && !isOpenStore)
		{
			SetToggleButton(false, false, true, false, false, false);
			return;
		}
		SetToggleButton(false, false, true, false, false, false);
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		UpdateStoreItem(TypeSTORETAB.STORE_TAB.TIME_POWDER, isOpenStore);
	}

	public void OnGoldTab(bool isOpenStore = false)
	{
		if (_MyTab == TypeSTORETAB.STORE_TAB.GOLD && !isOpenStore)
		{
			SetToggleButton(false, false, false, true, false, false);
			return;
		}
		SetToggleButton(false, false, false, true, false, false);
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		UpdateStoreItem(TypeSTORETAB.STORE_TAB.GOLD, isOpenStore);
	}

	public void OnEtcTab(bool isOpenStore = false)
	{
		// Same rule as the other handlers with the condition inverted: rebuild when the tab
		// differs or isOpenStore is set.
		if (_MyTab != TypeSTORETAB.STORE_TAB.ETC || isOpenStore)
		{
			SetToggleButton(false, false, false, false, true, false);
			ISingletonDontDestroy<Main>.Instance.ShowWait();
			UpdateStoreItem(TypeSTORETAB.STORE_TAB.ETC, isOpenStore);
		}
		else
		{
			SetToggleButton(false, false, false, false, true, false);
		}
	}

	public void OnArenaShopTab(bool isOpenStore = false)
	{
		if (_MyTab != TypeSTORETAB.STORE_TAB.ARENA || isOpenStore)
		{
			SetToggleButton(false, false, false, false, false, true);
			ISingletonDontDestroy<Main>.Instance.ShowWait();
			UpdateStoreItem(TypeSTORETAB.STORE_TAB.ARENA, isOpenStore);
		}
		else
		{
			SetToggleButton(false, false, false, false, false, true);
		}
	}

	public void OnSpecialTab()
	{
	}

	public void OnGarnetTab()
	{
	}

	public void OnLawPopup()
	{
		Application.OpenURL("http://terms.example/terms/policy/view/M31");
	}

	/// <summary>
	/// Arguments map in order to Special, Garnet, TimePowder, Gold, Etc and ArenaShop; the shown
	/// callers pass exactly one true.
	/// </summary>
	private void SetToggleButton(bool SpecialBtnState, bool GarnetBtnState, bool TimePowderBtnState, bool GoldBtnState, bool EtcBtnState, bool ArenaShopBtnState)
	{
		SpecialButton.value = SpecialBtnState;
		GarnetButton.value = GarnetBtnState;
		TimePowderButton.value = TimePowderBtnState;
		GoldButton.value = GoldBtnState;
		EtcButton.value = EtcBtnState;
		ArenaShopButton.value = ArenaShopBtnState;
	}

	/// <summary>
	/// Clears the grid and fills src with the store IDs for ChangeTab. It then creates one
	/// StoreItem under the grid for each ID and initialises it with the tab and ID, resets the
	/// scroll view, grid and slider, and hides the wait indicator. The same-tab guard is repeated
	/// here, so a call for the current tab without OpenStore only hides the wait indicator.
	/// </summary>
	private void UpdateStoreItem(TypeSTORETAB.STORE_TAB ChangeTab, bool OpenStore = false)
	{
		if (_MyTab == ChangeTab && !OpenStore)
		{
			ISingletonDontDestroy<Main>.Instance.HideWait();
			return;
		}
		_MyTab = ChangeTab;
		StoreItemGrid.Clear();
		ItemListSlider.value = 0.001f;
		List<int> src = new List<int>();
		List<TypeCOSTTYPE.COST_TYPE> src2 = new List<TypeCOSTTYPE.COST_TYPE>();
		// ETC, GOLD and DIAMOND switch the resource bar to the default goods group and ARENA to
		// the arena group; SPECIAL and TIME_POWDER leave it unchanged. A tab with no case leaves
		// src empty, giving an empty grid.
		switch (ChangeTab)
		{
		case TypeSTORETAB.STORE_TAB.ETC:
			ClientTableDataBaseDefine.Store.GetStoreList(TypeSTORETAB.STORE_TAB.ETC, ref src);
			ResourceMenu.Instance.SetDisplayType(base.gameObject.GetComponent<NewStorePage>(), ResourceMenu.GoodsGroup.Default);
			break;
		case TypeSTORETAB.STORE_TAB.GOLD:
			ClientTableDataBaseDefine.Store.GetStoreList(TypeSTORETAB.STORE_TAB.GOLD, ref src);
			ResourceMenu.Instance.SetDisplayType(base.gameObject.GetComponent<NewStorePage>(), ResourceMenu.GoodsGroup.Default);
			break;
		case TypeSTORETAB.STORE_TAB.DIAMOND:
			ClientTableDataBaseDefine.Store.GetStoreList(TypeSTORETAB.STORE_TAB.DIAMOND, ref src);
			ResourceMenu.Instance.SetDisplayType(base.gameObject.GetComponent<NewStorePage>(), ResourceMenu.GoodsGroup.Default);
			break;
		case TypeSTORETAB.STORE_TAB.ARENA:
			ClientTableDataBaseDefine.Store.GetStoreList(TypeSTORETAB.STORE_TAB.ARENA, ref src);
			ResourceMenu.Instance.SetDisplayType(base.gameObject.GetComponent<NewStorePage>(), ResourceMenu.GoodsGroup.Arena);
			break;
		case TypeSTORETAB.STORE_TAB.SPECIAL:
			ClientTableDataBaseDefine.Store.GetStoreList(TypeSTORETAB.STORE_TAB.SPECIAL, ref src);
			break;
		case TypeSTORETAB.STORE_TAB.TIME_POWDER:
			src2.Clear();
			src2.Add(TypeCOSTTYPE.COST_TYPE.COST_MANDOLIN);
			src2.Add(TypeCOSTTYPE.COST_TYPE.COST_GOLD);
			src2.Add(TypeCOSTTYPE.COST_TYPE.COST_GARNET);
			src2.Add(TypeCOSTTYPE.COST_TYPE.COST_CRYSTAL);
			ClientTableDataBaseDefine.Store.GetStoreList(TypeSTORETAB.STORE_TAB.TIME_POWDER, ref src);
			break;
		}
		for (int i = 0; i < src.Count; i++)
		{
			GameObject gameObject = ClientGameDefine.CreateDynamicObject(StoreItem, StoreItemGrid.transform, SafeInstantiater.InstantiateType.UI);
			gameObject.transform.localScale = Vector3.one;
			StoreItemController component = gameObject.GetComponent<StoreItemController>();
			component.InitItem(ChangeTab, (ushort)src[i]);
		}
		// Arms the one-time slider reset in onStopMove for this new list.
		isFirstMoving = true;
		StoreItemView.ResetPosition();
		StoreItemGrid.Reposition();
		ItemListSlider.value = 0.001f;
		ISingletonDontDestroy<Main>.Instance.HideWait();
	}

	/// <summary>
	/// Hides the wait indicator, resets the slider once after each rebuild, and repositions the
	/// grid unless the scroll view disables dragging when its content fits.
	/// </summary>
	private void onStopMove()
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (isFirstMoving)
		{
			isFirstMoving = false;
			ISingletonDontDestroy<Main>.Instance.HideWait();
			ItemListSlider.value = 0.001f;
		}
		if (!StoreItemView.disableDragIfFits)
		{
			StoreItemGrid.Reposition();
		}
	}

	/// <summary>
	/// Activating the page runs OnEnable when it was inactive. The tab is then opened with
	/// isOpenStore true so the list is rebuilt even if _MyTab already matches. DIAMOND and SPECIAL
	/// only show a notification message and open no tab.
	/// </summary>
	public void OpenStore(TypeSTORETAB.STORE_TAB StartTab)
	{
		base.gameObject.SetActive(true);
		switch (StartTab)
		{
		case TypeSTORETAB.STORE_TAB.ETC:
			OnEtcTab(isOpenStore: true);
			break;
		case TypeSTORETAB.STORE_TAB.DIAMOND:
			ClientGameDefine.MsgNotify("CBT 스팩아웃", false);
			break;
		case TypeSTORETAB.STORE_TAB.GOLD:
			OnGoldTab(isOpenStore: true);
			break;
		case TypeSTORETAB.STORE_TAB.ARENA:
			OnArenaShopTab(isOpenStore: true);
			break;
		case TypeSTORETAB.STORE_TAB.TIME_POWDER:
			OnTimePowderTab(isOpenStore: true);
			break;
		case TypeSTORETAB.STORE_TAB.SPECIAL:
			ClientGameDefine.MsgNotify("CBT 스팩아웃", false);
			break;
		}
	}

	/// <summary>
	/// Shows the popup object and returns its controller so the caller can fill it through
	/// InitPopup.
	/// </summary>
	public StorePopupController OpenBuyPopup()
	{
		StorePopupObject.SetActive(true);
		return SPC;
	}
}
