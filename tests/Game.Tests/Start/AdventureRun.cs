using System;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

// An adventure stage as its user plays it, through Player's input lines: the adventure page, the chapter map and
// its second stage node, the stage's info popup, the party, the start without a friend, the battle played by the
// game's auto mode with the heroes' skills, the result and on to the next area's party, and the chapter map, where the
// stage shows its clear stars and the next stage is open; the server records the clear.
[Collection("Engine")]
public class AdventureRunTests : ServerRunTest
{
	// The lines from the lobby to the battle of the chapter's second stage, under way in auto mode.
	static readonly string[] ToBattle =
	{
		"AdventurePage.OnClickOpenPage", "wait 2", "ChapterPage.OnClickOpenPage", "wait 2",
		"show StageManager.battleType", "show StageManager.Chapter", "ChapterPage.OnClickPrevChapter", "show StageManager.Chapter",
		"ChapterPage.OnClickNextChapter", "show StageManager.Chapter", "show NewStageNode[2].lockSprite.gameObject",
		"NewStageNode[1].OnClick", "wait 1", "StageInfoPopup.OnClickReadyButton", "wait 1",
		"BattleReadyPage.OnBattleStart", "wait 1", "FriendAccompanyPopup.OnBattleStart", "wait 1", "PopupDialog.OnClick2ndButton",
		"wait 14", "UIAutoModeButton.OnClickChangeButtonState", "wait 60", "show BattleController.isVictory",
	};



	[Fact]
	public void AStagePickedOnTheChapterMapIsWonWithSkillsAndItsClearShows()
	{
		ServerAccount account = Account(540004, "Alice");
		foreach (short stage in new short[] { 10101, 10102, 10103, 10201 })
			account.Stages[stage] = 3;
		account.Stages.Remove(10202);
		int mandolin = account.Mandolin;

		StartRun.Result run = StartRun.Go(Settings(540004, 240, ToBattle.Concat(new[]
		{
			"UIBattleResultPVE.OnClickTouchToScreen", "wait 8", "BattleUI.OnClickNextArea", "wait 15",
			"show BattleReadyPage.gameObject", "show StageManager.StageUniqueID", "ChapterPage.OnClickOpenPage", "wait 2",
			"show NewStageNode[1].clearStar", "show NewStageNode[2].lockSprite.gameObject",
		}).ToArray()));

		Assert.True(run.Exceptions.Count == 0, string.Join("\n", run.Exceptions) + "\n" + run.Log);
		// every hero's turn found its skill (the game reports a turn without one through Bugsnag)
		Assert.DoesNotContain("Skill is null", run.Log);
		Assert.Contains("-> S2C_BATTLE_SKILL unit 1 skill 1011", serverLog.ToString());
		// the map opens on the chapter of the next stage; the buttons go to the chapter before and back
		Assert.Equal(new[] { "Adventure", "2", "1", "2", "Lock (shown, 0 children)", "True" }, run.Shown.Take(6).ToArray());
		// the next area: the party of the next stage; then its node on the chapter map is open and the cleared one shows its stars
		Assert.StartsWith("BattleReadyPage (shown", run.Shown[6]);
		Assert.Equal("10203", run.Shown[7]);
		Assert.Equal("3: Common_icon_star; Common_icon_star; Common_icon_star", run.Shown[8]);
		Assert.Equal("Lock (hidden, 0 children)", run.Shown[9]);
		Assert.Equal(3, account.Stages[10202]);
		Assert.Equal(mandolin - 5, account.Mandolin);
	}
}
