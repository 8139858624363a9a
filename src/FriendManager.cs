/*
 * Keeps the client's four friend lists (friends, received requests, sent requests,
 * recommendations) in static lists keyed by account UID, fills them from server packets, and
 * queues profile lookups through HiveMgr. Each Recv handler reads a status code first and stops on
 * anything but 1. Full-list packets build up in per-instance temp lists and are swapped into the
 * static list only when the end flag is 1. RecvRefreshCommonUpdateInfo applies incremental changes
 * through FindFriendItem, ModifyFriendItem, DeleteFriendItem and AddFriendItem. Profile lookups
 * run one at a time from a FIFO queue, with 0.5-second retries driven by Invoke.
 */
using System.Collections.Generic;
using static ClientGameDefine;
using UnityEngine;

/// <summary>
/// The four List_* collections are static, while the temp lists, flags and picture queue belong to
/// the instance, so Init clears the shared lists for every reader of this class.
/// </summary>
public class FriendManager : ISingletonDontDestroy<FriendManager>
{
	/// <summary>
	/// The byRelation values written by the handlers follow this enum: 1 for friend-list entries, 2
	/// for received requests, 3 for sent requests and 0 for recommendations.
	/// </summary>
	public enum __FRIEND_RELATION_TYPE__
	{
		FRT_NONE = 0,
		FRT_FRIEND = 1,
		FRT_RECEIVED_REQUEST = 2,
		FRT_REQUESTED = 3
	}

	public enum __FRIEND_SLOT_TYPE__
	{
		FST_FRIEND = 1,
		FST_FRIEND_RECEIVED_REQUEST = 2,
		FST_FRIEND_REQUESTED = 3
	}

	public enum __FRIEND_FELLOWSHIP_TYPE__
	{
		FFT_NONE = 0,
		FFT_COMPANIED_FELLOWSHIP_FRIEND = 1
	}

	/// <summary>
	/// Chooses which static list a helper works on. All_of_Them is handled only by
	/// DeleteFriendItem; AddFriendItem returns false for it, FindFriendItem returns a cleared
	/// struct and ModifyFriendItem changes nothing.
	/// </summary>
	public enum FriendListType
	{
		Friend_List = 1,
		Friend_Receive_Request_List = 2,
		Friend_Request_List = 3,
		Friend_Recommend_List = 4,
		All_of_Them = 5,
	}

	/// <summary>
	/// A value type, so an entry read from a list is a copy and changes to it only take effect once
	/// written back, which is why ModifyFriendItem and the flag methods rebuild lists. n64UID is
	/// the key every lookup matches on. Which fields are filled depends on the packet: sent-request
	/// entries carry only UID, VID, level and nickname.
	/// </summary>
	public struct FriendStruct
	{
		public long n64UID;

		public long n64HiveVID;

		public ushort wAccountLevel;

		public string strUserNickName;

		public byte byPVPRank;

		public int nPVPScore;

		public ushort wLeaderHeroDataIndex;

		public byte byLeaderHeroStar;

		public byte byLeaderHeroLevel;

		public int nChannel;

		public uint dwLastLoginTime;

		/// <summary>
		/// Set locally by the list handlers (0 to 3); only the search result reads it from the
		/// packet.
		/// </summary>
		public byte byRelation;

		public byte byLoginls;

		/// <summary>
		/// Set to 1 by ChangeFriendDAccompaniedFlag, reset to 0 by ClearbyAccompaniedIs, and
		/// otherwise taken from friend, recommendation and friend-addition packets.
		/// </summary>
		public byte byAccompaniedIs;

		/// <summary>
		/// Zeroes every field and sets the nickname to empty rather than null. A cleared struct has
		/// n64UID 0, which is how FindFriendItem signals "not found" and why ModifyFriendItem
		/// ignores such a struct.
		/// </summary>
		public void ClearFriendStruct()
		{
			byLeaderHeroLevel = 0;
			byLeaderHeroStar = 0;
			byLoginls = 0;
			byPVPRank = 0;
			byRelation = 0;
			dwLastLoginTime = 0u;
			n64HiveVID = 0L;
			n64UID = 0L;
			nChannel = 0;
			nPVPScore = 0;
			strUserNickName = string.Empty;
			wAccountLevel = 0;
			wLeaderHeroDataIndex = 0;
			byAccompaniedIs = 0;
		}
	}

	/// <summary>
	/// One pending profile lookup: the VID sent to HiveMgr, the callback to run, and the object
	/// whose liveness decides whether the callback runs.
	/// </summary>
	private struct HivePicture
	{
		public PictureCallback pc;

		public string vid;

		public GameObject target;
	}

	public delegate void PictureCallback(string uid, string nickName, string profileImageURL, bool isFaceBook);

	public bool _isFirstLoadEnd;

	public bool _isFriendPageOpen;

	/// <summary>
	/// Written only by RecvRefreshCommonUpdateInfo, on its success path and on its 0, 94 and 88
	/// error paths.
	/// </summary>
	public uint ServerTime;

	public int HelpCount;

	/// <summary>
	/// The four temp lists collect entries across packets of one multi-packet list until a packet
	/// with end flag 1 arrives. Init does not clear them.
	/// </summary>
	private List<FriendStruct> List_TempMyFriendList = new List<FriendStruct>();

	private List<FriendStruct> tempReceiveRequestList = new List<FriendStruct>();

	private List<FriendStruct> List_TempRecommendFriendList = new List<FriendStruct>();

	private List<FriendStruct> tempMyRequestList = new List<FriendStruct>();

	/// <summary>
	/// The four static lists are reassigned to new List objects when a full list finishes, so a
	/// reference held from before a reload keeps the old contents.
	/// </summary>
	public static List<FriendStruct> List_MyFriendList = new List<FriendStruct>();

	public static List<FriendStruct> List_FriendReceiveRequestList = new List<FriendStruct>();

	public static List<FriendStruct> List_MyRequestList = new List<FriendStruct>();

	public static List<FriendStruct> List_RecommendFList = new List<FriendStruct>();

