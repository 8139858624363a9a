using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The social side of the lobby against the stand-in game server on 127.0.0.1, each through the
// client's own pages and managers after a login: mail receipts,
// friends, chat, and the attendance and achievements pushed at login.
[Collection("Client singletons")]
public class SocialTests : ServerClientTest
{
	/// <summary>The lobby's top bar, which takes the currency updates.</summary>
	static void TopBar()
	{
		new GameObject("ResourceMenu").AddComponent<ResourceMenu>();
	}

	static List<MailSystemManager.Mail> Mails()
	{
		List<MailSystemManager.Mail> mails = new List<MailSystemManager.Mail>();
		ISingletonDontDestroy<MailSystemManager>.Instance.GetMailList(ref mails);
		return mails;
	}

	[Fact]
	public void LoginCountsTheDaysAttendanceAndAReachedAchievementPaysItsReward()
	{
		ServerAccount account = Account(6001, "Regular");
		Login(6001);
		TopBar();

		// Day one of the attendance board: the popup's state and the day's reward in the mailbox.
		Pump(() => AccountDataManager.AttendanceState == 1);
		Assert.Equal(1, AccountDataManager.AttendanceCount);
		Pump(() => Mails().Count == account.Mails.Count);
		MailSystemManager.Mail reward = Mails().Last();
		Assert.Equal((byte)TypeMAIL.MAIL.ATTENDANCE, reward.mail_Type);
		Assert.Equal((byte)ClientTableDataBaseDefine.Attendance.GetIntColumn(1, FieldAttendanceCheck.FIELD.REWARD_TYPE), reward.receive_Item_Category);
		Assert.Equal((uint)ClientTableDataBaseDefine.Attendance.GetIntColumn(1, FieldAttendanceCheck.FIELD.COUNT), reward.receive_Item_Count);

		// The achievement list, and the reward of the one the account has reached.
		AchievementPopupManager achievements = ISingletonDontDestroy<AchievementPopupManager>.Instance;
		Pump(() => achievements._AchvInformation.Any(r => r.UNIQUE_KEY == 1));
		AchievementPopupManager.AchvInformation first = achievements.GetItem(1);
		Assert.Equal(0, first.IS_REWARD_ACHIEVEMENT);
		Assert.True(first.PROGRESS_COUNT >= first.DISPLAY_VALUE);

		LobbyScene.Page<AchievementManager>("AchievementPage", true);
		AchievementItemController row = new GameObject("AchvItem").AddComponent<AchievementItemController>();
		row.InitItem(first, (TypeACHIEVEMENTDIVISION.ACHIEVEMENT_DIVISION)first.ACHIEVEMENT_TYPE, first.IS_REWARD_ACHIEVEMENT);
		int gold = AccountDataManager.gold;
		row.OnTouchButton();
		Pump(() => achievements.GetItem(1).IS_REWARD_ACHIEVEMENT == 1);

		Assert.Equal(gold + (int)first.ITEM_VALUE, AccountDataManager.gold);
		Assert.Equal(account.Gold, AccountDataManager.gold);
		Assert.True(account.Social.Achievements.Single(r => r.Key == 1).Rewarded);
	}

	[Fact]
	public void SingleAndAllReceiptsPayTheMailsAndTakeThemOffThePage()
	{
		ServerAccount account = Account(6002, "Postman");
		foreach (uint count in new uint[] { 30, 20 })
			account.Mails.Add(new MailEntry { Key = account.NewKey(), Type = 1, Category = (byte)TypeREWARDTYPE.REWARD_TYPE.CONTENT_POINT, Count = count, Expire = Wire.Now() + 86400 });
		Login(6002);
		TopBar();

		MailManager page = LobbyScene.Page<MailManager>("MailPage", false);
		page._MyScrollView.gameObject.AddComponent<UIPanel>();
		page.MyMailListObject = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			GameObject item = new GameObject("MailRow" + i);
			item.transform.parent = page.transform;
			item.AddComponent<MailItemController>();
			page.MyMailListObject[i] = item;
		}
		page.gameObject.SetActive(true);
		int total = account.Mails.Count;
		Pump(() => page._receivedMailCountText.text == total.ToString());

