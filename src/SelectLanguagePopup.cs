/*
 * Runs a language picker. The first opening builds the entries under MyGrid, and every opening
 * checks the current language. Entry clicks call ClearButton, which checks the matching entry,
 * clears the rest and keeps the choice in languageType. OnConfirm closes the popup and, only for a
 * changed language, updates settings, localization and fonts, closes an open chat and
 * re-initializes the store preload.
 */
using UnityEngine;

public class SelectLanguagePopup : LobbyPopup
{
	TypeCOUNTRY.COUNTRY defaultLanguageType;
	TypeCOUNTRY.COUNTRY languageType = TypeCOUNTRY.COUNTRY.ENGLISH;
	public GameObject ParentLanguageItem;
	public UIGrid MyGrid;

	bool isFirstLoading = true;

	GameObject[] MyItems;
	
	public void OnOpenPopup(UnityEngine.Texture tex) 
	{
		blurTexture.mainTexture = tex;
		
		gameObject.SetActive(true);
		
		// Entries are created once and reused; later openings only update the check marks.
		if(isFirstLoading) {
			isFirstLoading = false;
			int range = 3;
			MyItems = new GameObject[range];
			for (int i = 0; i < range; i++)
			{
				MyItems[i] = ClientGameDefine.CreateDynamicObject(ParentLanguageItem, MyGrid.transform, SafeInstantiater.InstantiateType.UI);
				// Entry i gets country value i + 1, so the three entries cover values 1 to 3. The
				// entry equal to the current language starts checked.
				if((int)ClientGlobalDefine.currentLanguage == i + 1)
					MyItems[i].GetComponent<AccountLanguageItemController>().InitLanguageCard((TypeCOUNTRY.COUNTRY)(i + 1), this, true);
				else
					MyItems[i].GetComponent<AccountLanguageItemController>().InitLanguageCard((TypeCOUNTRY.COUNTRY)(i + 1), this, false);
			}
			MyGrid.Reposition();
		}
		// Runs on every opening, which also resets languageType to the current language.
		ClearButton(ClientGlobalDefine.currentLanguage);
	}

	public void ClearButton(TypeCOUNTRY.COUNTRY MyCountry)
	{
		// MyItems is built only by the first OnOpenPopup, so this must not run before that.
		for (int i = 0; i < MyItems.Length; i++)
		{
			if (MyItems[i].GetComponent<AccountLanguageItemController>().GetCountry() == MyCountry)
			{
				MyItems[i].GetComponent<AccountLanguageItemController>().OnButton();
				languageType = MyCountry;
			}
			else
				MyItems[i].GetComponent<AccountLanguageItemController>().ClearButton();
		}
	}

	protected override void OnEnable()
	{
		if (LobbyPage.Instance != null)
		{
			LobbyPage.PushPopupWindow (this);
		}
	}

	// 취소버튼 클릭
	public void OnCancel()
	{
		gameObject.SetActive(false);
	}

	public void OnConfirm()
	{
		gameObject.SetActive(false);

		// Confirming the language already in use only closes the popup.
		if(ClientGlobalDefine.currentLanguage != languageType)
		{
			ClientGlobalDefine.UpdateLanguage(languageType);
			ClientGlobalDefine.currentLanguage = languageType;
			// Localization.language takes the enum name of the chosen country as its string.
			Localization.language = ClientGlobalDefine.currentLanguage.ToString();
			Main.Instance.LoadLanguageFont();

			if(ChatManager._instance != null && ChatManager._instance.gameObject.activeSelf) {
				ChatManager._instance.OnClickCloseButton();
				if(Application.platform == RuntimePlatform.Android) {
					if(GlobalChattingManager.Instance.GetJC().CallStatic<bool>("IS")) {
						GlobalChattingManager.Instance.GetJC().CallStatic("KC");
					}
				}
			}

			if (StorePreloadManager.Instance != null)
			{
				Debug.Log("Called");
				StorePreloadManager.Instance.Init();
				StorePreloadManager.Instance.InitBanner();
			}
		}
	}

	void OnConfirmChangeLanguage()
	{
		if(ChatManager._instance != null && ChatManager._instance.gameObject.activeSelf) {
			ChatManager._instance.OnClickCloseButton();
			if(Application.platform == RuntimePlatform.Android) {
				if(GlobalChattingManager.Instance.GetJC().CallStatic<bool>("IS")) {
					GlobalChattingManager.Instance.GetJC().CallStatic("KC");
				}
			}
		}
		ClientGlobalDefine.UpdateLanguage(languageType);
		Main.Instance.Logout ();
	}

}
