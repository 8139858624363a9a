/*
 * One selectable language entry. It remembers its country value and owning SelectLanguagePopup,
 * reports clicks to that popup, and shows or hides its check marks when the popup calls OnButton
 * or ClearButton.
 */
using UnityEngine;

public class AccountSelectServerItemController : MonoBehaviour
{
	public UILabel LanguageText;
	public GameObject CheckBox;
	public GameObject CheckBackground;
	TypeCOUNTRY.COUNTRY MyCountry;


	SelectLanguagePopup Instance;

	/// <summary>
	/// Must run before OnClick_Button, which uses the stored popup. isChecked sets the initial
	/// check mark.
	/// </summary>
	public void InitSelectServerCard(TypeCOUNTRY.COUNTRY GetCountry, SelectLanguagePopup GetInstance, bool isChecked = false)
	{
		Instance = GetInstance;
		if (isChecked)
		{
			CheckBox.SetActive(true);
			CheckBackground.SetActive(true);
		}
		else
		{
			CheckBox.SetActive(false);
			CheckBackground.SetActive(false);
		}
		MyCountry = GetCountry;
		LanguageText.text = GetCountryLanguageName(GetCountry);
	}

	public void OnClick_Button()
	{
		// Hands the selection to the popup, which checks the matching entry and clears the others;
		// the entry does not check itself.
		Instance.ClearButton(MyCountry);
	}

	public TypeCOUNTRY.COUNTRY GetCountry()
	{
		return MyCountry;
	}

	public void OnButton()
	{
		CheckBox.SetActive(true);
		CheckBackground.SetActive(true);
	}

	public void ClearButton()
	{
		CheckBox.SetActive(false);
		CheckBackground.SetActive(false);
	}
	
	/// <summary>
	/// Returns each language's name in its own script; a country with no case here shows "-".
	/// </summary>
	string GetCountryLanguageName(TypeCOUNTRY.COUNTRY MyCountry)
	{
		switch (MyCountry)
		{
			case TypeCOUNTRY.COUNTRY.DEUTSCH:
				return "Deutsch";
			case TypeCOUNTRY.COUNTRY.ENGLISH:
				return "English";
			case TypeCOUNTRY.COUNTRY.ESPANOL:
				return "Español";
			case TypeCOUNTRY.COUNTRY.FRANCAIS:
				return "Français";
			case TypeCOUNTRY.COUNTRY.INDONESIAN:
				return "Bahasa Indonesia";
			case TypeCOUNTRY.COUNTRY.JPNESE:
				return "日本語";
			case TypeCOUNTRY.COUNTRY.KOREAN:
				return "한국어";
			case TypeCOUNTRY.COUNTRY.PORTUGUESE:
				return "Português";
			case TypeCOUNTRY.COUNTRY.RUSSIA:
				return "Русский";
			case TypeCOUNTRY.COUNTRY.THAI:
				return "ไทย";
			case TypeCOUNTRY.COUNTRY.VIETNAM:
				return "Tiếng Việt";
			case TypeCOUNTRY.COUNTRY.ZHCN:
				return "简体中文";
			case TypeCOUNTRY.COUNTRY.ZHTW:
				return "繁體中文";
		}
		return "-";
	}


}
