/*
 * Activates the battle's shared buttons according to battle type, and forwards effect show/hide
 * requests only to the buttons that are active.
 */
using UnityEngine;

public class UIBattleCommonButtonGroup : MonoBehaviour
{
	public UIAutoModeButton autoModeButton;
	public UIGameSpeedButton speedChangeButton;
	public BattleUIChatButtonEvent chattingButton;
	public UIBufDetailButton bufDetailButton;
	public ActiveSkillButton skillbutton;

	public void SetButtons(ClientGameDefine.BattleType _battleType)
	{
		this.gameObject.SetActive (true);
		// Arena hides both auto and speed, Raid hides only speed, and every other type shows both;
		// chat is shown in all cases.
		if (_battleType == ClientGameDefine.BattleType.Arena)
		{
			autoModeButton.gameObject.SetActive (false);
			speedChangeButton.gameObject.SetActive (false);
		}
		else if (_battleType == ClientGameDefine.BattleType.Raid)
		{
			autoModeButton.gameObject.SetActive (true);
			speedChangeButton.gameObject.SetActive (false);
		}else{
			autoModeButton.gameObject.SetActive (true);
			speedChangeButton.gameObject.SetActive (true);
		}

		chattingButton.gameObject.SetActive (true);

	}
	// show or un-show button state "fx"
	public void ShowCommonButtonsUIFX(bool _enable)
	{
		if (autoModeButton.gameObject.activeSelf)
			autoModeButton.CheckRenderButtonFX (_enable);

		if (speedChangeButton.gameObject.activeSelf)
			speedChangeButton.CheckRenderButtonFX (_enable);

		if (skillbutton.gameObject.activeSelf)
			skillbutton.CheckRenderButtonFX (_enable);
	}
}