	/// <summary>
	/// True until a recommendation list or sent-request list is received; while true, FindUserName
	/// returns empty.
	/// </summary>
	public bool _isFirstLoading = true;

	public bool ShuffleItem = true;

	/// <summary>
	/// True while a HiveMgr.GetUserInfo call is outstanding; cleared only in UserInfoCallback.
	/// </summary>
	private bool _isPictureLoading;

	/// <summary>
	/// The head entry stays queued while its lookup is outstanding and is dequeued only when the
	/// response arrives, so the response is matched to the head.
	/// </summary>
	private Queue<HivePicture> List_GetHivePicture = new Queue<HivePicture>();

	/// <summary>
	/// Removes only the first entry with the UID and returns true; returns false when nothing
	/// matched. All_of_Them searches friends, received requests, recommendations and sent requests
	/// in that order and stops at the first hit. For example, a UID present in both the received
	/// and sent lists loses only its received-list entry.
	/// </summary>
	public bool DeleteFriendItem(FriendListType MyListType, long Getn64UID)
	{
		switch (MyListType)
		{
		case FriendListType.Friend_List:
		{
			for (int m = 0; m < List_MyFriendList.Count; m++)
			{
				if (List_MyFriendList[m].n64UID == Getn64UID)
				{
					List_MyFriendList.RemoveAt(m);
					return true;
				}
			}
			return false;
		}
		case FriendListType.Friend_Receive_Request_List:
		{
			for (int k = 0; k < List_FriendReceiveRequestList.Count; k++)
			{
				if (List_FriendReceiveRequestList[k].n64UID == Getn64UID)
				{
					List_FriendReceiveRequestList.RemoveAt(k);
					return true;
				}
			}
			return false;
		}
		case FriendListType.Friend_Recommend_List:
		{
			for (int j = 0; j < List_RecommendFList.Count; j++)
			{
				if (List_RecommendFList[j].n64UID == Getn64UID)
				{
					List_RecommendFList.RemoveAt(j);
					return true;
				}
			}
			return false;
		}
		case FriendListType.Friend_Request_List:
		{
			for (int n = 0; n < List_MyRequestList.Count; n++)
			{
				if (List_MyRequestList[n].n64UID == Getn64UID)
				{
					List_MyRequestList.RemoveAt(n);
					return true;
				}
			}
			return false;
		}
		case FriendListType.All_of_Them:
		{
			for (int l = 0; l < List_MyFriendList.Count; l++)
			{
				if (List_MyFriendList[l].n64UID == Getn64UID)
				{
					List_MyFriendList.RemoveAt(l);
					return true;
				}
			}
			for (int receiveIndex = 0; receiveIndex < List_FriendReceiveRequestList.Count; receiveIndex++)
			{
				if (List_FriendReceiveRequestList[receiveIndex].n64UID == Getn64UID)
				{
					List_FriendReceiveRequestList.RemoveAt(receiveIndex);
					return true;
				}
			}
			for (int recommendIndex = 0; recommendIndex < List_RecommendFList.Count; recommendIndex++)
			{
				if (List_RecommendFList[recommendIndex].n64UID == Getn64UID)
				{
					List_RecommendFList.RemoveAt(recommendIndex);
					return true;
				}
			}
			for (int requestIndex = 0; requestIndex < List_MyRequestList.Count; requestIndex++)
			{
				if (List_MyRequestList[requestIndex].n64UID == Getn64UID)
				{
					List_MyRequestList.RemoveAt(requestIndex);
					return true;
				}
			}
			return false;
		}
		default:
			return false;
		}
	}

	/// <summary>
	/// Appends the entry unless the chosen list already holds its UID, in which case it logs and
	/// returns false. Other lists are not checked, so callers that move a user between lists delete
	/// from All_of_Them first.
	/// </summary>
	public bool AddFriendItem(FriendListType MyListType, FriendStruct MyFS)
	{
		switch (MyListType)
		{
		case FriendListType.Friend_List:
		{
			for (int m = 0; m < List_MyFriendList.Count; m++)
			{
				if (List_MyFriendList[m].n64UID == MyFS.n64UID)
				{
					Debug.Log("이미 내 친구 리스트에 있는 유저입니다: " + MyFS.n64UID);
					return false;
				}
			}
			List_MyFriendList.Add(MyFS);
			return true;
		}
		case FriendListType.Friend_Receive_Request_List:
		{
			for (int k = 0; k < List_FriendReceiveRequestList.Count; k++)
			{
				if (List_FriendReceiveRequestList[k].n64UID == MyFS.n64UID)
				{
					Debug.Log("이미 받은 친구 요청 목록 리스트에 있는 유저입니다: " + MyFS.n64UID);
					return false;
				}
			}
			List_FriendReceiveRequestList.Add(MyFS);
			return true;
		}
		case FriendListType.Friend_Recommend_List:
		{
			for (int j = 0; j < List_RecommendFList.Count; j++)
			{
				if (List_RecommendFList[j].n64UID == MyFS.n64UID)
				{
					Debug.Log("이미 랜덤 친구 리스트에 있는 유저입니다: " + MyFS.n64UID);
					return false;
				}
			}
			List_RecommendFList.Add(MyFS);
			return true;
		}
		case FriendListType.Friend_Request_List:
		{
			for (int l = 0; l < List_MyRequestList.Count; l++)
			{
				if (List_MyRequestList[l].n64UID == MyFS.n64UID)
				{
					Debug.Log("이미 내 친구 리스트에 있는 유저입니다: " + MyFS.n64UID);
					return false;
				}
			}
			List_MyRequestList.Add(MyFS);
			return true;
		}
		default:
			return false;
		}
	}

