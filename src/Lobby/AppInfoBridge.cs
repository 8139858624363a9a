using System.Globalization;

/// <summary>
/// Device locale as the game asks for it: language code ("ko", "en", ...), country code ("KR",
/// "US", ...) and the mobile country code of the SIM. Read from the culture of the process; a
/// machine without a SIM has no mobile country code, and a process without a culture no language
/// or country; each of those answers an empty string, which the callers take as "unknown".
/// </summary>
public class AppInfoBridge
{
	public string getLanguage()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		if (culture.LCID == CultureInfo.InvariantCulture.LCID)
			return string.Empty;

		return culture.TwoLetterISOLanguageName;
	}

	public string getCountry()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		if (culture.IsNeutralCulture || culture.LCID == CultureInfo.InvariantCulture.LCID)
			return string.Empty;

		return new RegionInfo(culture.LCID).TwoLetterISORegionName;
	}

	public string getMobileCountryCode()
	{
		return string.Empty;
	}
}
