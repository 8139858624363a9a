using Client_Header;

/// <summary>
/// Which letters a nickname may use on each server: Latin letters and digits everywhere, Hangul
/// syllables on the Korean server, kana and kanji on the Japanese one.
/// </summary>
public static class GlobalLanguageUnicode
{
	/// <summary>
	/// True when the name is not empty, fits NICK_NAME_MAX_UNICODE characters and every character
	/// is allowed on the server named (ClientGlobalDefine.serverName: "KR", "JP", "US", ...).
	/// </summary>
	public static bool CheckUserName(string serverName, string userName)
	{
		if (string.IsNullOrEmpty(userName))
			return false;

		if (userName.Length > HeaderDefine.NICK_NAME_MAX_UNICODE)
			return false;

		for (int i = 0; i < userName.Length; ++i)
		{
			char c = userName[i];

			if (IsLatinOrDigit(c))
				continue;

			if (serverName == "KR" && IsHangul(c))
				continue;

			if (serverName == "JP" && (IsKana(c) || IsKanji(c)))
				continue;

			return false;
		}

		return true;
	}

	static bool IsLatinOrDigit(char c)
	{
		return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9');
	}

	// 가 ~ 힣
	static bool IsHangul(char c)
	{
		return c >= '\uAC00' && c <= '\uD7A3';
	}

	// hiragana, katakana and the long vowel mark
	static bool IsKana(char c)
	{
		return c >= '\u3041' && c <= '\u30FF';
	}

	// CJK unified ideographs
	static bool IsKanji(char c)
	{
		return c >= '\u4E00' && c <= '\u9FFF';
	}
}