	/// <summary>
	/// Replaces every entry whose UID matches with ChangeFS and keeps list order. It copies into a
	/// scratch list, then clears and refills the original list object, so references to that list
	/// stay valid. A struct with UID 0 or HiveVID 0 is ignored. This includes a FindFriendItem
	/// miss, so an update for an unknown UID does nothing. All_of_Them falls through without a
	/// case.
	/// </summary>
	public void ModifyFriendItem(FriendListType MyListType, FriendStruct ChangeFS)
	{
		if (ChangeFS.n64UID == 0L || ChangeFS.n64HiveVID == 0L)
		{
			return;
		}
		List<FriendStruct> list = new List<FriendStruct>();
		list.Clear();
		int count = 0;
		int index = 0;
		switch (MyListType)
		{
		case FriendListType.Friend_List:
			count = List_MyFriendList.Count;
			for (index = 0; index < count; index++)
			{
				if (List_MyFriendList[index].n64UID == ChangeFS.n64UID)
				{
					list.Add(ChangeFS);
				}
				else
				{
					list.Add(List_MyFriendList[index]);
				}
			}
			List_MyFriendList.Clear();
			count = list.Count;
			index = 0;
			for (; index < count; index++)
			{
				List_MyFriendList.Add(list[index]);
			}
			list.Clear();
			break;
		case FriendListType.Friend_Receive_Request_List:
			count = List_FriendReceiveRequestList.Count;
			for (index = 0; index < count; index++)
			{
				if (List_FriendReceiveRequestList[index].n64UID == ChangeFS.n64UID)
				{
					list.Add(ChangeFS);
				}
				else
				{
					list.Add(List_FriendReceiveRequestList[index]);
				}
			}
			List_FriendReceiveRequestList.Clear();
			count = list.Count;
			index = 0;
			for (; index < count; index++)
			{
				List_FriendReceiveRequestList.Add(list[index]);
			}
			list.Clear();
			break;
		case FriendListType.Friend_Recommend_List:
			count = List_RecommendFList.Count;
			for (index = 0; index < count; index++)
			{
				if (List_RecommendFList[index].n64UID == ChangeFS.n64UID)
				{
					list.Add(ChangeFS);
				}
				else
				{
					list.Add(List_RecommendFList[index]);
				}
			}
			List_RecommendFList.Clear();
			count = list.Count;
			index = 0;
			for (; index < count; index++)
			{
				List_RecommendFList.Add(list[index]);
			}
			list.Clear();
			break;
		case FriendListType.Friend_Request_List:
			count = List_MyRequestList.Count;
			for (index = 0; index < count; index++)
			{
				if (List_MyRequestList[index].n64UID == ChangeFS.n64UID)
				{
					list.Add(ChangeFS);
				}
				else
				{
					list.Add(List_MyRequestList[index]);
				}
			}
			List_MyRequestList.Clear();
			count = list.Count;
			index = 0;
			for (; index < count; index++)
			{
				List_MyRequestList.Add(list[index]);
			}
			list.Clear();
			break;
		}
	}

	/// <summary>
	/// Sets byAccompaniedIs to 1 on every entry with the UID in all four lists. Unlike
	/// DeleteFriendItem, it does not stop at the first match. Each list is rebuilt the same way as
	/// in ModifyFriendItem, but there is no HiveVID check. UID 0 returns at once.
	/// </summary>
	public void ChangeFriendDAccompaniedFlag(long GetUID)
	{
		if (GetUID == 0L)
		{
			return;
		}
		List<FriendStruct> list = new List<FriendStruct>();
		list.Clear();
		FriendStruct friendStruct = default(FriendStruct);
		friendStruct = new FriendStruct();
		friendStruct.ClearFriendStruct();
		int count = List_MyFriendList.Count;
		for (int i = 0; i < count; i++)
		{
			if (List_MyFriendList[i].n64UID == GetUID)
			{
				// The entry is copied out, changed and added as the copy; assigning the field
				// through the list indexer would not compile for a struct element.
				friendStruct = List_MyFriendList[i];
				friendStruct.byAccompaniedIs = 1;
				list.Add(friendStruct);
			}
			else
			{
				list.Add(List_MyFriendList[i]);
			}
		}
		List_MyFriendList.Clear();
		count = list.Count;
		for (int j = 0; j < count; j++)
		{
			List_MyFriendList.Add(list[j]);
		}
		list.Clear();
		count = List_FriendReceiveRequestList.Count;
		for (int k = 0; k < count; k++)
		{
			if (List_FriendReceiveRequestList[k].n64UID == GetUID)
			{
				friendStruct = List_FriendReceiveRequestList[k];
				friendStruct.byAccompaniedIs = 1;
				list.Add(friendStruct);
			}
			else
			{
				list.Add(List_FriendReceiveRequestList[k]);
			}
		}
		List_FriendReceiveRequestList.Clear();
		count = list.Count;
		for (int l = 0; l < count; l++)
		{
			List_FriendReceiveRequestList.Add(list[l]);
		}
		list.Clear();
		count = List_RecommendFList.Count;
		for (int m = 0; m < count; m++)
		{
			if (List_RecommendFList[m].n64UID == GetUID)
			{
				friendStruct = List_RecommendFList[m];
				friendStruct.byAccompaniedIs = 1;
				list.Add(friendStruct);
			}
			else
			{
				list.Add(List_RecommendFList[m]);
			}
		}
		List_RecommendFList.Clear();
		count = list.Count;
		for (int n = 0; n < count; n++)
		{
			List_RecommendFList.Add(list[n]);
		}
		list.Clear();
		count = List_MyRequestList.Count;
		for (int requestIndex = 0; requestIndex < count; requestIndex++)
		{
			if (List_MyRequestList[requestIndex].n64UID == GetUID)
			{
				friendStruct = List_MyRequestList[requestIndex];
				friendStruct.byAccompaniedIs = 1;
				list.Add(friendStruct);
			}
			else
			{
				list.Add(List_MyRequestList[requestIndex]);
			}
		}
		List_MyRequestList.Clear();
		count = list.Count;
		for (int copyIndex = 0; copyIndex < count; copyIndex++)
		{
			List_MyRequestList.Add(list[copyIndex]);
		}
		list.Clear();
	}

