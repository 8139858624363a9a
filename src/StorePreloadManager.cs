/*
 * Loads the store's banner images and keeps the client's copy of store state taken from server
 * packets. Init builds the local cache paths and must run before InitBanner, which reads the
 * banner table and, per banner, either reads the cached file or downloads it, using the MD5
 * remembered in PlayerPrefs and the file on disk to decide. Both loader coroutines hash the bytes
 * they get and store the texture on the banner entry only when the hash matches the table. The
 * Recv handlers each read a result code first, then fill the purchase-limit list or the server
 * time, or apply a purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using System.Net.Sockets;
using ClientNetwork;
using TableDBDefine;

public class StorePreloadManager : ISingletonDontDestroy<StorePreloadManager>
{
	/// <summary>
	/// One purchase-limit entry, as sent by the server: the store table index, how many times it
	/// was bought, and the cool time.
	/// </summary>
	public struct StoreInfo
	{
		public ushort wStoreDataIndex;
		public ushort BuyCount;
		public uint dwCoolTime;
	}
	#region Banner
	public struct BannerType
	{
		public int UID; //상점 고유 번호
		public string URL;
		public TypeSCENE.SCENE Scene; //상점 진열
		public Texture2D Picture;
		public string MD5;
		public TypeSTOREMOVE.STORE_MOVE DisplayType;
	}

	[SerializeField]
	BannerType[] BannerList = null;

	/// <summary>
	/// Buffer shared between BannerImageLoader and SaveBanner; it is set and written with no yield
	/// in between, so two banner coroutines on the main thread never mix their bytes.
	/// </summary>
	byte[] BannerPictureBytes = null;
	#endregion Banner

	#region Store Header Info
	uint ServerTime;
	#endregion Store Header Info

	#region stroe restricted
	List<StoreInfo> StoreRestrictedList = new List<StoreInfo>();
	#endregion stroe restricted





	//path
	string SaveFoloderName = "Store";
	/// <summary>
	/// Cached banners are stored as BannerFilePath + UID + this extension, e.g. UID 7 gives
	/// ".../Store/7.atm".
	/// </summary>
	public string FileExtansion = ".atm";
	public string BannerFilePath = string.Empty;
	/// <summary>
	/// URL form of BannerFilePath, needed because WWW reads local files only through a file URL.
	/// </summary>
	public string MyBannerFilePath = string.Empty;
	string LocalDiskAccessCodeAndroid = "file://";
	string LocalDiskAccessCodeiPhone = "file:///";
	string LocalDiskAccessCodeWindows = "file:///";

	[SerializeField]
	bool IsLoading { get; set; }

	public StorePreloadManager() { }
	public void Init()
	{
		BannerFilePath = Application.persistentDataPath + "/" + SaveFoloderName + "/";

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			MyBannerFilePath = LocalDiskAccessCodeiPhone + BannerFilePath;
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			MyBannerFilePath = LocalDiskAccessCodeAndroid + BannerFilePath;
		}
		else
		{
			MyBannerFilePath = LocalDiskAccessCodeWindows + BannerFilePath;
		}
		IsLoading = true;
	}

	#region Banner
	public void InitBanner()
	{
		int Count = ClientTableDataBaseDefine.ImageManager.GetBannerCount();

		BannerList = new BannerType[Count];
		ClientTableDataBaseDefine.ImageManager.GetBannerList(ref BannerList);



		for (int i = 0; i < Count; i++)
		{
			// The remembered hash is keyed by the banner's position in the table, not by its UID.
			string BannerMD5 = PlayerPrefs.GetString("Banner_" + i);

			if (string.IsNullOrEmpty(BannerMD5) || BannerMD5 != BannerList[i].MD5)
			{
				// The new hash is recorded before the download has finished.
				PlayerPrefs.SetString("Banner_" + i, BannerList[i].MD5);

				if (Directory.Exists(BannerFilePath) == false)
				{
					Directory.CreateDirectory(BannerFilePath);
				}
				// On the next run, a matching hash plus an existing file sends this banner to the
				// disk loader instead.
				StartCoroutine("BannerImageLoader", i);
			}
			else
			{
				FileInfo MyFile = new FileInfo(BannerFilePath + BannerList[i].UID + FileExtansion);
				if (MyFile.Exists == true)
				{
					StartCoroutine("BannerImageDiskLoader", i);
				}
				else
				{
					if (Directory.Exists(BannerFilePath) == false)
					{
						Directory.CreateDirectory(BannerFilePath);
					}
					StartCoroutine("BannerImageLoader", i);
				}
			}
		}
		IsLoading = false;
	}
	IEnumerator BannerImageLoader(int GetIndex)
	{
		WWW www = new WWW(BannerList[GetIndex].URL);

		// Suspends until the download has finished.
		yield return www;
		if (www.isDone)
		{
			// GetMD5 gives upper-case hex and Equals compares case-sensitively, so the table's MD5
			// must be upper-case hex to ever match.
			if (BannerList[GetIndex].MD5.Equals(GetMD5(www.bytes)))
			{
				BannerPictureBytes = new byte[www.bytesDownloaded];
				BannerPictureBytes = www.bytes;
				SaveBanner(GetIndex);
				BannerList[GetIndex].Picture = www.texture;
			}
			else
			{
				// On a hash mismatch the download of the same index starts over in a new
				// coroutine.
				StartCoroutine("BannerImageLoader", GetIndex);
				yield return null;
			}
		}
		www.Dispose();
	}
	IEnumerator BannerImageDiskLoader(int GetIndex)
	{
		// Reads the cached file through its file URL and checks its hash against the table.
		WWW www = new WWW(MyBannerFilePath + BannerList[GetIndex].UID + FileExtansion);

		yield return www;
		if (www.isDone)
		{
			if (BannerList[GetIndex].MD5.Equals(GetMD5(www.bytes)))
			{
				BannerList[GetIndex].Picture = www.texture;
			}
			else
			{
				// A cached file with a wrong hash is replaced by downloading the banner from its
				// URL.
				StartCoroutine("BannerImageLoader", GetIndex);
				yield return null;
			}
		}
		www.Dispose();
	}
	/// <summary>
	/// Runs the same load choice as InitBanner, but only for banners whose Picture is still null,
	/// and reschedules itself one second later until every banner has a picture.
	/// </summary>
	void CheckBanner()
	{
		bool ResultBool = true;

		for (int i = 0; i < BannerList.Length; i++)
		{
			if (BannerList[i].Picture == null)
			{
				ResultBool = false;
				string BannerMD5 = PlayerPrefs.GetString("Banner_" + i);

				if (string.IsNullOrEmpty(BannerMD5) || BannerMD5 != BannerList[i].MD5)
				{
					PlayerPrefs.SetString("Banner_" + i, BannerList[i].MD5);

					if (Directory.Exists(BannerFilePath) == false)
					{
						Directory.CreateDirectory(BannerFilePath);
					}
					StartCoroutine("BannerImageLoader", i);
				}
				else
				{
					FileInfo MyFile = new FileInfo(BannerFilePath + BannerList[i].UID + FileExtansion);
					if (MyFile.Exists == true)
					{
						StartCoroutine("BannerImageDiskLoader", i);
					}
					else
					{
						if (Directory.Exists(BannerFilePath) == false)
						{
							Directory.CreateDirectory(BannerFilePath);
						}
						StartCoroutine("BannerImageLoader", i);
					}
				}
			}
		}

		if (ResultBool)
		{
			IsLoading = false;
		}
		else
		{
			// Cancelling first keeps at most one pending CheckBanner call.
			CancelInvoke("CheckBanner");
			Invoke("CheckBanner", 1);
		}
	}
	/// <summary>
	/// Writes the bytes in BannerPictureBytes to the banner's cache file, replacing any old file,
	/// and returns true when no UnityException was thrown.
	/// </summary>
	bool SaveBanner(int GetIndex)
	{
		try
		{
			using (FileStream stream = new FileStream(BannerFilePath + BannerList[GetIndex].UID + FileExtansion, FileMode.Create))
			{
				stream.Seek(0, SeekOrigin.Begin);
				stream.Write(BannerPictureBytes, 0, BannerPictureBytes.Length);
				stream.Close();
			}
		}
		catch (UnityException e)
		{
			Debug.Log(e.Message);
			return false;
		}
		return true;
	}	
	#endregion Banner

	/// <summary>
	/// Counts banners whose display scene equals MyScene.
	/// </summary>
	int GetSceneCount(TypeSCENE.SCENE MyScene)
	{
		int Count = 0;

		for (int i = 0; i < BannerList.Length; i++)
			if (BannerList[i].Scene == MyScene)
				Count++;

		return Count;

	}

	public Texture2D GetBannerPicture(int GetUID)
	{
		// When banners were never read, this starts loading them and returns null; callers must
		// ask again once the coroutines have set Picture.
		if (BannerList == null)
		{
			InitBanner();
			return null;
		}

		if (BannerList.Length == 0)
		{
			return null;
		}
		else
		{
			for (int i = 0; i < BannerList.Length; i++)
			{
				if (BannerList[i].UID == GetUID)
				{
					// This is still null while that banner's image is loading.
					return BannerList[i].Picture;
				}
			}
		}
		return null;
	}

	public bool isLoading()
	{
		return IsLoading;
	}

	/// <summary>
	/// Hashes the bytes with MD5 and formats them as hex without dashes: bytes 0xAB, 0x01 become
	/// "AB-01" and then "AB01", 32 characters for a full hash.
	/// </summary>
	string GetMD5(byte[] MyGetMD5)
	{
		string ReturnValue = string.Empty;
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

		ReturnValue = BitConverter.ToString(md5.ComputeHash(MyGetMD5));
		ReturnValue = ReturnValue.Replace("-", string.Empty);
		ReturnValue = ReturnValue.ToUpper();

		return  ReturnValue;
	}

	#region Store Info
	/// <summary>
	/// Zero until RecvEnterShop has stored the value from the server.
	/// </summary>
	public uint GetServerTime()
	{
		return ServerTime;
	}
	#endregion Store Info

	#region Restricted
	/// <summary>
	/// Adds the entry when the list is empty; otherwise an entry with the same index is removed and
	/// the new one appended, so it moves to the end.
	/// </summary>
	bool UpdateItem(StoreInfo MyInfo)
	{
		if (StoreRestrictedList.Count < 1)
		{
			StoreRestrictedList.Add(MyInfo);
			return true;
		}

		for (int i= 0; i < StoreRestrictedList.Count; i++)
		{
			if (MyInfo.wStoreDataIndex == StoreRestrictedList[i].wStoreDataIndex)
			{
				StoreRestrictedList.RemoveAt(i);
				StoreRestrictedList.Add(MyInfo);
				break;
			}
		}

		return true;
	}

	/// <summary>
	/// Removes the first entry with this index, if any; returns true either way.
	/// </summary>
	public bool DeleteItem(ushort StoreItemID)
	{
	

		for (int i = 0; i < StoreRestrictedList.Count; i++)
		{
			if (StoreItemID == StoreRestrictedList[i].wStoreDataIndex)
			{
				StoreRestrictedList.RemoveAt(i);
				break;
			}
		}

		return true;
	}

	public bool IsLimiteItem(ushort StoreItemID)
	{
		for (int i = 0; i < StoreRestrictedList.Count; i++)
		{
			if (StoreRestrictedList[i].wStoreDataIndex == StoreItemID)
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Returns a copy of the first matching entry, or an all-zero StoreInfo when none exists;
	/// IsLimiteItem tells these two cases apart.
	/// </summary>
	public StoreInfo GetLimiteItem(ushort StoreItemID)
	{
		StoreInfo MyItem = new StoreInfo();
		MyItem.wStoreDataIndex = 0;
		MyItem.BuyCount = 0;
		MyItem.dwCoolTime = 0;

		for (int i = 0; i < StoreRestrictedList.Count; i++)
		{
			if (StoreRestrictedList[i].wStoreDataIndex == StoreItemID)
			{
				MyItem.wStoreDataIndex = StoreRestrictedList[i].wStoreDataIndex;
				MyItem.BuyCount = StoreRestrictedList[i].BuyCount;
				MyItem.dwCoolTime = StoreRestrictedList[i].dwCoolTime;
				return MyItem;
			}
		}
		return MyItem;
	}
	#endregion Restricted

	#region Shop
	public bool RecvStoreInfo(ClientNetwork.PacketRecv packet)
	{//상점정보 받기		
		ushort wResult = 0;
		packet.parse<ushort>(ref wResult);
		// On any result other than ERR_NONE the flag's name is shown, the wait indicator is
		// hidden, and the rest of the packet is left unread.
		if ((EN_MESSAGE_FLAG.FLAG)wResult != EN_MESSAGE_FLAG.FLAG.ERR_NONE)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)wResult).ToString(), false);
			Main.Instance.HideWait();
			return false;
		}

		byte MyIsRestricted = 0;
		ushort cCount = 0;
		ushort MyStoreDataIndex = 0;
		ushort MyBuyCount = 0;
		uint MyCoolTime = 0;

		// The restricted flag is read to advance the packet but is not kept.
		packet.parse<byte>(ref MyIsRestricted);
		packet.parse<ushort>(ref cCount);
		
		if (cCount > 0)
		{
			StoreInfo MyStoreDatabaseInfo = new StoreInfo();

			for (int i = 0; i < cCount; i++)
			{
				packet.parse<ushort>(ref MyStoreDataIndex);
				packet.parse<ushort>(ref MyBuyCount);
				packet.parse<uint>(ref MyCoolTime);

				MyStoreDatabaseInfo.wStoreDataIndex = MyStoreDataIndex;
				MyStoreDatabaseInfo.BuyCount = MyBuyCount;
				MyStoreDatabaseInfo.dwCoolTime = MyCoolTime;
				// StoreInfo is a struct, so Add stores a copy and reusing one variable is fine;
				// entries are appended without checking, so with a repeated index lookups return
				// the earlier entry.
				StoreRestrictedList.Add(MyStoreDatabaseInfo);
			}
		}

		return true;
	}
	public bool RecvEnterShop(ClientNetwork.PacketRecv packet)
	{//상점정보 수신결과
		ushort wResult = 0;
		packet.parse<ushort>(ref wResult);
		if ((EN_MESSAGE_FLAG.FLAG)wResult != EN_MESSAGE_FLAG.FLAG.ERR_NONE)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)wResult).ToString(), false);
			Main.Instance.HideWait();
			return false;
		}

		uint MyServerTime = 0;
		packet.parse<uint>(ref MyServerTime);
		
		ServerTime = MyServerTime;
		
		Main.Instance.HideWait();
		return true;
	}

	public bool RecvBuyItemRecv(ClientNetwork.PacketRecv packet)
	{//아이템 구입
		ushort wResult = 0;
		packet.parse<ushort>(ref wResult);
		if ((EN_MESSAGE_FLAG.FLAG)wResult != EN_MESSAGE_FLAG.FLAG.ERR_NONE)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)wResult).ToString(), false);
			Main.Instance.HideWait();
			return false;
		}
		
		ushort StoreDataIndex = 0;
		ushort BuyCount = 0;
		uint CoolTime = 0;		
		packet.parse<ushort>(ref StoreDataIndex);

		// The buy count and cool time are read from the packet only when the table's restricted
		// type for this index equals the UNLIMITED value.
		if (ClientTableDataBaseDefine.Store.GetintColumn(StoreDataIndex, FieldStore.FIELD.ePurchaseRestrictedType) == (int)TypeSTOREPURCHASERESTRICTED.STORE_PURCHASE_RESTRICTED.ePURCHASE_RESTRICTED_UNLIMITED)
		{
			StoreInfo MyStoreDatabaseInfo = new StoreInfo();
	
			MyStoreDatabaseInfo.wStoreDataIndex = StoreDataIndex;
			packet.parse<ushort>(ref BuyCount);
			packet.parse<uint>(ref CoolTime);

			MyStoreDatabaseInfo.BuyCount = BuyCount;
			MyStoreDatabaseInfo.dwCoolTime = CoolTime;

			UpdateItem(MyStoreDatabaseInfo);
		}
		
		ResourceMenu.Instance.UpdateCurrentGoods();

		eItemTarget MyItemTarget = (eItemTarget)ClientTableDataBaseDefine.Store.GetintColumn(StoreDataIndex, FieldStore.FIELD.enTarget);
		// Items whose table target is the depot get the mail success message; all others get the
		// plain one.
		if (MyItemTarget == eItemTarget.eItemTarget_DEPOT)
		{
			ClientGameDefine.MsgNotify("msg_Store_Buy_Success_To_Mail", true);
		}
		else
		{
			ClientGameDefine.MsgNotify("msg_Store_Buy_Success", true);
		}

		// Reopens the store on its current tab so the page reflects the purchase.
		StorePageManager.Instance.OpenStore(StorePageManager.Instance._MyTab);
		Main.Instance.HideWait();
		return true;
	}

	public bool RecvBuyExpansionItemRecv(ClientNetwork.PacketRecv packet)
	{ //인벤확장

		ushort wResult = 0;
		packet.parse<ushort>(ref wResult);
		if ((EN_MESSAGE_FLAG.FLAG)wResult != EN_MESSAGE_FLAG.FLAG.ERR_NONE)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)wResult).ToString(), false);
			ISingletonDontDestroy<Main>.Instance.HideWait();
			return false;
		}
		ushort ItemCodeIndex = 0;
		uint ItemCount = 0;
		packet.parse<ushort>(ref ItemCodeIndex);
		packet.parse<uint>(ref ItemCount);

		// The table's expansion column picks which inventory receives ItemCount as its new slot
		// count; None and MAX only show their own names as messages.
		switch ((TypeINVENEXPANSION.INVEN_EXPANSION)ClientTableDataBaseDefine.Store.GetintColumn(ItemCodeIndex, FieldStore.FIELD.enInvenExpansion))
		{
			case TypeINVENEXPANSION.INVEN_EXPANSION.EQUIPMENT:
				ItemDataManager.Instance.CurrentSlotCountID = (int)ItemCount;
				break;
			case TypeINVENEXPANSION.INVEN_EXPANSION.CHARACTER:
				AcquiredUnitList.Instance.CurrentSlotCountID = (int)ItemCount;
				break;
			case TypeINVENEXPANSION.INVEN_EXPANSION.MATERIAL:
				ItemDataMaterialManager.Instance.CurrentSlotCountID = (int)ItemCount;
				break;
			case TypeINVENEXPANSION.INVEN_EXPANSION.None:
				ClientGameDefine.MsgNotify("TypeINVENEXPANSION.INVEN_EXPANSION.None", false);
				break;
			case TypeINVENEXPANSION.INVEN_EXPANSION.MAX:
				ClientGameDefine.MsgNotify("TypeINVENEXPANSION.INVEN_EXPANSION.MAX", false);
				break;




		}

		ResourceMenu.Instance.UpdateCurrentGoods();
		StorePageManager.Instance.OpenStore(StorePageManager.Instance._MyTab);

		// Only the three inventory kinds get a success message; None and MAX get none here.
		switch ((TypeINVENEXPANSION.INVEN_EXPANSION)ClientTableDataBaseDefine.Store.GetintColumn(ItemCodeIndex, FieldStore.FIELD.enInvenExpansion))
		{
			case TypeINVENEXPANSION.INVEN_EXPANSION.EQUIPMENT:
				ClientGameDefine.MsgNotify("msg_Success_Equipment_Ivenexpand", true);
				break;
			case TypeINVENEXPANSION.INVEN_EXPANSION.CHARACTER:
				ClientGameDefine.MsgNotify("msg_Success_Hero_Ivenexpand", true);
				break;
			case TypeINVENEXPANSION.INVEN_EXPANSION.MATERIAL:
				ClientGameDefine.MsgNotify("msg_Success_Material_Ivenexpand", true);
				break;
		}
		
		ISingletonDontDestroy<Main>.Instance.HideWait();
		return true; ;
	}

	#endregion Shop

	public override bool Equals(object o)
	{
		return base.Equals(o);
	}
	public override string ToString()
	{
		return base.ToString();
	}
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
	protected override void OnDestroy()
	{
	}
}
