/*
 * Popup listing language items. The first open creates them under the grid, and ClearButton keeps
 * one country's item pressed and clears the rest.
 */
using UnityEngine;



public class SelectServerPopup : LobbyPopup
{
	public GameObject ParentLanguageItem;
	public UIGrid MyGrid;

	[SerializeField] GameObject[] MyItems;

	private bool isFirstLoading = true;


	public void OnOpenPopup(Texture tex)
	{
		blurTexture.mainTexture = tex;
		
		gameObject.SetActive(true);

		if (isFirstLoading)
		{
			isFirstLoading = false;

			// Thirteen items are created on the first open only; later opens reuse the same array.
			int maxLanguage = 13;

			MyItems = new GameObject[maxLanguage];

			for (int nCount = 0; nCount < maxLanguage; nCount++)
			{
				MyItems[nCount] = ClientGameDefine.CreateDynamicObject(ParentLanguageItem, MyGrid.transform, SafeInstantiater.InstantiateType.UI);
			}
		}
	}

	/// <summary>
	/// Every item needs an AccountLanguageItemController; the item for the matching country gets
	/// OnButton and all others get ClearButton.
	/// </summary>
	public void ClearButton(TypeCOUNTRY.COUNTRY MyCountry)
	{
		for (int nCount = 0; nCount < MyItems.Length; nCount++)
		{
			if (MyItems[nCount].GetComponent<AccountLanguageItemController>().GetCountry() == MyCountry)
			{
				MyItems[nCount].GetComponent<AccountLanguageItemController>().OnButton();
				continue;
			}

			MyItems[nCount].GetComponent<AccountLanguageItemController>().ClearButton();
		}
	}

	/// <summary>
	/// On each enable the popup is pushed onto the lobby's popup stack, but only when a LobbyPage
	/// instance exists.
	/// </summary>
	protected override void OnEnable()
	{
		if (LobbyPage.Instance != null)
		{
			LobbyPage.PushPopupWindow(this);
		}
	}

	public void OnCancel()
	{
		this.gameObject.SetActive(false);
	}

	public void OnConfirm()
	{
		this.gameObject.SetActive(false);
	}
}