	/// <summary>
	/// Returns a copy of the first match. On a miss it returns a cleared struct, whose n64UID of 0
	/// tells the caller nothing was found. A change to the result reaches the list only through
	/// ModifyFriendItem.
	/// </summary>
	public FriendStruct FindFriendItem(FriendListType MyListType, long GetUID)
	{
		FriendStruct result = default(FriendStruct);
		result = new FriendStruct();
		result.ClearFriendStruct();
		switch (MyListType)
		{
		case FriendListType.Friend_List:
		{
			for (int m = 0; m < List_MyFriendList.Count; m++)
			{
				if (List_MyFriendList[m].n64UID == GetUID)
				{
					return List_MyFriendList[m];
				}
			}
			return result;
		}
		case FriendListType.Friend_Receive_Request_List:
		{
			for (int k = 0; k < List_FriendReceiveRequestList.Count; k++)
			{
				if (List_FriendReceiveRequestList[k].n64UID == GetUID)
				{
					return List_FriendReceiveRequestList[k];
				}
			}
			return result;
		}
		case FriendListType.Friend_Recommend_List:
		{
			for (int j = 0; j < List_RecommendFList.Count; j++)
			{
				if (List_RecommendFList[j].n64UID == GetUID)
				{
					return List_RecommendFList[j];
				}
			}
			return result;
		}
		case FriendListType.Friend_Request_List:
		{
			for (int l = 0; l < List_MyRequestList.Count; l++)
			{
				if (List_MyRequestList[l].n64UID == GetUID)
				{
					return List_MyRequestList[l];
				}
			}
			return result;
		}
		default:
			return result;
		}
	}

