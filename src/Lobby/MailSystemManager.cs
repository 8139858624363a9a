using UnityEngine;
using System.Collections.Generic;
using ClientNetwork;

/// <summary>
/// The client's copy of the mailbox. The server pushes the whole list at login (MAIL_LIST) and
/// again whenever the mail page asks (C2S_MAIL_UPDATE_INFO 49 / S2C 50); one mail arriving later
/// comes alone (S2C_MAIL_NEW_INSERT 51). Claiming one mail (52 / 53) or all currency mails of a
/// page (54 / 55) removes them here; the rewards themselves arrive through the usual currency,
/// hero, item and material update messages.
/// </summary>
public class MailSystemManager : ISingletonDontDestroy<MailSystemManager>
{
	/// <summary>
	/// One mail as the server sends it: unique key, TypeMAIL kind, what it carries
	/// (TypeREWARDTYPE category, table id, count) and the server time at which it expires.
	/// </summary>
	public struct Mail
	{
		public long mail_UID;
		public byte mail_Type;
		public byte receive_Item_Category;
		public ushort receive_Item_Type;
		public uint receive_Item_Count;
		public uint expire_Time;
	}

	private List<Mail> mailList = new List<Mail>();

	// Server clock from the last mail list, and the local clock when it came.
	private uint serverTime = 0;
	private float serverTimeReceived = 0.0f;

	protected override void OnDestroy()
	{
		mailList.Clear();
	}

	public void Init()
	{
		mailList.Clear();
		Net.Instance.AddNetworkFunction((ushort)Client_Header.CLIENT_PROTOCOL.S2C_MAIL_NEW_INSERT, new _NetworkFunction(RecvNewMail));
	}

	#region Mail list

	public void GetMailList(ref List<Mail> _list)
	{
		_list.AddRange(mailList);
	}

	/// <summary>
	/// Keys of the currency mails on one page of the mailbox (pages of 30, counted from 1), in
	/// list order: the mails that the all-receive button claims at once.
	/// </summary>
	public void GetCurrencyMailList(ref List<long> _list, int _page)
	{
		int first = (_page - 1) * ClientGameDefine.maxMailCountPerPage;
		int last = first + ClientGameDefine.maxMailCountPerPage;

		for (int i = first; i < last && i < mailList.Count; ++i)
		{
			if (i < 0)
				continue;

			TypeCOSTTYPE.COST_TYPE costType = TypeCOSTTYPE.COST_TYPE.MAX;
			if (GetCurrencyType(mailList[i].receive_Item_Category, ref costType))
			{
				_list.Add(mailList[i].mail_UID);
			}
		}
	}

	/// <summary>
	/// The server's clock now: the time of the last mail list plus the seconds since it came.
	/// </summary>
	public uint GetServerTime()
	{
		return serverTime + (uint)(Time.realtimeSinceStartup - serverTimeReceived);
	}

	public bool GetMail(long _mailUID, ref Mail _mail)
	{
		for (int i = 0; i < mailList.Count; ++i)
		{
			if (mailList[i].mail_UID == _mailUID)
			{
				_mail = mailList[i];
				return true;
			}
		}
		return false;
	}

