using UnityEngine;

/// <summary>
/// Lives on its own object from the first login page on. An exception anywhere in the game's
/// scripts shows a warning and, once confirmed, logs out back to the login page instead of
/// leaving the client in a broken state. _isUse switches it off while another error dialog that
/// ends in a logout is already up (BattleController's network errors).
/// </summary>
public class ExceptionToLoginPage : MonoBehaviour
{
	public static bool _isUse = true;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void OnEnable()
	{
		Application.logMessageReceived += OnLogMessage;
	}

	void OnDisable()
	{
		Application.logMessageReceived -= OnLogMessage;
	}

	void OnLogMessage(string condition, string stackTrace, LogType type)
	{
		if (type != LogType.Exception)
			return;

		if (_isUse == false)
			return;

		// Before Main exists (or while it is still being made) there is no dialog to show and no
		// logout to go through.
		if (!ISingletonDontDestroy<Main>.IsCreated())
			return;

		// One dialog at a time; OnConfirm turns it back on.
		_isUse = false;

		ISingletonDontDestroy<Main>.Instance.HideWait();
		ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Warning"), condition,
			null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, new PopupDialog.EndCallback(OnConfirm));
	}

	void OnConfirm()
	{
		_isUse = true;
		ISingletonDontDestroy<Main>.Instance.Logout();
	}
}
