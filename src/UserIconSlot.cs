/*
 * Shows a friend's profile picture. Set asks HiveMgr for the user's info by id, the callback picks
 * the picture address, and a coroutine downloads it into userPicture.
 */
using UnityEngine;
using System.Collections;

public class UserIconSlot : MonoBehaviour
{
	public UITexture userPicture;

	public void Set(int _friendID)
	{
		HiveMgr.GetUserInfo(_friendID.ToString(), new HiveMgr.UserInfoCallback(UserInfoCallback));
	}
	void UserInfoCallback(string uid, string nickName, string profileImageURL, bool isFaceBook)
	{
		// An empty address falls back to a default image.
		if (profileImageURL == string.Empty)
		{
			StartCoroutine(ProfileImageSet("http://images.example/default_profile.jpg"));
		}
		else
		{
			StartCoroutine(ProfileImageSet(profileImageURL));
		}
	}
	IEnumerator ProfileImageSet(string profileImageURL)
	{

		Debug.Log(profileImageURL);
		WWW www = new WWW(profileImageURL);
		yield return www;
		// After a failed download the texture is left unchanged, yet the slot is still shown
		// below.
		if (www.error == null && www.isDone)
		{
			if (userPicture != null)
				userPicture.mainTexture = www.texture;
		}
		this.gameObject.SetActive(true);
	}
}
