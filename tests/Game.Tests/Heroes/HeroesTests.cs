/*
 * Drives the client from the lobby's hero button through each hero page with scripted input lines,
 * then checks what the run echoed through its show lines and what the server-side account holds
 * afterwards. Each test seeds an account under its own vid and reads the expected row keys from
 * that account before the run. It then compares run.Shown by position, so the show lines and the
 * indexes into Shown must stay in step. The asserts after the run expect the server to have
 * changed that same account object. The Engine collection keeps these tests from running in
 * parallel with the collection's other tests.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

// The hero jobs from Player's start, as a user runs them from the lobby's hero button: the representative
// change, reinforce, evolve, transcend, finality enchant, skill enchant and sale, each through its page's list rows and popups
// to the server, read back with `show` lines and from the server's account (data/GameServer/account.txt:
// heroes 101 (leader) to 106, a second 103 at level 30, two 201 at star 6).
[Collection("Engine")]
public class HeroesTests : ServerRunTest
{
	/// <summary>
	/// Passes one fixed nickname to the inherited two-argument Account, so every test here differs
	/// only by its vid.
	/// </summary>
	ServerAccount Account(long vid)
	{
		return Account(vid, "Alice");
	}

	/// <summary>
	/// Puts the hero page's opening lines before the test's own lines and passes 60 as the run's
	/// seconds, so a test's first line already runs on the hero page.
	/// </summary>
	StartRun.Result Run(long vid, params string[] lines)
	{
		StartRun.Result run = StartRun.Go(Settings(vid, 60, new[] { "LobbyPage.OnClickHeroButton HeroPage", "wait 1" }.Concat(lines).ToArray()));
		// Checked before Shown is read, so a failed login or a thrown exception reports the full
		// log rather than a confusing index mismatch.
		Assert.True(run.InLobby, "the lobby did not come up:\n" + run.Log);
		Assert.True(run.Exceptions.Count == 0, string.Join("\n", run.Exceptions) + "\n" + run.Log);
		return run;
	}

	/// <summary>
	/// nth counts heroes of one table id in account.Heroes order, so Key(account, 201, 1) is the
	/// second 201. ElementAt throws when fewer than nth + 1 such heroes exist, so the seeded
	/// account decides which calls are valid.
	/// </summary>
	long Key(ServerAccount account, int tableId, int nth = 0)
	{
		return account.Heroes.Where(h => h.TableId == tableId).ElementAt(nth).Key;
	}

	/// <summary>
	/// Shown is compared whole, so adding a show line here breaks the assert. The attack label,
	/// with its color tag, is matched verbatim.
	/// </summary>
	[Fact]
	public void TheHeroListShowsEveryHeroAndTheDetailPopupItsStats()
	{
		ServerAccount account = Account(610007);

		StartRun.Result run = Run(610007,
			"HeroSettingPage.OnClickOpenPageByLobby HeroSettingPage", "wait 2",
			"show InfiniteItemBehavior[8].HeroSlot.uniqueKey",
			"HeroSettingPage.OnClickHeroDetailPage HeroDetailPopup", "wait 1",
			"show HeroDetailPopup.heroStatVal_.child0.UILabel", "show HeroDetailPopup.heroStatVal_.child1.UILabel");

		// The ninth hero (the second 201) has its row; the leader 101's details show its HP and attack (with its level 1 weapon's).
		Assert.Equal(new[] { Key(account, 201, 1).ToString(), "700", "84 + [00FF00FF]40" }, run.Shown.ToArray());
	}

	/// <summary>
	/// Selecting nothing first means the page starts on the leader, so the first represent press
	/// must be refused before row 1 is tapped and confirmed.
	/// </summary>
	[Fact]
	public void TheRepresentativeChangeReachesTheServerAndMarksTheNewLeaderInTheList()
	{
		ServerAccount account = Account(610001);
		long leader = Key(account, 101), chosen = Key(account, 102);

		StartRun.Result run = Run(610001,
			"HeroSettingPage.OnClickOpenPageByLobby HeroSettingPage", "wait 2",
			"show InfiniteItemBehavior[0].HeroSlot.uniqueKey", "show InfiniteItemBehavior[1].HeroSlot.uniqueKey",
			"HeroSettingPage.OnClickRepresentHeroButton", "wait 1",		// the leader itself: refused
			"show PopupDialog.defaultLayout.description", "PopupDialog.OnClick1stButton",
			"tap InfiniteItemBehavior[1].eventButton", "wait 2",
			"show HeroSettingPage.heroName_", "show HeroSettingPage.heroLV_", "show HeroSettingPage.heroStarRank_.child2",
			"HeroSettingPage.OnClickRepresentHeroButton", "wait 1", "RepresentHeroPopup.OnClickConfirm", "wait 2",
			"show AccountDataManager.RepresentHeroUniqueKey",
			"show InfiniteItemBehavior[0].HeroSlot.representMark_.gameObject", "show InfiniteItemBehavior[1].HeroSlot.representMark_.gameObject");

		// Shown holds, in order: the two row keys, the refusal text, the selected hero's name and
		// level, its third star child, the client's leader key and the two rows' leader marks.
		Assert.Equal(new[] { leader.ToString(), chosen.ToString(), "This hero is already your leader.", "Merel", "3" }, run.Shown.Take(5).ToArray());
		// A shown game object prints its name and active state before other details, so StartsWith
		// checks only that prefix.
		Assert.StartsWith("child2 (shown", run.Shown[5]);
		Assert.Equal(chosen.ToString(), run.Shown[6]);
		Assert.StartsWith("representMark_ (hidden", run.Shown[7]);
		Assert.StartsWith("representMark_ (shown", run.Shown[8]);
		// The leader flag must move on the server: set on the chosen hero and cleared on the old
		// leader.
		Assert.True(account.Hero(chosen).Leader && !account.Hero(leader).Leader);
	}

	[Fact]
	public void AReinforceWithTwoMaterialsEndsInItsResultPopup()
	{
		ServerAccount account = Account(610002);
		long target = Key(account, 103);
		// Counted before the run because the two materials are removed on the server, which the
		// assert below checks as heroes - 2.
		int heroes = account.Heroes.Count;

		StartRun.Result run = Run(610002,
			"HeroReinforcePage.OnClickOpenPage", "wait 2",
			"show InfiniteItemBehavior[2].HeroSlot.uniqueKey", "tap InfiniteItemBehavior[2].eventButton", "wait 1",
			"show InfiniteItemBehavior[0].HeroSlot.uniqueKey", "show InfiniteItemBehavior[1].HeroSlot.uniqueKey", "show InfiniteItemBehavior[2].HeroSlot.uniqueKey",
			"tap InfiniteItemBehavior[0].eventButton", "wait 1",		// the leader: refused as a material
			"show PopupDialog.defaultLayout.description", "PopupDialog.OnClick1stButton",
			"tap InfiniteItemBehavior[1].eventButton", "tap InfiniteItemBehavior[2].eventButton", "wait 1",
			"show HeroReinforcePage.materialCost", "HeroReinforcePage.ClickLevelUpButton", "wait 1",
			"show HeroReinfocePopup.costLabel", "HeroReinfocePopup.ClickConfirm", "wait 6",
			"show HeroReinfoceResultPopup", "show HeroReinfoceResultPopup.PreHeroStatVal_.child0.UILabel",
			"show HeroReinfoceResultPopup.CurrentheroStatVal_.child0.UILabel", "show HeroReinforcePage.heroLevelLabel");

		// Hero 103 (level 1) fed with 102 and 104 (300 exp each): level 2 in the result popup and on the page.
		Assert.Equal(new[] { target.ToString(), Key(account, 101).ToString(), "The leader hero cannot be used as material.", "60", "60" },
			new[] { run.Shown[0], run.Shown[1], run.Shown[4], run.Shown[5], run.Shown[6] });
		// Shown[2] and Shown[3], the other rows after the target is picked, are not checked; only
		// row 0 (the leader) is, because it is tapped to provoke the refusal.
		Assert.StartsWith("HeroReinfoceResultPopup (shown", run.Shown[7]);
		Assert.Equal(new[] { "1", "2", "2" }, run.Shown.Skip(8).ToArray());
		Assert.Equal(2, account.Hero(target).Level);
		Assert.Equal(heroes - 2, account.Heroes.Count);
		// The 60 shown on the page and again in the confirm popup is the amount charged: 30000 -
		// 60 = 29940.
		Assert.Equal(30000 - 60, account.Gold);
	}

	[Fact]
	public void AnEvolveTurnsAMaxLevelHeroIntoItsEvolvedForm()
	{
		ServerAccount account = Account(610003);
		// The second 103 is used because an evolve needs a max-level hero.
		long hero = Key(account, 103, 1);

		StartRun.Result run = Run(610003,
			"HeroPage.OnHeroPromotionButton HeroEvolvePage", "wait 2",
			"show InfiniteItemBehavior[0].HeroSlot.uniqueKey", "tap InfiniteItemBehavior[0].eventButton", "wait 1",
			"show HeroEvolvePage.promotionCost_", "show HeroEvolvePage.promotionCount2_", "show HeroEvolvePage.labelName",
			"HeroEvolvePage.OnClickPromotion", "wait 1", "HeroEvolvePopup.OnClickConfirm", "wait 4",
			"show HeroEvolvePage.stat", "show HeroReinforceCharView.heroId");

		// The level-30 103 (named Sylva) becomes 203 at star 4; the recipe's gold and materials (3002 x5, 3003 x2) are taken.
		Assert.Equal(new[] { hero.ToString(), "5,000", "2: [FFFFFFFF]5/5; [FFFFFFFF]2/2", "Sylva" }, run.Shown.Take(4).ToArray());
		// Contains is used because the stat line prints more fields than the table id and star
		// rank.
		Assert.Contains("uniqueID=203, starRank=4", run.Shown[4]);
		Assert.Equal("203", run.Shown[5]);
		Assert.Equal(203, account.Hero(hero).TableId);
		Assert.Equal(4, account.Hero(hero).Star);
		// The page showed 2 of 2 held for 3003, so spending both leaves none; an absent key and a
		// zero count both pass.
		Assert.False(account.Materials.ContainsKey(3003) && account.Materials[3003] > 0);
	}

	[Fact]
	public void ATranscendTakesAMaterialOfTheSameGroup()
	{
		ServerAccount account = Account(610004);
		long hero = Key(account, 201), material = Key(account, 201, 1);
		// Both changes are made before Run because the client reads the account from the server at
		// login. The seeded gold would not cover the 50,000 cost, and setting +4 makes this
		// transcend the last step, to +5.
		account.Hero(hero).Transcend = 4;
		account.Gold = 60000;

		// After the hero is tapped, row 0 lists the first valid material instead, which is why row
		// 0 is shown and tapped twice.
		StartRun.Result run = Run(610004,
			"HeroTranscendPage.OnClickOpenPage", "wait 2",
			"show InfiniteItemBehavior[0].HeroSlot.uniqueKey", "tap InfiniteItemBehavior[0].eventButton", "wait 1",
			"show InfiniteItemBehavior[0].HeroSlot.uniqueKey", "tap InfiniteItemBehavior[0].eventButton", "wait 1",
			"show HeroTranscendPage.materialCost", "show HeroTranscendPage.buttonLevelUp.isEnabled",
			"HeroTranscendPage.ClickTranscendButton", "wait 1",
			"HeroReinfocePopup.ClickConfirm", "wait 6",
			"show HeroTranscendResultPopup", "show HeroTranscendResultPopup.heroSlot._transcendenceLabel");

		// A 201 at +4 transcends with the other (same Group) to +5, the last step, for its 50,000 gold.
		Assert.Equal(new[] { hero.ToString(), material.ToString(), "50,000", "True" }, run.Shown.Take(4).ToArray());
		Assert.StartsWith("HeroTranscendResultPopup (shown", run.Shown[4]);
		Assert.Equal("+5", run.Shown[5]);
		Assert.Equal(5, account.Hero(hero).Transcend);
		// A consumed material is gone from the account, so Hero returns null for its key.
		Assert.Null(account.Hero(material));
		// 60000 - 50000 leaves 10000 gold.
		Assert.Equal(60000 - 50000, account.Gold);
	}

	[Fact]
	public void AFinalityEnchantOpensTheNextItemSlotForItsCost()
	{
		ServerAccount account = Account(610008);
		long hero = Key(account, 201), material = Key(account, 201, 1);

		StartRun.Result run = Run(610008,
			"HeroFinalityEnchantPage.OnClickOpenPage", "wait 2",
			"show InfiniteItemBehavior[0].HeroSlot.uniqueKey", "tap InfiniteItemBehavior[0].eventButton", "wait 1",
			"show InfiniteItemBehavior[0].HeroSlot.uniqueKey", "tap InfiniteItemBehavior[0].eventButton", "wait 1",
			"show HeroFinalityEnchantPage.materialCost", "HeroFinalityEnchantPage.ClickFinalityEnchantButton", "wait 1",
			"HeroReinfocePopup.ClickConfirm", "wait 6",
			"show HeroFinalityEnchantResult_Popup");

		// A 201 with three open slots opens its fourth with the other 201 for the first row's 3,000 gold.
		Assert.Equal(new[] { hero.ToString(), material.ToString(), "3,000" }, run.Shown.Take(3).ToArray());
		Assert.StartsWith("HeroFinalityEnchantResult_Popup (shown", run.Shown[3]);
		Assert.Equal(4, account.Hero(hero).ItemSlots);
		Assert.Null(account.Hero(material));
		// The 3,000 shown is what is charged: 30000 - 3000 = 27000.
		Assert.Equal(30000 - 3000, account.Gold);
	}

	[Fact]
	public void ASkillEnchantRaisesTheFirstSkillOfTheHero()
	{
		ServerAccount account = Account(610005);
		long hero = Key(account, 103), material = Key(account, 103, 1);

		// Row 2 holds the first 103, and once it is picked, row 0 lists the other 103 as the
		// material.
		StartRun.Result run = Run(610005,
			"HeroPage.OnClickSkillEnchantButton HeroSkillEnchantPage", "wait 2",
			"show InfiniteItemBehavior[2].HeroSlot.uniqueKey", "tap InfiniteItemBehavior[2].eventButton", "wait 1",
			"show HeroSkillEnchantPage.labelLevel",
			"show InfiniteItemBehavior[0].HeroSlot.uniqueKey", "tap InfiniteItemBehavior[0].eventButton", "wait 1",
			"show HeroSkillEnchantPage.materialCost", "HeroSkillEnchantPage.OnClickSkillEnchantPopup", "wait 1",
			"HeroSkillEnchantPopup.ClickConfirm", "wait 6",
			"show HeroSkillEnchantResultPopup", "show HeroSkillEnchantPage.labelLevel");

		// Hero 103's first skill goes from level 1 to 2 with the other 103 (one UNIT_GROUP_ID) as the material.
		Assert.Equal(new[] { hero.ToString(), "4: 1/3; 1/3; 0/0; 0/0", material.ToString(), "1,000" }, run.Shown.Take(4).ToArray());
		Assert.StartsWith("HeroSkillEnchantResultPopup (shown", run.Shown[4]);
		// The label prints a count and then each skill as level/max, so only the first skill moves
		// from 1/3 to 2/3.
		Assert.Equal("4: 2/3; 1/3; 0/0; 0/0", run.Shown[5]);
		Assert.Null(account.Hero(material));
		Assert.Equal(30000 - 1000, account.Gold);
	}

	[Fact]
	public void ASaleOfTwoHeroesRefusesTheLeader()
	{
		ServerAccount account = Account(610006);
		// next is 104, the hero expected to move into row 1 once 102 and 103 are sold.
		long leader = Key(account, 101), first = Key(account, 102), second = Key(account, 103), next = Key(account, 104);

		StartRun.Result run = Run(610006,
			"HeroSalePage.OpenPage HeroPage", "wait 2",
			"show InfiniteItemBehavior[0].HeroSlot.uniqueKey", "show InfiniteItemBehavior[1].HeroSlot.uniqueKey", "show InfiniteItemBehavior[2].HeroSlot.uniqueKey",
			"tap InfiniteItemBehavior[0].eventButton", "wait 1",
			"show PopupDialog.defaultLayout.description", "PopupDialog.OnClick1stButton",
			"tap InfiniteItemBehavior[1].eventButton", "tap InfiniteItemBehavior[2].eventButton", "wait 1",
			"show HeroSalePage.sellcost_", "HeroSalePage.ClickSaleButton", "wait 1",
			"show HeroSalePopup.goldLabel", "HeroSalePopup.ClickConfirm", "wait 3",
			"show PopupDialog.defaultLayout.description", "show InfiniteItemBehavior[1].HeroSlot.uniqueKey");

		// The leader (first row) is refused; 102 and 103 are sold for 1,500 gold each, and the list moves up.
		Assert.Equal(new[] { leader.ToString(), first.ToString(), second.ToString(), "The leader hero cannot be sold.", "3,000", "3,000",
			"The heroes have been sold.", next.ToString() }, run.Shown.ToArray());
		Assert.Null(account.Hero(first));
		Assert.Null(account.Hero(second));
		Assert.NotNull(account.Hero(leader));
		// A sale adds the shown total: 30000 + 3000 = 33000.
		Assert.Equal(30000 + 3000, account.Gold);
	}
}