	/// <summary>
	/// Caps the sent-request list: with 49 entries it returns true, with 50 or more it returns
	/// false.
	/// </summary>
	public bool isAddRequest()
	{
		if (List_MyRequestList.Count >= 50)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Set to true by CriticalError and read through GetCrashSwitchState. Nothing in this class
	/// sets it back to false, and Init leaves it unchanged.
	/// </summary>
	[SerializeField]
	private bool CrashFriend
	{
		get;
		set;
	}

	public bool GetCrashSwitchState()
	{
		return CrashFriend;
	}

	public void SetCrashSwitch()
	{
		CrashFriend = true;
	}

	/// <summary>
	/// Every Recv handler calls this for status codes 0 and 94.
	/// </summary>
	public void CriticalError()
	{
		SetCrashSwitch();
	}

	/// <summary>
	/// Clears the four shared lists and the picture queue and resets the loading flags. In
	/// client-only mode it then seeds sample entries through TestSetting, so the lists are not
	/// empty after Init there.
	/// </summary>
	public void Init()
	{
		_isFirstLoading = true;
		ShuffleItem = true;
		List_GetHivePicture.Clear();
		List_MyFriendList.Clear();
		List_FriendReceiveRequestList.Clear();
		List_MyRequestList.Clear();
		List_RecommendFList.Clear();
		if (ClientGlobalDefine.clientOnly)
		{
			TestSetting();
		}
	}

	/// <summary>
	/// Searches only the friend list. It returns empty both while the first load is pending and
	/// when the UID is not a friend, so callers cannot tell these cases apart.
	/// </summary>
	public string FindUserName(long AccountUID)
	{
		if (_isFirstLoading)
		{
			return string.Empty;
		}
		for (int i = 0; i < List_MyFriendList.Count; i++)
		{
			if (List_MyFriendList[i].n64UID == AccountUID)
			{
				return List_MyFriendList[i].strUserNickName;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Packet layout: ushort status, byte end flag, ushort count, then count entries in the field
	/// order below. Status 0 or 94 trips the crash switch; any other non-1 code is shown by its
	/// EN_MESSAGE_FLAG name. Both error paths hide the wait indicator and return false. For
	/// example, packets of 30 entries (flag 0) then 12 entries (flag 1) produce a 42-entry friend
	/// list.
	/// </summary>
	public bool RecvFriendList(ClientNetwork.PacketRecv packet)
	{
		ushort Error = 0;
		packet.parse(ref Error);
		if (Error != 1)
		{
			if (Error == 0 || Error == 94)
			{
				CriticalError();
				ISingletonDontDestroy<Main>.Instance.HideWait();
				return false;
			}
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)Error).ToString());
			ISingletonDontDestroy<Main>.Instance.HideWait();
			return false;
		}
		byte endFlag = 0;
		ushort count = 0;
		packet.parse(ref endFlag);
		packet.parse(ref count);
		// One struct is reused across iterations. Add stores a copy, so clearing it afterwards
		// does not alter the stored entry.
		FriendStruct friendStruct = default(FriendStruct);
		friendStruct = new FriendStruct();
		friendStruct.ClearFriendStruct();
		for (int i = 0; i < count; i++)
		{
			packet.parse(ref friendStruct.n64UID);
			packet.parse(ref friendStruct.n64HiveVID);
			packet.parse(ref friendStruct.wAccountLevel);
			friendStruct.strUserNickName = packet.parse();
			packet.parse(ref friendStruct.nPVPScore);
			packet.parse(ref friendStruct.wLeaderHeroDataIndex);
			packet.parse(ref friendStruct.byLeaderHeroStar);
			packet.parse(ref friendStruct.byLeaderHeroLevel);
			packet.parse(ref friendStruct.byLoginls);
			packet.parse(ref friendStruct.nChannel);
			packet.parse(ref friendStruct.dwLastLoginTime);
			// Relation is not in the packet; every entry of this list is marked as a friend.
			friendStruct.byRelation = 1;
			packet.parse(ref friendStruct.byAccompaniedIs);
			List_TempMyFriendList.Add(friendStruct);
			friendStruct.ClearFriendStruct();
		}
		if (endFlag == 1)
		{
			List_MyFriendList.Clear();
			List_MyFriendList = new List<FriendStruct>(List_TempMyFriendList);
			List_TempMyFriendList.Clear();
		}
		return true;
	}

	/// <summary>
	/// Same framing as RecvFriendList, but entries omit PVP score, login flag, channel and
	/// last-login time and get relation 0. _isFirstLoading is cleared on success and on
	/// non-critical errors, but not on codes 0 or 94.
	/// </summary>
	public bool RecvRecommendList(ClientNetwork.PacketRecv packet)
	{
		ushort Error = 0;
		packet.parse(ref Error);
		if (Error != 1)
		{
			if (Error == 0 || Error == 94)
			{
				CriticalError();
				ISingletonDontDestroy<Main>.Instance.HideWait();
				return false;
			}
			_isFirstLoading = false;
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)Error).ToString());
			ISingletonDontDestroy<Main>.Instance.HideWait();
			return false;
		}
		byte endFlag = 0;
		ushort count = 0;
		packet.parse(ref endFlag);
		packet.parse(ref count);
		FriendStruct friendStruct = default(FriendStruct);
		friendStruct = new FriendStruct();
		friendStruct.ClearFriendStruct();
		for (int i = 0; i < count; i++)
		{
			packet.parse(ref friendStruct.n64UID);
			packet.parse(ref friendStruct.n64HiveVID);
			packet.parse(ref friendStruct.wAccountLevel);
			friendStruct.strUserNickName = packet.parse();
			packet.parse(ref friendStruct.wLeaderHeroDataIndex);
			packet.parse(ref friendStruct.byLeaderHeroStar);
			packet.parse(ref friendStruct.byLeaderHeroLevel);
			friendStruct.byRelation = 0;
			packet.parse(ref friendStruct.byAccompaniedIs);
			List_TempRecommendFriendList.Add(friendStruct);
			friendStruct.ClearFriendStruct();
		}
		// Cleared after every successful packet, not only the final one, so FindUserName starts
		// searching as soon as the first recommendation packet arrives.
		_isFirstLoading = false;
		if (endFlag == 1)
		{
			List_RecommendFList.Clear();
			List_RecommendFList = new List<FriendStruct>(List_TempRecommendFriendList);
			List_TempRecommendFriendList.Clear();
		}
		return true;
	}

	/// <summary>
	/// Entries carry no leader-hero data or accompanied flag and get relation 2. This handler
	/// leaves _isFirstLoading unchanged.
	/// </summary>
	public bool RecvReceivedRequestList(ClientNetwork.PacketRecv packet)
	{
		ushort Error = 0;
		packet.parse(ref Error);
		if (Error != 1)
		{
			if (Error == 0 || Error == 94)
			{
				CriticalError();
				ISingletonDontDestroy<Main>.Instance.HideWait();
				return false;
			}
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)Error).ToString());
			ISingletonDontDestroy<Main>.Instance.HideWait();
			return false;
		}
		byte endFlag = 0;
		ushort count = 0;
		packet.parse(ref endFlag);
		packet.parse(ref count);
		FriendStruct friendStruct = default(FriendStruct);
		friendStruct = new FriendStruct();
		friendStruct.ClearFriendStruct();
		for (int i = 0; i < count; i++)
		{
			packet.parse(ref friendStruct.n64UID);
			packet.parse(ref friendStruct.n64HiveVID);
			packet.parse(ref friendStruct.wAccountLevel);
			friendStruct.strUserNickName = packet.parse();
			packet.parse(ref friendStruct.nPVPScore);
			packet.parse(ref friendStruct.byLoginls);
			packet.parse(ref friendStruct.nChannel);
			packet.parse(ref friendStruct.dwLastLoginTime);
			friendStruct.byRelation = 2;
			tempReceiveRequestList.Add(friendStruct);
			friendStruct.ClearFriendStruct();
		}
		if (endFlag == 1)
		{
			List_FriendReceiveRequestList.Clear();
			List_FriendReceiveRequestList = new List<FriendStruct>(tempReceiveRequestList);
			tempReceiveRequestList.Clear();
		}
		return true;
	}

	/// <summary>
	/// Entries hold only UID, VID, account level and nickname, with relation 3. _isFirstLoading is
	/// cleared before the entries are parsed.
	/// </summary>
	public bool RecvRequestedList(ClientNetwork.PacketRecv packet)
	{
		ushort Error = 0;
		packet.parse(ref Error);
		if (Error != 1)
		{
			if (Error == 0 || Error == 94)
			{
				CriticalError();
				ISingletonDontDestroy<Main>.Instance.HideWait();
				return false;
			}
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)Error).ToString());
			ISingletonDontDestroy<Main>.Instance.HideWait();
			return false;
		}
		_isFirstLoading = false;
		byte endFlag = 0;
		ushort count = 0;
		packet.parse(ref endFlag);
		packet.parse(ref count);
		FriendStruct friendStruct = default(FriendStruct);
		friendStruct = new FriendStruct();
		friendStruct.ClearFriendStruct();
		for (int i = 0; i < count; i++)
		{
			packet.parse(ref friendStruct.n64UID);
			packet.parse(ref friendStruct.n64HiveVID);
			packet.parse(ref friendStruct.wAccountLevel);
			friendStruct.strUserNickName = packet.parse();
			friendStruct.byRelation = 3;
			tempMyRequestList.Add(friendStruct);
			friendStruct.ClearFriendStruct();
		}
		if (endFlag == 1)
		{
			List_MyRequestList.Clear();
			List_MyRequestList = new List<FriendStruct>(tempMyRequestList);
			tempMyRequestList.Clear();
		}
		return true;
	}

	/// <summary>
	/// Refreshes the scroll lists for whichever friends page is showing. The add page resets two
	/// lists, once with the first argument true and once false. Other page states do nothing.
	/// </summary>
	public void FriendPageReset()
	{
		switch (FriendsManager.Instance.MyPageState)
		{
		case FriendsManager.PageState.FriendList:
			FriendsManager.Instance.ResetScrollList(true);
			break;
		case FriendsManager.PageState.FriendRequestList:
			FriendsManager.Instance.ResetScrollList(true);
			break;
		case FriendsManager.PageState.FriendAdd:
			FriendsManager.Instance.ResetScrollList(true, true);
			FriendsManager.Instance.ResetScrollList(false, true);
			break;
		}
	}

	/// <summary>
	/// Reads the removed UID and deletes its first match across all lists. The release message and
	/// page refresh happen even if no entry matched.
	/// </summary>
	public bool RecvFriendList_DeleteFriend(ClientNetwork.PacketRecv packet)
	{
		ushort Error = 0;
		packet.parse(ref Error);
		if (Error != 1)
		{
			if (Error == 0 || Error == 94)
			{
				CriticalError();
				ISingletonDontDestroy<Main>.Instance.HideWait();
				return false;
			}
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)Error).ToString());
			ISingletonDontDestroy<Main>.Instance.HideWait();
			return false;
		}
		long deletedUID = 0L;
		packet.parse(ref deletedUID);
		DeleteFriendItem(FriendListType.All_of_Them, deletedUID);
		ClientGameDefine.MsgNotify("msg_Release_Friend", true);
		FriendPageReset();
		return true;
	}

	/// <summary>
	/// Same flow as RecvFriendList_DeleteFriend, but it logs the status code first and shows the
	/// request-deleted message.
	/// </summary>
	public bool RecvRequestList_Delete(ClientNetwork.PacketRecv packet)
	{
		ushort Error = 0;
		packet.parse(ref Error);
		Debug.Log("RecvRequestList_Delete: " + Error);
		if (Error != 1)
		{
			if (Error == 0 || Error == 94)
			{
				CriticalError();
				ISingletonDontDestroy<Main>.Instance.HideWait();
				return false;
			}
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)Error).ToString());
			ISingletonDontDestroy<Main>.Instance.HideWait();
			return false;
		}
		long deletedUID = 0L;
		packet.parse(ref deletedUID);
		DeleteFriendItem(FriendListType.All_of_Them, deletedUID);
		ClientGameDefine.MsgNotify("msg_Friends_RequestDelete_Done", true);
		FriendPageReset();
		return true;
	}

	/// <summary>
	/// Parses one user, including the relation sent by the server, and passes it to the user-info
	/// popup without storing it in any list. Unlike the list handlers, it also hides the wait
	/// indicator on success.
	/// </summary>
	public bool RecvUserSearchResult(ClientNetwork.PacketRecv packet)
	{
		ushort Error = 0;
		packet.parse(ref Error);
		if (Error != 1)
		{
			if (Error == 0 || Error == 94)
			{
				CriticalError();
				ISingletonDontDestroy<Main>.Instance.HideWait();
				return false;
			}
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)Error).ToString());
			ISingletonDontDestroy<Main>.Instance.HideWait();
			return false;
		}
		FriendStruct newStruct = default(FriendStruct);
		newStruct = new FriendStruct();
		newStruct.ClearFriendStruct();
		packet.parse(ref newStruct.n64UID);
		packet.parse(ref newStruct.n64HiveVID);
		packet.parse(ref newStruct.wAccountLevel);
		newStruct.strUserNickName = packet.parse();
		packet.parse(ref newStruct.nPVPScore);
		packet.parse(ref newStruct.wLeaderHeroDataIndex);
		packet.parse(ref newStruct.byLeaderHeroStar);
		packet.parse(ref newStruct.byLeaderHeroLevel);
		packet.parse(ref newStruct.byRelation);
		FriendsManager.Instance.FriendsUserInfoPopup.InitUserInfoPopup(newStruct);
		ISingletonDontDestroy<Main>.Instance.HideWait();
		return true;
	}

	/// <summary>
	/// On success, the packet holds the server time and then seven count-prefixed sections in a
	/// fixed order: friend updates, friend deletions, friend additions, received-request updates,
	/// received-request deletions, received-request additions and sent-request deletions. Every
	/// count is read even when zero, so the order must match the sender exactly. The recommendation
	/// list is not touched.
	/// </summary>
	public bool RecvRefreshCommonUpdateInfo(ClientNetwork.PacketRecv packet)
	{
		ushort Error = 0;
		uint serverTime = 0u;
		packet.parse(ref Error);
		if (Error != 1)
		{
			switch (Error)
			{
			default:
			{
				ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)Error).ToString());
				ISingletonDontDestroy<Main>.Instance.HideWait();
				return false;
			}
			// For codes 0 and 94, a server time follows the status and is stored before the
			// message is shown.
			case 0:
			case 94:
			{
				CriticalError();
				uint errorServerTime = 0u;
				packet.parse(ref errorServerTime);
				ServerTime = errorServerTime;
				ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)Error).ToString());
				ISingletonDontDestroy<Main>.Instance.HideWait();
				return false;
			}
			// Code 88 reads the server time, reopens the friends list and returns false without
			// applying any list changes.
			case 88:
				break;
			}
			packet.parse(ref serverTime);
			ServerTime = serverTime;
			FriendsManager.Instance.OnClick_FriendsList();
			ISingletonDontDestroy<Main>.Instance.HideWait();
			return false;
		}
		ushort friendUpdateCount = 0;
		packet.parse(ref serverTime);
		packet.parse(ref friendUpdateCount);
		ServerTime = serverTime;
		FriendStruct newStruct = default(FriendStruct);
		newStruct = new FriendStruct();
		newStruct.ClearFriendStruct();
		if (friendUpdateCount > 0)
		{
			long n64UID = 0L;
			int nPVPScore = 0;
			byte byLoginls = 0;
			int nChannel = 0;
			uint dwLastLoginTime = 0u;
			for (int i = 0; i < friendUpdateCount; i++)
			{
				packet.parse(ref n64UID);
				packet.parse(ref nPVPScore);
				packet.parse(ref byLoginls);
				packet.parse(ref nChannel);
				packet.parse(ref dwLastLoginTime);
				// Find, overwrite and Modify write the four fields back. If the UID is not a
				// friend, Find returns UID 0, so Modify skips it.
				newStruct = FindFriendItem(FriendListType.Friend_List, n64UID);
				newStruct.nPVPScore = nPVPScore;
				newStruct.byLoginls = byLoginls;
				newStruct.nChannel = nChannel;
				newStruct.dwLastLoginTime = dwLastLoginTime;
				ModifyFriendItem(FriendListType.Friend_List, newStruct);
				newStruct.ClearFriendStruct();
			}
		}
		ushort friendDeleteCount = 0;
		packet.parse(ref friendDeleteCount);
		if (friendDeleteCount > 0)
		{
			long n64UID2 = 0L;
			for (int j = 0; j < friendDeleteCount; j++)
			{
				packet.parse(ref n64UID2);
				DeleteFriendItem(FriendListType.Friend_List, n64UID2);
			}
		}
		ushort friendAddCount = 0;
		packet.parse(ref friendAddCount);
		if (friendAddCount > 0)
		{
			newStruct.ClearFriendStruct();
			for (int k = 0; k < friendAddCount; k++)
			{
				packet.parse(ref newStruct.n64UID);
				packet.parse(ref newStruct.n64HiveVID);
				packet.parse(ref newStruct.wAccountLevel);
				newStruct.strUserNickName = packet.parse();
				packet.parse(ref newStruct.nPVPScore);
				packet.parse(ref newStruct.wLeaderHeroDataIndex);
				packet.parse(ref newStruct.byLeaderHeroStar);
				packet.parse(ref newStruct.byLeaderHeroLevel);
				packet.parse(ref newStruct.byLoginls);
				packet.parse(ref newStruct.nChannel);
				packet.parse(ref newStruct.dwLastLoginTime);
				packet.parse(ref newStruct.byAccompaniedIs);
				newStruct.byRelation = 1;
				// Removing the UID from every list first lets the add succeed. An existing friend
				// is moved to the end with fresh data, and a received request becomes a friend.
				// Only the first match is removed, so a copy in a later list can remain.
				DeleteFriendItem(FriendListType.All_of_Them, newStruct.n64UID);
				AddFriendItem(FriendListType.Friend_List, newStruct);
				newStruct.ClearFriendStruct();
			}
		}
		ushort receivedUpdateCount = 0;
		packet.parse(ref receivedUpdateCount);
		if (receivedUpdateCount > 0)
		{
			long n64UID3 = 0L;
			int nPVPScore2 = 0;
			byte byLoginls2 = 0;
			int nChannel2 = 0;
			uint dwLastLoginTime2 = 0u;
			for (int l = 0; l < receivedUpdateCount; l++)
			{
				packet.parse(ref n64UID3);
				packet.parse(ref nPVPScore2);
				packet.parse(ref byLoginls2);
				packet.parse(ref nChannel2);
				packet.parse(ref dwLastLoginTime2);
				// The login flag, channel and last-login time are written back to the
				// received-request entry. A UID that is not in that list is skipped by
				// ModifyFriendItem.
				newStruct = FindFriendItem(FriendListType.Friend_Receive_Request_List, n64UID3);
				newStruct.byLoginls = byLoginls2;
				newStruct.nChannel = nChannel2;
				newStruct.dwLastLoginTime = dwLastLoginTime2;
				ModifyFriendItem(FriendListType.Friend_Receive_Request_List, newStruct);
				newStruct.ClearFriendStruct();
			}
		}
		ushort receivedDeleteCount = 0;
		packet.parse(ref receivedDeleteCount);
		if (receivedDeleteCount > 0)
		{
			long n64UID4 = 0L;
			for (int m = 0; m < receivedDeleteCount; m++)
			{
				packet.parse(ref n64UID4);
				DeleteFriendItem(FriendListType.Friend_Receive_Request_List, n64UID4);
			}
		}
		ushort receivedAddCount = 0;
		packet.parse(ref receivedAddCount);
		if (receivedAddCount > 0)
		{
			newStruct.ClearFriendStruct();
			for (int n = 0; n < receivedAddCount; n++)
			{
				packet.parse(ref newStruct.n64UID);
				packet.parse(ref newStruct.n64HiveVID);
				packet.parse(ref newStruct.wAccountLevel);
				newStruct.strUserNickName = packet.parse();
				packet.parse(ref newStruct.nPVPScore);
				packet.parse(ref newStruct.byLoginls);
				packet.parse(ref newStruct.nChannel);
				packet.parse(ref newStruct.dwLastLoginTime);
				// Received requests get relation 2, matching RecvReceivedRequestList.
				newStruct.byRelation = 2;
				AddFriendItem(FriendListType.Friend_Receive_Request_List, newStruct);
				newStruct.ClearFriendStruct();
			}
		}
		ushort requestDeleteCount = 0;
		packet.parse(ref requestDeleteCount);
		if (requestDeleteCount > 0)
		{
			long n64UID5 = 0L;
			for (int requestIndex = 0; requestIndex < requestDeleteCount; requestIndex++)
			{
				packet.parse(ref n64UID5);
				DeleteFriendItem(FriendListType.Friend_Request_List, n64UID5);
			}
		}
		// The friends list is reopened after all sections are applied. The wait indicator is not
		// hidden on this path.
		FriendsManager.Instance.OnClick_FriendsList();
		return true;
	}

	protected override void OnDestroy()
	{
	}

	/// <summary>
	/// Adds three friends (relation 1) and one recommendation (relation 0) with distinct UIDs 1001
	/// to 1004 and a shared VID. The reused struct starts from default, so fields never assigned,
	/// such as byLoginls and byAccompaniedIs, stay 0.
	/// </summary>
	private void TestSetting()
	{
		FriendStruct minfos = default(FriendStruct);
		minfos.byLeaderHeroLevel = 25;
		minfos.byLeaderHeroStar = 6;
		minfos.byPVPRank = 2;
		minfos.dwLastLoginTime = 16000000u;
		minfos.n64HiveVID = 1000L;
		minfos.n64UID = 1001L;
		minfos.nChannel = 0;
		minfos.nPVPScore = 9999;
		minfos.strUserNickName = "에쉬리트";
		minfos.wAccountLevel = 30;
		minfos.wLeaderHeroDataIndex = 1;
		minfos.byRelation = 1;
		List_MyFriendList.Add(minfos);
		minfos.byLeaderHeroLevel = 30;
		minfos.byLeaderHeroStar = 6;
		minfos.byPVPRank = 2;
		minfos.dwLastLoginTime = 16000000u;
		minfos.n64HiveVID = 1000L;
		minfos.n64UID = 1002L;
		minfos.nChannel = 0;
		minfos.nPVPScore = 9999;
		minfos.strUserNickName = "라일리스";
		minfos.wAccountLevel = 30;
		minfos.wLeaderHeroDataIndex = 61;
		minfos.byRelation = 1;
		List_MyFriendList.Add(minfos);
		minfos.byLeaderHeroLevel = 25;
		minfos.byLeaderHeroStar = 6;
		minfos.byPVPRank = 2;
		minfos.dwLastLoginTime = 16000000u;
		minfos.n64HiveVID = 1000L;
		minfos.n64UID = 1003L;
		minfos.nChannel = 0;
		minfos.nPVPScore = 9999;
		minfos.strUserNickName = "아렌델";
		minfos.wAccountLevel = 30;
		minfos.wLeaderHeroDataIndex = 21;
		minfos.byRelation = 1;
		List_MyFriendList.Add(minfos);
		minfos.byLeaderHeroLevel = 25;
		minfos.byLeaderHeroStar = 6;
		minfos.byPVPRank = 2;
		minfos.dwLastLoginTime = 16000000u;
		minfos.n64HiveVID = 1000L;
		minfos.n64UID = 1004L;
		minfos.nChannel = 0;
		minfos.nPVPScore = 9999;
		minfos.strUserNickName = "아린";
		minfos.wAccountLevel = 30;
		minfos.wLeaderHeroDataIndex = 36;
		minfos.byRelation = 0;
		List_RecommendFList.Add(minfos);
	}

	/// <summary>
	/// Queues the request and tries to start it at once. If a lookup is already outstanding,
	/// GetHivePicture only schedules a retry.
	/// </summary>
	public void RegisterHiveMgr(string VID, PictureCallback pc, GameObject targetObject)
	{
		HivePicture item = default(HivePicture);
		item.pc = pc;
		item.vid = VID;
		item.target = targetObject;
		List_GetHivePicture.Enqueue(item);
		GetHivePicture();
	}

	/// <summary>
	/// Cancels scheduled retries and drops queued requests, but leaves _isPictureLoading as it is.
	/// A response still in flight then finds an empty queue, which UserInfoCallback handles by
	/// clearing again.
	/// </summary>
	public void ClearHivePictureCall()
	{
		CancelInvoke("GetHivePicture");
		List_GetHivePicture.Clear();
	}

	/// <summary>
	/// Invoke and CancelInvoke find this method by its name string, so renaming it also means
	/// changing those strings. Busy: retry in 0.5 seconds. Empty queue: stop retries. Otherwise,
	/// mark busy and request the head VID, leaving the entry queued until the response arrives.
	/// </summary>
	public void GetHivePicture()
	{
		if (_isPictureLoading)
		{
			Invoke("GetHivePicture", 0.5f);
		}
		else if (List_GetHivePicture.Count <= 0)
		{
			CancelInvoke("GetHivePicture");
			_isPictureLoading = false;
		}
		else
		{
			_isPictureLoading = true;
			HiveMgr.GetUserInfo(List_GetHivePicture.Peek().vid, UserInfoCallback);
		}
	}

	/// <summary>
	/// Pairs the response with the queue head, which is valid because only one request is
	/// outstanding at a time. For example, if three requests are registered quickly, A starts at
	/// once. When A's response arrives, it is dequeued, pending retries are cancelled and one retry
	/// is set for 0.5 seconds later, which starts B. C follows the same way.
	/// </summary>
	private void UserInfoCallback(string uid, string nickName, string profileImageURL, bool isFaceBook)
	{
		_isPictureLoading = false;
		if (List_GetHivePicture.Count == 0)
		{
			ClearHivePictureCall();
			return;
		}
		HivePicture hivePicture = List_GetHivePicture.Dequeue();
		// The callback runs only while its target is alive and active; otherwise the entry is
		// dropped. Either way the next queued request is scheduled.
		if (!(hivePicture.target == null) && hivePicture.pc != null && hivePicture.target.activeInHierarchy)
		{
			hivePicture.pc(uid, nickName, profileImageURL, isFaceBook);
		}
		CancelInvoke("GetHivePicture");
		if (List_GetHivePicture.Count > 0)
		{
			Invoke("GetHivePicture", 0.5f);
		}
	}

	/// <summary>
	/// Resets byAccompaniedIs to 0 in all four lists by copying each entry, clearing the flag and
	/// writing it back with ModifyFriendItem. Modify rebuilds the whole list per entry, so each
	/// list costs count squared steps; the count never changes, so the indices stay valid. Entries
	/// with HiveVID 0 are skipped by Modify and keep their flag. It always returns true.
	/// </summary>
	public bool ClearbyAccompaniedIs()
	{
		FriendStruct result = default(FriendStruct);
		for (int i = 0; i < List_MyFriendList.Count; i++)
		{
			result.ClearFriendStruct();
			result = List_MyFriendList[i];
			result.byAccompaniedIs = 0;
			ModifyFriendItem(FriendListType.Friend_List, result);
		}
		for (int j = 0; j < List_FriendReceiveRequestList.Count; j++)
		{
			result.ClearFriendStruct();
			result = List_FriendReceiveRequestList[j];
			result.byAccompaniedIs = 0;
			ModifyFriendItem(FriendListType.Friend_Receive_Request_List, result);
		}
		for (int k = 0; k < List_MyRequestList.Count; k++)
		{
			result.ClearFriendStruct();
			result = List_MyRequestList[k];
			result.byAccompaniedIs = 0;
			ModifyFriendItem(FriendListType.Friend_Request_List, result);
		}
		for (int l = 0; l < List_RecommendFList.Count; l++)
		{
			result.ClearFriendStruct();
			result = List_RecommendFList[l];
			result.byAccompaniedIs = 0;
			ModifyFriendItem(FriendListType.Friend_Recommend_List, result);
		}
		return true;
	}
}
