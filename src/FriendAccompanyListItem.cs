/*
 * Draws one row of the companion list. Awake spawns a hero icon under heroSlot. Set, called by
 * FriendAccompanyPopup for each row, fills the labels from a FriendStruct, shows the bonus points
 * and highlights the row if its UID equals StageManager.FriendAccompanyID. OnClick changes that
 * shared selection and asks the popup to RefreshAll, which runs Set on every row again so only the
 * chosen row stays highlighted. UserInfoCallback and ProfileImageSet load a profile picture from a
 * URL.
 */
using UnityEngine;
using System.Collections;

public class FriendAccompanyListItem : MonoBehaviour
{
	/// <summary>
	/// Bonus shown as "+10" for rows whose relation is anything other than FRT_NONE.
	/// </summary>
	private const int                      friendPoint = 10;
	/// <summary>
	/// Bonus shown as "+5" for FRT_NONE rows, which also show recommendLabel.
	/// </summary>
	private const int                      recommendFriendPoint = 5;

	public GameObject                               heroSlot = null;
	public UILabel                                  levelLabel = null;
	public UILabel                                  nameLabel = null;
	public UILabel                                  accountLabel = null;
	public GameObject                               pointUI = null;
	public UILabel                                  pointLabel = null;
	public GameObject                               recommendLabel = null;
	public UITexture                                UserPicture = null;
	public GameObject                               heroSlotPrefab = null;
	public GameObject                               skillSlot = null;
	public GameObject                               skillSlotPrefab = null;

	public GameObject                               selectState;

	private HeroSlot                                heroIcon;

	public GameObject DefaultPicture;

	// ================================================================================================ //
	private FriendManager.FriendStruct              friendInfo = new FriendManager.FriendStruct();
	private FriendAccompanyPopup                    friendAccompanyPopup = null;
	
	
	private void Awake()
	{
		Initialize();
	}
	
	private void Initialize()
	{			
		GameObject instance = (GameObject)ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(heroSlotPrefab, SafeInstantiater.InstantiateType.UI);
		instance.name = "HeroIcon";
		instance.transform.parent = heroSlot.transform;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		heroIcon = instance.GetComponent<HeroSlot>();

		// Setting transform.parent does not change a layer, so the icon and all its children are
		// moved to UI_Popup explicitly.
		ClientUtilityDefine.SetLayerRecursive(instance.transform, LayerMask.NameToLayer("UI_Popup"));
	}
	
	public void Set(ref FriendManager.FriendStruct _friendInfo, FriendAccompanyPopup _friendAccompanyPopup)
	{
		friendAccompanyPopup = _friendAccompanyPopup;
		friendInfo = _friendInfo;

		levelLabel.text = _friendInfo.wAccountLevel.ToString();
		accountLabel.text = _friendInfo.strUserNickName;
		
		string heroName	= ClientTableDataBaseDefine.Hero.GetStringColumn(_friendInfo.wLeaderHeroDataIndex, FieldHero.FIELD.Name);
		nameLabel.text = Localization.Get(heroName);

		// Grade comes from the hero table and is passed with the friend's star count so the icon
		// can draw its star rank.
		int iGrade = ClientTableDataBaseDefine.Hero.GetintColumn(_friendInfo.wLeaderHeroDataIndex, FieldHero.FIELD.Grade);

		heroIcon.DisplayByHeroID(_friendInfo.wLeaderHeroDataIndex);
		heroIcon.SetStarRank(_friendInfo.byLeaderHeroStar, iGrade);		
		heroIcon.SetLevel(_friendInfo.byLeaderHeroLevel, 0, false);

		// Only FFT_COMPANIED_FELLOWSHIP_FRIEND rows hide the point display; every other value
		// shows it.
		if(friendInfo.byAccompaniedIs == (int)FriendManager.__FRIEND_FELLOWSHIP_TYPE__.FFT_COMPANIED_FELLOWSHIP_FRIEND)
		{
			pointUI.SetActive(false);
		}
		else
		{
			pointUI.SetActive(true);
		}

		if(_friendInfo.byRelation == (int)FriendManager.__FRIEND_RELATION_TYPE__.FRT_NONE)
		{
			recommendLabel.SetActive(true);
			pointLabel.text = "+" + recommendFriendPoint.ToString();
		}
		else
		{
			recommendLabel.SetActive(false);
			pointLabel.text = "+" + friendPoint.ToString();
		}

		// The highlight is read from StageManager instead of being kept in the row, so each
		// refresh brings every row in line with the one shared selection.
		if(friendInfo.n64UID == StageManager.FriendAccompanyID)
		{
			SetSelect(true);
		}
		else
		{
			SetSelect(false);
		}
	}

	public void SetSelect(bool _select)
	{
		selectState.SetActive(_select);
	}

	private void UserInfoCallback(string uid, string nickName, string profileImageURL, bool isFaceBook)
	{
		// An empty URL shows the default picture; any other URL hides it and starts the download.
		if(profileImageURL == string.Empty)
		{
			DefaultPicture.SetActive(true);
		}
		else
		{
			DefaultPicture.SetActive(false);
			StartCoroutine(ProfileImageSet(profileImageURL));
		}
	}

	private IEnumerator ProfileImageSet(string profileImageURL)
	{
		Debug.Log(profileImageURL);
		WWW www = new WWW(profileImageURL);
		
		yield return www;
		
		// The texture is only replaced when the request finished without an error; otherwise
		// UserPicture keeps whatever texture it had.
		if(null == www.error && www.isDone)
		{
			UserPicture.mainTexture = www.texture;
		}
	}

	/// <summary>
	/// Clicking the selected row clears the selection (ID 0, FRT_NONE). Clicking any other row
	/// selects it; the relation is FRT_FRIEND only for real friends, and every other relation value
	/// is stored as FRT_NONE.
	/// </summary>
	public void OnClick()
	{
		if(StageManager.FriendAccompanyID == friendInfo.n64UID)
		{
			StageManager.FriendAccompanyID = 0;
			StageManager.FriendAccompanyRelation = FriendManager.__FRIEND_RELATION_TYPE__.FRT_NONE;
		}
		else
		{		
			StageManager.FriendAccompanyID = friendInfo.n64UID;

			if(friendInfo.byRelation == (int)FriendManager.__FRIEND_RELATION_TYPE__.FRT_FRIEND)
			{
				StageManager.FriendAccompanyRelation = FriendManager.__FRIEND_RELATION_TYPE__.FRT_FRIEND;
			}
			else
			{
				StageManager.FriendAccompanyRelation = FriendManager.__FRIEND_RELATION_TYPE__.FRT_NONE;
			}
		}

		// RefreshAll redraws all rows, which removes the highlight from the row that was selected
		// before.
		friendAccompanyPopup.RefreshAll();
	}

}
