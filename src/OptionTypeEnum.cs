/*
 * Tags a UI object with the option it stands for, so AccountPopup can read type_ and route a
 * toggle to the matching setting.
 */
using UnityEngine;

public class OptionTypeEnum : MonoBehaviour
{
	public enum OptionType
	{
		Sound_Effect,
		Sound_BGM,
		Notify_PushOn,
		Notify_PushOff,
		Notify_BattleEndOn,
		Notify_BattleEndOff,
		Graphic_Low,
		Graphic_Medium,
		Graphic_High,
		Frame_Low,
		Frame_Medium,
		Frame_High,
		Option_RaidOn,
		Option_RaidOff,
		Option_ArenaOn,
		Option_ArenaOff,
		Option_SleepOn,
		Option_SleepOff,
		Option_VibrationOn,
		Option_VibrationOff,

		Push_AllOn,
		Push_AllOff,
		Push_NoticeOn,
		Push_NoticeOff,
		Push_TicketOn,
		Push_TicketOff
	};

	public OptionType type_;
}