		// The gold mail on the first row.
		MailItemController first = page.MyMailListObject[0].GetComponent<MailItemController>();
		MailEntry gold = account.Mails.Single(m => m.Key == first._MailUniqueKey);
		Assert.Equal((byte)TypeREWARDTYPE.REWARD_TYPE.GOLD, gold.Category);
		int goldBefore = AccountDataManager.gold;
		first.OnClick_ReceiveThisItem();
		Pump(() => page._receivedMailCountText.text == (total - 1).ToString());
		Assert.Equal(goldBefore + (int)gold.Count, AccountDataManager.gold);
		Assert.DoesNotContain(account.Mails, m => m.Key == gold.Key);

		// The all-receive button takes the page's currency mails (garnets, the day's gold and the two content-point
		// mails), not the hero mail.
		page.AllReceive_MailItem_Click();
		Pump(() => page._receivedMailCountText.text == "1");
		Assert.Equal(50, account.Social.OtherCurrencies[(byte)TypeREWARDTYPE.REWARD_TYPE.CONTENT_POINT]);
		Assert.Equal(account.Mails.Select(m => m.Key), Mails().Select(m => m.mail_UID));
	}

	[Fact]
	public void FriendSearchRequestAcceptAndDeleteChangeBothSides()
	{
		ServerAccount account = Account(6004, "Companion");
		Login(6004);
		FriendManager friends = ISingletonDontDestroy<FriendManager>.Instance;
		FriendsManager page = LobbyScene.Page<FriendsManager>("FriendPage", true);
		FriendsUserInfoPopupManager popup = page.FriendsUserInfoPopup;
		// The popup makes its leader-hero slot from the prefab the scene gives it.
		popup.CreatedHeroSlot = null;
		popup.RepHeroSlot.AddComponent<HeroSlot>();

		// Search a recommended player by name, then ask for friendship.
		page.AddFriend_InputField.value = "Minstrel";
		page.InputSend();
		Pump(() => popup.gameObject.activeSelf && popup.InfoNameText.text == "Minstrel");
		popup.Confirm_OnClickFriendRequest();
		Pump(() => FriendManager.List_MyRequestList.Any(f => f.strUserNickName == "Minstrel"));
		Assert.Contains(account.SentRequests, f => f.Nickname == "Minstrel");

		// Accept the received request.
		FriendManager.FriendStruct piper = FriendManager.List_FriendReceiveRequestList.Single(f => f.strUserNickName == "Piper");
		popup.InitUserInfoPopup(piper, true, true);
		Pump(() => popup.InfoNameText.text == "Piper");
		popup.Confirm_OnClickFriendRequest();
		Pump(() => FriendManager.List_MyFriendList.Any(f => f.strUserNickName == "Piper"));
		Assert.Contains(account.Friends, f => f.Nickname == "Piper");
		Assert.DoesNotContain(account.ReceivedRequests, f => f.Nickname == "Piper");

		// Delete a friend from its row.
		FriendListItemController row = new GameObject("FriendRow").AddComponent<FriendListItemController>();
		row.Init(FriendManager.List_MyFriendList.Single(f => f.strUserNickName == "Bard"));
		row.Confirm_Friend_Delete();
		Pump(() => !FriendManager.List_MyFriendList.Any(f => f.strUserNickName == "Bard"));
		Assert.DoesNotContain(account.Friends, f => f.Nickname == "Bard");
	}

	[Fact]
	public void ChannelAndWhisperMessagesComeBackToTheChatLists()
	{
		Account(6005, "Chatter");
		Login(6005);
		GlobalChattingManager chatting = ISingletonDontDestroy<GlobalChattingManager>.Instance;
		ChatManager chat = LobbyScene.Page<ChatManager>("ChatPopup", true);

		chat.OnChannelChange("7");
		Pump(() => chatting.MY_VIEW_CHANNEL == 7);

		UITextList lines = new GameObject("Lines").AddComponent<UITextList>();
		lines.textLabel = lines.gameObject.AddComponent<UILabel>();
		chat.ChannelChatSend("hello");
		Pump(() => { chatting.RequestList(GlobalChattingManager.CHAT_TAB.CHANNEL, lines); return lines.textLabel.text.Contains("Chatter[/url]: hello"); });

		// A whisper to a player the account knows comes back as sent to that player.
		chat.OnWhisperTab();
		chat._UIWhisperTargetInput.value = "Bard";
		chat.TextInput("psst");
		Pump(() => { chatting.RequestList(GlobalChattingManager.CHAT_TAB.WHISPER, lines); return lines.textLabel.text.Contains("psst"); });
		Assert.Contains("Bard", lines.textLabel.text);
	}
}
