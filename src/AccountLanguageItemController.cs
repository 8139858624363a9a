/*
 * One row of the language list in SelectLanguagePopup. InitLanguageCard stores the country and the
 * popup, sets the check mark, and writes the language's own name into both labels. A click hands
 * the row's country back to the popup through ClearButton(country). OnButton and ClearButton()
 * turn this row's check mark and background on or off, and GetCountry exposes the stored value.
 */
using UnityEngine;

public class AccountLanguageItemController : MonoBehaviour 
{
    public UILabel LanguageText;
    public UILabel LanguageText2;
    public GameObject CheckBox;
    public GameObject CheckBackground;
    private TypeCOUNTRY.COUNTRY MyCountry;
    private SelectLanguagePopup Instance;

    /// <summary>
    /// isChecked defaults to false, so a row starts unchecked unless the caller marks the current
    /// language.
    /// </summary>
    public void InitLanguageCard(TypeCOUNTRY.COUNTRY GetCountry, SelectLanguagePopup GetInstance, bool isChecked = false)
    {
        Instance = GetInstance;

        if(isChecked)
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
        LanguageText2.text = GetCountryLanguageName(GetCountry);
    }

    /// <summary>
    /// Instance must have been set by InitLanguageCard before the first click.
    /// </summary>
    public void OnClick_Button() 
    {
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
    /// Names are written in each language itself rather than localized; any COUNTRY value not
    /// listed shows "-".
    /// </summary>
    private string GetCountryLanguageName(TypeCOUNTRY.COUNTRY MyCountry)
    {
        switch (MyCountry)
        {
            case TypeCOUNTRY.COUNTRY.GERMANY: return "Deutsch";
            case TypeCOUNTRY.COUNTRY.ENGLISH: return "English";
            case TypeCOUNTRY.COUNTRY.ESPANOL: return "Español";
            case TypeCOUNTRY.COUNTRY.FRENCH: return "Français";
            case TypeCOUNTRY.COUNTRY.INDONESIA: return "Bahasa Indonesia";
            case TypeCOUNTRY.COUNTRY.JAPAN: return "日本語";
            case TypeCOUNTRY.COUNTRY.KOREA: return "한국어";
            case TypeCOUNTRY.COUNTRY.PORTUGUES: return "Português";
            case TypeCOUNTRY.COUNTRY.RUSSIA: return "Русский";
            case TypeCOUNTRY.COUNTRY.THAILANT: return "ไทย";
            case TypeCOUNTRY.COUNTRY.VIETNAM: return "Tiếng Việt";
            case TypeCOUNTRY.COUNTRY.CHINA_SIMPLIFIED: return "简体中文";
            case TypeCOUNTRY.COUNTRY.CHINA_TRADITIONAL: return "繁體中文";
            
            default:
                return "-";
        }
    }
}