	void RemoveMail(long _mailUID)
	{
		for (int i = 0; i < mailList.Count; ++i)
		{
			if (mailList[i].mail_UID == _mailUID)
			{
				mailList.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// The reward kinds that are a currency rather than a hero, equipment, material or item:
	/// they need no inventory slot and are claimed together. False for the others.
	/// </summary>
	public static bool GetCurrencyType(byte _category, ref TypeCOSTTYPE.COST_TYPE _costType)
	{
		switch ((TypeREWARDTYPE.REWARD_TYPE)_category)
		{
		case TypeREWARDTYPE.REWARD_TYPE.GOLD:				_costType = TypeCOSTTYPE.COST_TYPE.GOLD;				return true;
		case TypeREWARDTYPE.REWARD_TYPE.GARNET:				_costType = TypeCOSTTYPE.COST_TYPE.GARNET;				return true;
		case TypeREWARDTYPE.REWARD_TYPE.FRIENDSHIP_POINT:	_costType = TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT;	return true;
		case TypeREWARDTYPE.REWARD_TYPE.PVP_COIN:			_costType = TypeCOSTTYPE.COST_TYPE.PVP_COIN;			return true;
		case TypeREWARDTYPE.REWARD_TYPE.STAGEKEY:			_costType = TypeCOSTTYPE.COST_TYPE.STAGEKEY;			return true;
		case TypeREWARDTYPE.REWARD_TYPE.TICKET_100CP:		_costType = TypeCOSTTYPE.COST_TYPE.TICKET_CP100;		return true;
		case TypeREWARDTYPE.REWARD_TYPE.TICKET_NORMALGACHA:	_costType = TypeCOSTTYPE.COST_TYPE.TICKET_NORMALGACHA;	return true;
		case TypeREWARDTYPE.REWARD_TYPE.CONTENT_POINT:		_costType = TypeCOSTTYPE.COST_TYPE.CONTENT_POINT;		return true;
		case TypeREWARDTYPE.REWARD_TYPE.BATTLE_COIN:		_costType = TypeCOSTTYPE.COST_TYPE.BATTLE_COIN;			return true;
		case TypeREWARDTYPE.REWARD_TYPE.SOUL_POINT:			_costType = TypeCOSTTYPE.COST_TYPE.SOUL_POINT;			return true;
		case TypeREWARDTYPE.REWARD_TYPE.SKILL:				_costType = TypeCOSTTYPE.COST_TYPE.EXP_SKILL;			return true;
		case TypeREWARDTYPE.REWARD_TYPE.MAINEQUIP:			_costType = TypeCOSTTYPE.COST_TYPE.BULLION_PURPLE;		return true;
		}
		return false;
	}

	#endregion

	#region Network

	/// <summary>
	/// Mail list layout (MAIL_LIST at login, 50 on request): short result (1 = success),
	/// uint server time, ushort count, then per mail long key, byte mail type, byte reward
	/// category, ushort reward id, uint reward count, uint expiry time.
	/// </summary>
	bool ParseMailList(PacketRecv packet)
	{
		short result = 0;
		packet.parse<short>(ref result);
		if (result != 1)
		{
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}

		uint time = 0;
		ushort count = 0;
		packet.parse<uint>(ref time);
		packet.parse<ushort>(ref count);

		serverTime = time;
		serverTimeReceived = Time.realtimeSinceStartup;

		mailList.Clear();
		for (int i = 0; i < count; ++i)
		{
			mailList.Add(ParseMail(packet));
		}

		return true;
	}

	static Mail ParseMail(PacketRecv packet)
	{
		Mail mail = new Mail();
		packet.parse<long>(ref mail.mail_UID);
		packet.parse<byte>(ref mail.mail_Type);
		packet.parse<byte>(ref mail.receive_Item_Category);
		packet.parse<ushort>(ref mail.receive_Item_Type);
		packet.parse<uint>(ref mail.receive_Item_Count);
		packet.parse<uint>(ref mail.expire_Time);
		return mail;
	}

	public bool RecvFirstMailList(PacketRecv packet)
	{
		if (packet == null)
			return false;

		return ParseMailList(packet);
	}

	public bool RecvRefreshMailList(PacketRecv packet)
	{
		if (packet == null)
		{
			ISingletonDontDestroy<Main>.Instance.HideWait();
			return false;
		}

		if (!ParseMailList(packet))
		{
			ISingletonDontDestroy<Main>.Instance.HideWait();
			return false;
		}

		if (MailManager.Instance != null)
		{
			MailManager.Instance.InitMailPage(GetServerTime());
		}
		else
		{
			ISingletonDontDestroy<Main>.Instance.HideWait();
		}

		return true;
	}

	/// <summary>
	/// One new mail: short result, then one mail as in the list. It goes to the end of the list.
	/// </summary>
	public bool RecvNewMail(PacketRecv packet)
	{
		if (packet == null)
			return false;

		short result = 0;
		packet.parse<short>(ref result);
		if (result != 1)
			return false;

		Mail mail = ParseMail(packet);
		RemoveMail(mail.mail_UID);
		mailList.Add(mail);

		return true;
	}

	/// <summary>
	/// Reply to one claim: short result, long key of the claimed mail. A hero is shown in the
	/// mail page's model viewer, a currency in the received popup, anything else in the
	/// single-item window.
	/// </summary>
	public bool RecvGetSingleMail(PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
			return false;

		short result = 0;
		packet.parse<short>(ref result);
		if (result != 1)
		{
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}

		long mailUID = 0;
		packet.parse<long>(ref mailUID);

		Mail mail = new Mail();
		if (!GetMail(mailUID, ref mail))
			return false;

		RemoveMail(mailUID);

		MailManager mailManager = MailManager.Instance;
		if (mailManager == null)
			return true;

		mailManager.InitCustomPage();

		TypeCOSTTYPE.COST_TYPE costType = TypeCOSTTYPE.COST_TYPE.MAX;
		if ((TypeREWARDTYPE.REWARD_TYPE)mail.receive_Item_Category == TypeREWARDTYPE.REWARD_TYPE.HERO)
		{
			mailManager.Open3DDisplay(mail.receive_Item_Type);
		}
		else if (GetCurrencyType(mail.receive_Item_Category, ref costType))
		{
			if (mailManager._MyPopup != null)
			{
				List<KeyValuePair<TypeCOSTTYPE.COST_TYPE, int>> received = new List<KeyValuePair<TypeCOSTTYPE.COST_TYPE, int>>();
				received.Add(new KeyValuePair<TypeCOSTTYPE.COST_TYPE, int>(costType, (int)mail.receive_Item_Count));
				mailManager._MyPopup.Open(received);
			}
		}
		else if (mailManager.SingleReceivedWindow != null)
		{
			mailManager.SingleReceivedWindow.Open(mail);
		}

		return true;
	}

	/// <summary>
	/// Reply to the all-receive button: short result, byte count, that many long keys of the
	/// claimed mails. The popup sums what was received per currency, in the order the currencies
	/// first appear.
	/// </summary>
	public bool RecvGetMultifulMail(PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
			return false;

		short result = 0;
		packet.parse<short>(ref result);
		if (result != 1)
		{
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}

		byte count = 0;
		packet.parse<byte>(ref count);

		List<KeyValuePair<TypeCOSTTYPE.COST_TYPE, int>> received = new List<KeyValuePair<TypeCOSTTYPE.COST_TYPE, int>>();
		for (int i = 0; i < count; ++i)
		{
			long mailUID = 0;
			packet.parse<long>(ref mailUID);

			Mail mail = new Mail();
			if (!GetMail(mailUID, ref mail))
				continue;

			RemoveMail(mailUID);

			TypeCOSTTYPE.COST_TYPE costType = TypeCOSTTYPE.COST_TYPE.MAX;
			if (!GetCurrencyType(mail.receive_Item_Category, ref costType))
				continue;

			int index = received.FindIndex(pair => pair.Key == costType);
			if (index < 0)
			{
				received.Add(new KeyValuePair<TypeCOSTTYPE.COST_TYPE, int>(costType, (int)mail.receive_Item_Count));
			}
			else
			{
				received[index] = new KeyValuePair<TypeCOSTTYPE.COST_TYPE, int>(costType, received[index].Value + (int)mail.receive_Item_Count);
			}
		}

		MailManager mailManager = MailManager.Instance;
		if (mailManager == null)
			return true;

		mailManager.InitCustomPage();
		if (mailManager._MyPopup != null && received.Count > 0)
		{
			mailManager._MyPopup.Open(received);
		}

		return true;
	}

	#endregion
}
