/*
 * Popup used either to offer continuing a stage or to confirm giving up. Show stores the type and
 * fills the title and body from localization. The confirm and cancel handlers branch on that
 * stored type to send the matching battle request and close the right window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UIBattleContinueWindow : MonoBehaviour
{
	public Text title;
	public Text content;

	public enum BattleNotifyPopupType
	{
		BattleContinue,
		BattleGiveUp
	}

	public BattleNotifyPopupType notifyPopupType;

	void SetTitle(string _title)
	{
		if (title) {
			title.text = _title;
		}
	}

	void SetWindow()
	{
		StringBuilder contentText = new StringBuilder ();
		if (notifyPopupType == BattleNotifyPopupType.BattleContinue) {
			if (title){
				title.text = Localization.Get ("GameRelay");
			}
			// The stage's win count is inserted into the localized restart message as its first
			// format argument.
			int stageWinCount = ClientTableDataBaseDefine.Stage.GetIntColumn (StageManager.StageUniqueID, FieldStageInfo.FIELD.WIN_CNT);
			string strMsg = Localization.Get ("msg_Battle_Restart");
			contentText.AppendFormat (strMsg, stageWinCount);
		} else if (notifyPopupType == BattleNotifyPopupType.BattleGiveUp) {
			if (title){
				title.text = Localization.Get ("Notice");
			}
			contentText.Append (Localization.Get ("msg_giveup_stage"));
		}

		if (content) {
			content.text = contentText.ToString ();
		}
	}

	/// <summary>
	/// Hiding keeps the previous type; the default type is give-up.
	/// </summary>
	public void Show(bool _show,BattleNotifyPopupType _popupType = BattleNotifyPopupType.BattleGiveUp)
	{
		this.gameObject.SetActive (_show);
		if (_show) {
			notifyPopupType = _popupType;
			SetWindow ();
		}
	}

	public void OnClickConfirm()
	{
		// Continue is closed through BattleUI before it reports true; give-up closes the pause
		// menu and this popup before it sends the exit.
		if (notifyPopupType == BattleNotifyPopupType.BattleContinue) {
			if (BattleUI.Instance) {
				BattleUI.Instance.ShowContinueGameWindow (false);
			}
			BattleController.SendBattleContinue(true);
		} else if (notifyPopupType == BattleNotifyPopupType.BattleGiveUp) {
			if (BattleUI.Instance && BattleUI.Instance.pauseMenu) {
				BattleUI.Instance.pauseMenu.SetActive (false);
			}

			Show (false,BattleNotifyPopupType.BattleGiveUp);
			BattleController.SendBattleExit();
		}
	}

	public void OnClickCancel()
	{
		// Cancel on continue still reports false to the battle; on give-up it only closes the
		// popup.
		if (notifyPopupType == BattleNotifyPopupType.BattleContinue) {
			if (BattleUI.Instance) {
				BattleUI.Instance.ShowContinueGameWindow (false);
			}
			BattleController.SendBattleContinue(false);
		} else {
			Show(false,BattleNotifyPopupType.BattleGiveUp);
		}
	}

}
