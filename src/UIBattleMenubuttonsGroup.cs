/*
 * Chooses which end-of-battle menu buttons appear and where they go, each time this object is
 * enabled. OnEnable marks the battle phase as finished and then picks the victory or defeat
 * allocator from BattleController.isVictory. Each allocator hides every button, then branches on
 * StageManager.BattleType and calls layout helpers. Each helper activates a button and moves it
 * onto the world position of an anchor. A button's enum value is its index into menuButtons, and
 * the row helpers chain so that their last argument lands on row anchor 5.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 배틀 종료 후 메뉴버튼 재배치
/// </summary>	
public class UIBattleMenubuttonsGroup : MonoBehaviour
{
	/// <summary>
	/// Each value is cast to int and used as an index into menuButtons, so the inspector order of
	/// menuButtons must follow these numbers.
	/// </summary>
	public enum MenuButtonType
	{
		Statistics		= 0,
		Restart			= 1,
		ToLobby			= 2,
		ImmediatelyStart = 3,
		Map				= 4,
		NextArea		= 5,
		DailyDungeonRoom = 6,
		BardSongRoom = 7,
		ArenaMain = 8,
		RaidWaitRoom = 9
	}

	/// <summary>
	/// Indexed by MenuButtonType, so it needs at least ten entries (RaidWaitRoom = 9); the hide
	/// loops touch every entry.
	/// </summary>
	public Button[]			menuButtons;
	/// <summary>
	/// Row anchors: the used helpers read slots 0, 3, 4 and 5, and FourButtons and FiveButtons add
	/// slots 2 and 1, so six entries are needed.
	/// </summary>
	public RectTransform[]	buttonPositions;
	/// <summary>
	/// Column anchors; only slots 0 and 1 are read.
	/// </summary>
	public RectTransform[]	buttonPositionsColumn;

	/// <summary>
	/// Runs every time the group is activated, including when a result screen enables it at the end
	/// of its sequence, so the layout is rebuilt from the current result.
	/// </summary>
	void OnEnable()
	{
		BattleController.SetBattlePhaseBattleFinish();

		if (BattleController.isVictory)
		{
			VictoryAllocateButtons();
		}
		else
		{
			DefeatAllocateButtons();
		}
	}

	public void VictoryAllocateButtons()
	{
		// Hiding everything first means only the buttons placed below stay visible; a battle type
		// that matches no branch leaves the menu empty.
		for (int i = 0; i < menuButtons.Length; i++)
		{
			menuButtons[i].gameObject.SetActive(false);
		}
		if (StageManager.BattleType == ClientGameDefine.BattleType.Adventure)
		{
			LeftOneButton(MenuButtonType.Statistics);
			// ToLobby takes anchor 3, Restart anchor 4 and NextArea anchor 5, through the
			// ThreeButtons to TwoButtons to OneButton chain.
			ThreeButtons(MenuButtonType.ToLobby, MenuButtonType.Restart, MenuButtonType.NextArea);
		}
		else if (StageManager.BattleType == ClientGameDefine.BattleType.Scenario)
		{
			LeftOneButton(MenuButtonType.Statistics);
			TwoButtons(MenuButtonType.ToLobby, MenuButtonType.BardSongRoom);
		}
		else if (StageManager.BattleType == ClientGameDefine.BattleType.DailyDungeon)
		{
			LeftOneButton(MenuButtonType.Statistics);
			TwoButtons(MenuButtonType.ToLobby, MenuButtonType.DailyDungeonRoom);
		}
		else if (StageManager.BattleType == ClientGameDefine.BattleType.Arena)
		{
			LeftOneButton(MenuButtonType.Statistics);
			// ArenaMain reaches row anchor 5 through OneButton, while ToLobby goes to column
			// anchor 1.
			TwoButtonsColumn(MenuButtonType.ArenaMain, MenuButtonType.ToLobby);
		}
		else if (StageManager.BattleType == ClientGameDefine.BattleType.Raid)
		{
			// Raid has no left slot: Statistics sits on row anchor 4 and RaidWaitRoom on anchor 5.
			TwoButtons(MenuButtonType.Statistics, MenuButtonType.RaidWaitRoom);
		}
	}

	public void DefeatAllocateButtons()
	{
		for (int i = 0; i < menuButtons.Length; i++)
		{
			menuButtons[i].gameObject.SetActive(false);
		}

		if (StageManager.BattleType == ClientGameDefine.BattleType.Adventure)
		{
			LeftOneButton(MenuButtonType.Statistics);
			TwoButtons(MenuButtonType.Restart, MenuButtonType.ToLobby);
			menuButtons[4].GetComponent<UICommonMenuButton>().buttonText.text = Localization.Get("Confirm");
		}
		else if (StageManager.BattleType == ClientGameDefine.BattleType.Scenario)
		{
			LeftOneButton(MenuButtonType.Statistics);
			TwoButtons(MenuButtonType.ToLobby, MenuButtonType.BardSongRoom);
		}
		else if (StageManager.BattleType == ClientGameDefine.BattleType.DailyDungeon)
		{
			LeftOneButton(MenuButtonType.Statistics);
			TwoButtons(MenuButtonType.ToLobby, MenuButtonType.DailyDungeonRoom);
		}
		else if (StageManager.BattleType == ClientGameDefine.BattleType.Arena)
		{
			LeftOneButton(MenuButtonType.Statistics);
			TwoButtonsColumn(MenuButtonType.ArenaMain,MenuButtonType.ToLobby);
		}
		else if (StageManager.BattleType == ClientGameDefine.BattleType.Raid)
		{
			TwoButtons(MenuButtonType.Statistics,MenuButtonType.RaidWaitRoom);
		}
	}

	/// <summary>
	/// Slot 0 is kept apart from anchors 3 to 5, which the other helpers fill, so it combines with
	/// them without overlap.
	/// </summary>
	void LeftOneButton(MenuButtonType _pos0_type)
	{
		menuButtons[(int)_pos0_type].gameObject.SetActive(true);
		menuButtons[(int)_pos0_type].transform.position = buttonPositions[0].transform.position;
	}

	void OneButton(MenuButtonType _pos5_type)
	{
		menuButtons[(int)_pos5_type].gameObject.SetActive(true);
		menuButtons[(int)_pos5_type].transform.position = buttonPositions[5].transform.position;
	}

	/// <summary>
	/// Places the first button on anchor 4 and hands the second to OneButton for anchor 5;
	/// ThreeButtons, FourButtons and FiveButtons each add one lower anchor in front of this chain.
	/// </summary>
	void TwoButtons(MenuButtonType _pos4_type, MenuButtonType _pos5_type)
	{
		menuButtons[(int)_pos4_type].gameObject.SetActive(true);
		menuButtons[(int)_pos4_type].transform.position = buttonPositions[4].transform.position;
		OneButton(_pos5_type);
	}

	void ThreeButtons(MenuButtonType _pos3_type, MenuButtonType _pos4_type, MenuButtonType _pos5_type)
	{
		menuButtons[(int)_pos3_type].gameObject.SetActive(true);
		menuButtons[(int)_pos3_type].transform.position = buttonPositions[3].transform.position;
		TwoButtons(_pos4_type, _pos5_type);
	}

	void FourButtons(MenuButtonType _pos2_type, MenuButtonType _pos3_type, MenuButtonType _pos4_type, MenuButtonType _pos5_type)
	{
		menuButtons[(int)_pos2_type].gameObject.SetActive(true);
		menuButtons[(int)_pos2_type].transform.position = buttonPositions[2].transform.position;
		ThreeButtons(_pos3_type, _pos4_type, _pos5_type);
	}

	void FiveButtons(MenuButtonType _pos1_type, MenuButtonType _pos2_type, MenuButtonType _pos3_type, MenuButtonType _pos4_type, MenuButtonType _pos5_type)
	{
		menuButtons[(int)_pos1_type].gameObject.SetActive(true);
		menuButtons[(int)_pos1_type].transform.position = buttonPositions[1].transform.position;
		FourButtons(_pos2_type, _pos3_type, _pos4_type, _pos5_type);
	}

	void OneButtonColumn(MenuButtonType _pos0_type)
	{
		menuButtons[(int)_pos0_type].gameObject.SetActive(true);
		menuButtons[(int)_pos0_type].transform.position = buttonPositionsColumn[0].transform.position;
	}
	
	/// <summary>
	/// Only the second argument uses the column anchors; the first goes to row anchor 5 through
	/// OneButton.
	/// </summary>
	void TwoButtonsColumn(MenuButtonType _pos0_type, MenuButtonType _pos1_type)
	{
		menuButtons[(int)_pos1_type].gameObject.SetActive(true);
		menuButtons[(int)_pos1_type].transform.position = buttonPositionsColumn[1].transform.position;
		OneButton(_pos0_type);
	}
}
