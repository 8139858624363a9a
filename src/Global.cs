/*
 * Holds client-wide constants and mutable static settings in ClientGlobalDefine, which Global
 * inherits without adding anything. The static fields carry connection endpoints, font names, the
 * current language, log switches and login state, and any code can read or overwrite them.
 * UpdateLanguage stores the chosen language in memory and in PlayerPrefs, and OpenCommunityUrl
 * reads the in-memory value to choose a link. GetAssetBundlePath picks a base folder per platform,
 * and three wrappers join it with a fixed folder name, creating the directory if it is absent.
 */
using UnityEngine;
using System.IO;

public class Global : ClientGlobalDefine
{
}
#region ClientGlobalDefine Class

public class ClientGlobalDefine
{
	#region Extension definition


	public const string assetBundleExt = ".abd";
	public const string movieExt = ".mp4";
	public const string tdbExt = ".bytes";
	public const string localTDBPath = "/../../Data/Game/TDB/";
	public const string webServerInfoFileName = "WebServerInfo.xml";
	public const string serverInfoFileName = "ServerInfo.xml";
	public const string versionInfoFileName = "VersionInfo.xml";
	public const string tdbVersionFileName = "version.xml";
	public const string accountInfoFileName = "AccountInfo.xml";
	public const string compressedAssetBundleFileName = "pack.zip";

	public const float waitForServeReplyTime = 50.0f;

	/// <summary>
	/// Reference resolution of 1280 by 720, a 16:9 ratio.
	/// </summary>
	public const float defaultResolutionWidth = 1280.0f;
	public const float defaultResolutionHeight = 720.0f;
	
	//AssetBundle Build Folder
	public const string assetbundleOutputFolder = "BuildAssetBundle";
	/// <summary>
	/// These folder names get a leading slash before they go to GetAssetBundlePath, which only uses
	/// them on platforms other than Android and iOS.
	/// </summary>
	public const string assetbundleDownloadFolder = "AssetBundle";
	public const string assetbundlePartialBuildOutputFolder = "PartialBuildAssetBundle";
	/// <summary>
	/// At 30 frames per second, one frame lasts about 0.0333 seconds.
	/// </summary>
	public const float animationFramePerSecond = 30.0f;

	public const string cdsAddress = "http://cds.example/mcc/mcc_check_v2.php?";
	public const string kDivergenceServerGameID = "YOUR_GAME_ID";
	public const bool kConnectTestServer = false;

	/// <summary>
	/// Unlike the constants above, these endpoints are static fields, so they can be reassigned at
	/// run time.
	/// </summary>
	public static string cdnIP = "https://cdn.example";
	public static string cdnSubAddress = "Service";

	public static string serverIP = "game.example:10001";
	public static AppInfoBridge _appInfo = new AppInfoBridge();
	public static string[] kIPData = { "203.0.113.10:10001", "203.0.113.11:10001", "game.example:10001" };
	public static string[] kCDNData = { "http://203.0.113.10/AssetBundle", "https://cdn.example" };

	/// <summary>
	/// One font name per slot; all 18 entries name the same face.
	/// </summary>
	public static string[] languageFont = {
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
			"SourceHanSans_Ralratia-Regular",
		};

	public static string talneniaFont = "SourceHanSans_Ralratia-Medium";
	public static string talneniaFontAB = "ui/font/regular.abd";

	public static string linkCommunityUrlKo = "http://cafe.naver.com/warofcrown";
	public static string linkCommunityUrlEn = "http://forums.example/forums/showthread.php?328785-Announcement-War-of-Crown-Closed-Beta";
	public static string linkCommunityUrlJa = "https://twitter.com/Destiny_Crown";

	public static string _androidMarketAddress = "market://details?id=YOUR_ANDROID_PACKAGE_ID";
	public static string _iosMarketAddress = "http://itune.apple.com/app/idYOUR_IOS_APP_ID";

	public static string _androidCpiAddress = "market://details?id=YOUR_ANDROID_PACKAGE_ID";
	public static string _iosCpiAddress = "http://crossevent.example/redirect/index.html?seq=430";

	public static string serverName = "TestServer";
	public static string id = string.Empty;

	public static int gameServerConnected = 0;

	public static TypeCOUNTRY.COUNTRY currentLanguage = TypeCOUNTRY.COUNTRY.COUNTRY_USA;
    /// <summary>
    /// Thirteen entries, each false at start because bool arrays default to false.
    /// </summary>
    public static bool[] isLanguageFlags = new bool[13];

	public static bool isShowNormalLog = true;
	public static bool isShowWarningLog = true;
	public static bool isShowErrorLog = true;

	public static bool clientOnly = false;
	public static bool isLogin = false;

	public static int tdbVersion = 0;

	public static float AnimationStartTime = 0.0f;

	// delegate
	public delegate void OnEvent();

	public static void UpdateLanguage(TypeCOUNTRY.COUNTRY type, bool lateUpdate = false)
	{
		currentLanguage = type;
		// The language is stored as the enum's integer value, so reordering TypeCOUNTRY.COUNTRY
		// members would change what a stored number means.
		PlayerPrefs.SetInt("CurrentLanguage", (int)currentLanguage);
	}

	public static void OpenCommunityUrl()
	{
		// Only Korea, USA and Japan have their own links; any other language falls to the default
		// branch and gets the same link as USA.
		switch (currentLanguage)
		{
		case TypeCOUNTRY.COUNTRY.COUNTRY_KOREA:
			Application.OpenURL(linkCommunityUrlKo);
			break;
		case TypeCOUNTRY.COUNTRY.COUNTRY_USA:
			Application.OpenURL(linkCommunityUrlEn);
			break;
		case TypeCOUNTRY.COUNTRY.COUNTRY_JAPAN:
			Application.OpenURL(linkCommunityUrlJa);
			break;
		default:
			Application.OpenURL(linkCommunityUrlEn);
			break;
		}
	}

	public static void OpenMarketUrl()
	{
		Application.OpenURL(_androidMarketAddress);
	}

	public static float GetAnimationElapseTime()
	{
		// Seconds since AnimationStartTime on Time.time's clock; for example, a start of 2.0 with
		// Time.time at 5.5 gives 3.5, and a start left at 0 returns Time.time itself.
		return UnityEngine.Time.time - AnimationStartTime;
	}

	public static string GetAssetBundlePath(string folder)
	{
		string path = string.Empty;

        // On Android and iOS the folder argument is ignored and persistentDataPath is returned
        // unchanged; elsewhere the folder string is appended to the parent directory of dataPath,
        // so it sits beside the data folder.
        if (Application.platform == RuntimePlatform.Android)
                path = Application.persistentDataPath;
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
                path = Application.persistentDataPath;
        else
                path = System.IO.Path.GetDirectoryName (Application.dataPath) + folder; 
		return path;
	}

	public static string GetAssetBundlePathToBuilding()
	{
		// On mobile, the folder is ignored, so the build, partial-build and download paths all
		// resolve to the same persistentDataPath.
		string path = GetAssetBundlePath("/" + assetbundleOutputFolder);

		// Creating the directory here lets callers write into the path at once; CreateDirectory
		// also creates any missing parent directories.
		if(!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}

		return path;
	}

	public static string GetAssetBundlePatialPathToBuilding()
	{
		string path = GetAssetBundlePath("/" + assetbundlePartialBuildOutputFolder);
		
		if(!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		
		return path;
	}

	public static string GetAssetBundlePathToDownloading()
	{
		string path = GetAssetBundlePath("/" + assetbundleDownloadFolder);
		
		if(!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		
		return path;
	}

	#endregion
}

#endregion // ClientGlobalDefine Class
