/*
 * Runs the top resource bar that pages share. A page calls SetDisplayType when shown, and it shows
 * the lobby, mail or default goods group, choosing which currencies the default group lists. The
 * shown group is kept in currentGoods_. SetGoodsData stores a new amount in AccountDataManager and
 * then refreshes that group. The back and home handlers route navigation through LobbyPage popups,
 * UIPageManager and RevertiblePage events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResourceMenu : MonoBehaviour
{
	public enum GoodsGroup
	{
		Lobby,
		Adventurer,
		Default,
		Simple,
		Mail,
		Friend,
		Arena,
		Gacha,
		Max = Friend
	}

	public GoBackButton backButton;

	public GameObject adventureModel;

	public GameObject lobbyModel;

	public AccountInfo accountInfo;

	/// <summary>
	/// Set in Awake, so the most recently awakened menu wins.
	/// </summary>
	public static ResourceMenu Instance;

	/// <summary>
	/// The group last shown by SetDisplayType, which receives the currency refreshes.
	/// </summary>
	private GoodsInfo currentGoods_;

	public GoodsInfo lobbyGoodGroups_;

	public GoodsInfo defaultGoodGroups_;

	public GoodsInfo mailGoodGroups_;

	/// <summary>
	/// A reused buffer, cleared on each default-group call before its currency list is rebuilt.
	/// </summary>
	private List<TypeCOSTTYPE.COST_TYPE> GoodsList = new List<TypeCOSTTYPE.COST_TYPE>();

	private BasePage currentPage_;

	public BasePage CurrentPage
	{
		get
		{
			return currentPage_;
		}
	}

	private void Awake()
	{
		Instance = this;
	}

    // 游戏内顶部菜单栏设置
	public void SetDisplayType(BasePage currentPage, GoodsGroup goodGroup = GoodsGroup.Default)
	{
		// The menu itself is activated first, then every group and model is hidden, so only the
		// chosen ones end up visible.
		OnDisplay();
		currentPage_ = currentPage;
		DisplayAdventureModel(false);
		DisplayLobbyModel(false);
		lobbyGoodGroups_.gameObject.SetActive(false);
		defaultGoodGroups_.gameObject.SetActive(false);
		mailGoodGroups_.gameObject.SetActive(false);
		if (goodGroup == GoodsGroup.Lobby)
		{
			lobbyGoodGroups_.gameObject.SetActive(true);
			DisplayLobbyModel(true);
			accountInfo.RefreshInfo();
			currentGoods_ = lobbyGoodGroups_;
		}
		else if (goodGroup == GoodsGroup.Mail)
		{
			mailGoodGroups_.gameObject.SetActive(true);
			// These buttons belong to the hidden default group and stay off until a default-group
			// call switches them back on.
			defaultGoodGroups_.SetSettingButton(false);
			defaultGoodGroups_.SetChattingButton(false);
			accountInfo.RefreshInfo();
			currentGoods_ = mailGoodGroups_;
		}
		else
		{
			defaultGoodGroups_.gameObject.SetActive(true);
			defaultGoodGroups_.SetBackButton(true);
			defaultGoodGroups_.SetSettingButton(true);
			defaultGoodGroups_.SetChattingButton(true);
			GoodsList.Clear();
			// Adventurer also shows the adventure model; the other cases differ only in which
			// currencies they list.
			switch (goodGroup)
			{
			case GoodsGroup.Adventurer:
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.MANDOLIN);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.GOLD);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.GARNET);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.CRYSTAL);
				DisplayAdventureModel(true);
				break;
			case GoodsGroup.Simple:
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.MANDOLIN);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.GOLD);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.GARNET);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.CRYSTAL);
				break;
			case GoodsGroup.Mail:
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.MANDOLIN);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.GOLD);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.GARNET);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.CRYSTAL);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT);
				defaultGoodGroups_.SetSettingButton(false);
				defaultGoodGroups_.SetChattingButton(false);
				break;
			case GoodsGroup.Friend:
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.MANDOLIN);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.GOLD);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.GARNET);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT);
				break;
			case GoodsGroup.Arena:
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.MANDOLIN);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.GOLD);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.GARNET);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.COLISEUM_POINT);
				break;
			case GoodsGroup.Gacha:
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.GOLD);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.GARNET);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.CRYSTAL);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT);
				break;
			default:
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.MANDOLIN);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.GOLD);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.GARNET);
				GoodsList.Add(TypeCOSTTYPE.COST_TYPE.CRYSTAL);
				break;
			}

			defaultGoodGroups_.SetGoodsList(GoodsList);
			currentGoods_ = defaultGoodGroups_;
		}
	}

	/// <summary>
	/// Only when the icon widget exists does it apply the texture and hide the placeholder image.
	/// </summary>
	public void SetHiveProfileImage(Texture tex)
	{
		if (accountInfo.hiveIcon_ != null)
		{
			accountInfo.hiveIcon_.mainTexture = tex;
			accountInfo.profilePreImage.SetActive(false);
		}
	}

	/// <summary>
	/// Replaces the model that the Adventurer group toggles; DisplayAdventureModel skips a null
	/// model.
	/// </summary>
	public void SetAdventureModel(GameObject _adventureModel)
	{
		adventureModel = _adventureModel;
	}

	private void DisplayLobbyModel(bool show)
	{
		if (!(lobbyModel == null))
		{
			lobbyModel.SetActive(show);
		}
	}

	private void DisplayAdventureModel(bool show)
	{
		if (!(adventureModel == null))
		{
			adventureModel.SetActive(show);
		}
	}

	/// <summary>
	/// A back press closes the innermost layer first: the hero detail popup, then the pre-page
	/// popup windows, and each of these ends the handling. Otherwise the guide quest page may be
	/// refreshed before normal back navigation.
	/// </summary>
	public void OnClickBackButton()
	{
		if (LobbyPage.Instance.IsShowHeroDetailPopup())
		{
			LobbyPage.Instance.heroDetailPopup.CloseButton();
			return;
		}
		else if (LobbyPage.Instance.GetCountPrePagePopupWindow() > 0)
		{
			LobbyPage.Instance.ClosePrePagePopupWindow();
			return;
		}
		else if (LobbyPage.PopupStackCount() == 0 && UIPageManager.currentPage.GetComponent<RevertiblePage>() == null && GuideQuestPage.Instance != null)
		{
			GuideQuestPage.Instance.PageCloseOpenPage();
		}
		// On the lobby with an empty popup stack there is nowhere to go back to, so a two-button
		// dialog offers to quit through ApplicationQuit.
		if (currentPage_ is LobbyPage)
		{
			if (LobbyPage.PopupStackCount() > 0)
			{
				backButton.ReturnBackPage();
			}
			else
			{
				Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Quit"), Localization.Get("GameQuit"), null, null, (ClientGlobalDefine.OnEvent)ClientGameDefine.ApplicationQuit);
			}
		}
		else
		{
			backButton.ReturnBackPage();
		}
	}

	/// <summary>
	/// A RevertiblePage can replace the home action with its goToLobbyEvent; otherwise ToLobby
	/// runs.
	/// </summary>
	public void OnClickHomeButton()
	{
		if (UIPageManager.currentPage != null)
		{
			RevertiblePage component = UIPageManager.currentPage.GetComponent<RevertiblePage>();
			if (component != null && component.goToLobbyEvent != null)
			{
				component.goToLobbyEvent();
				return;
			}
		}
		ToLobby();
	}

	/// <summary>
	/// Hides the current page, then shows the lobby only when a previous page is recorded.
	/// </summary>
	public void ToLobby()
	{
		if (UIPageManager.currentPage != null)
		{
			UIPageManager.currentPage.gameObject.SetActive(false);
		}
		if (UIPageManager.prevPage != null)
		{
			LobbyPage.Instance.gameObject.SetActive(true);
		}
	}

    //更新货币
	public void UpdateCurrentGoods()
	{
		// Unity's bool conversion is false for a missing or destroyed group, so no refresh is
		// attempted in that case.
		if ((bool)currentGoods_)
		{
			currentGoods_.UpdateInfo();
		}
	}

	public void SetGoodsData(TypeCOSTTYPE.COST_TYPE type, int count)
	{
		// The amount is stored globally first, even when no group is shown; then the group gets a
		// partial update followed by a full refresh.
		SetGoodsDataStatic(type, count);
		if ((bool)currentGoods_)
		{
			currentGoods_.PartialUpdateInfo(type, count);
			UpdateCurrentGoods();
		}
	}

    //保存货币信息
	public static void SetGoodsDataStatic(TypeCOSTTYPE.COST_TYPE type, int count)
	{
		// Currency types without a case are ignored.
		switch (type)
		{
		case TypeCOSTTYPE.COST_TYPE.GOLD:
			AccountDataManager.gold = count;
			break;
		case TypeCOSTTYPE.COST_TYPE.GARNET:
			AccountDataManager.garnet = count;
			break;
		case TypeCOSTTYPE.COST_TYPE.FREE_GARNET:
			AccountDataManager.freegarnet = count;
			break;
		case TypeCOSTTYPE.COST_TYPE.CRYSTAL:
			AccountDataManager.crystal = count;
			break;
		case TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT:
			AccountDataManager.friendship_point = count;
			break;
		case TypeCOSTTYPE.COST_TYPE.COLISEUM_POINT:
			AccountDataManager.arenaCoin = count;
			break;
		case TypeCOSTTYPE.COST_TYPE.MANDOLIN:
			AccountDataManager.mandolin = count;
			break;
		}
	}

	/// <summary>
	/// Show and hide toggle the whole bar's GameObject; RevertibleButton.OnClickEvent uses OnHide.
	/// </summary>
	public void OnDisplay()
	{
		base.gameObject.SetActive(true);
	}

	public void OnHide()
	{
		base.gameObject.SetActive(false);
	}
}
