// Column indexes of the Account tables: each FieldXxx.FIELD value is a 0-based column of the table file
// data/tdb/Account/<Table>.txt (named after its TDB_TABLE_INDEX_FLAG).

/// <summary>
/// Columns of Account/Account_Exp. ACCOUNT_EXP_LEVEL is read as column 0.
/// </summary>
public static class FieldAccountExp
{
	public enum FIELD
	{
		ACCOUNT_EXP_LEVEL,
		NEEDEXP,
		TOTAL,
		ACCOUNT_EXP_MAX_UNLIMITED,
	}
}

/// <summary>
/// Columns of Account/Contents_Open.
/// </summary>
public static class FieldContentsOpen
{
	public enum FIELD
	{
		CONTENTS,
		CONTENTS_TYPE,
		LEVEL,
		STAGE_ID,
		CONDITION_LEVEL,
		CONDITION_STAGE_CLEAR,
		EVENT_SCENE,
	}
}

/// <summary>
/// Columns of Account/Attendance_Check.
/// </summary>
public static class FieldAttendanceCheck
{
	public enum FIELD
	{
		ATTENDANCE_CHECK_ACCOUNT,
		XDAYCOUNT,
		REWARD_TYPE,
		REWARD_VALUE,
		COUNT,
	}
}

/// <summary>
/// Columns of Account/Mail_Info.
/// </summary>
public static class FieldMailInfo
{
	public enum FIELD
	{
		Mail_Sender_NPC_TDBID,
	}
}

/// <summary>
/// Columns of Account/LOADINGSCREEN.
/// </summary>
public static class FieldLOADINGSCREEN
{
	public enum FIELD
	{
		TYPE,
		PATH,
	}
}

/// <summary>
/// Columns of Account/TIPLIST.
/// </summary>
public static class FieldTIPLIST
{
	public enum FIELD
	{
		TYPE,
		DESC,
	}
}

/// <summary>
/// Columns of Account/Help.
/// </summary>
public static class FieldHelp
{
	public enum FIELD
	{
		Tab,
		Tab_name,
		LocalKey,
		BackGround,
	}
}

/// <summary>
/// Columns of Account/Account_Change_Reward.
/// </summary>
public static class FieldAccountChangeReward
{
	public enum FIELD
	{
		free_cash,
	}
}

/// <summary>
/// Columns of Account/Image_Manager. scene and displayType are read as columns 0 and 1.
/// </summary>
public static class FieldImageManager
{
	public enum FIELD
	{
		scene,
		displayType,
		language,
		url,
		md5,
	}
}

/// <summary>
/// Columns of Account/Atlas_Manager. ABNAME and TYPE are read as columns 0 and 2.
/// </summary>
public static class FieldAtlasManager
{
	public enum FIELD
	{
		ABNAME,
		ATLASNAME,
		TYPE,
	}
}
