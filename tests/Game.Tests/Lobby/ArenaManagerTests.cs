using ClientNetwork;
using UnityEngine;
using Xunit;

// Ranked arena matchmaking as the ranking battle page starts it: the page's start button sends the
// matching request, and once the server has found an opponent the hero selection page opens
// showing that opponent and the team the server gave the player.
[Collection("Engine")]
public class ArenaManagerTests
{
	[Fact]
	public void MatchingRequestGoesOutAndItsReplyOpensHeroSelection()
	{
		using (LobbyPeer server = new LobbyPeer())
		{
			ArenaHeroSelectPage selectPage = LobbyPeer.Page<ArenaHeroSelectPage>("ArenaHeroSelectPage", false);
			ArenaRankingBattlePage rankingPage = LobbyPeer.Page<ArenaRankingBattlePage>("ArenaRankingBattlePage", true);

			rankingPage.OnClickStartMatchingButton();

			// The request carries nothing beyond its id: the server matches by the account.
			PacketRecv request = server.Read(175);
			Assert.Equal(0, request.Remaining);

			short ok = 1;
			PacketSend searching = new PacketSend(176);
			sbyte wait = (sbyte)_SM_REP_PVP_MATCH_FLAG.SM_REP_PVP_MATCH_FLAG.SEARCH_WAIT;
			searching.Add(ref ok);
			searching.Add(ref wait);
			server.Send(searching);

			PacketSend found = new PacketSend(177);
			byte team = (byte)TeamColor.Red;
			byte firstSelect = 0;
			long rivalUID = 77;
			string rivalName = "Rival";
			uint rivalScore = 1234;
			byte rivalTier = (byte)TypePVPTIER.PVP_TIER.GOLD;
			byte rivalTierLevel = 2;
			found.Add(ref ok);
			found.Add(ref team);
			found.Add(ref firstSelect);
			found.Add(ref rivalUID);
			found.Add(ref rivalName);
			found.Add(ref rivalScore);
			found.Add(ref rivalTier);
			found.Add(ref rivalTierLevel);
			server.Send(found);

			server.Pump(() => selectPage.gameObject.activeSelf);

			// What the hero selection page reads to draw the two sides.
			Assert.Equal(TeamColor.Red, ArenaManager.PlayerTeam);
			Assert.Equal(TeamColor.Blue, ArenaManager.OtherPlayerTeam);
			Assert.False(ArenaManager.IsFirstSelect);
			Assert.Equal("Rival", ArenaManager.OtherPlayerName);
			Assert.Equal(1234, ArenaManager.OtherPlayerELOScore);
			Assert.Equal(TypePVPTIER.PVP_TIER.GOLD, ArenaManager.OtherPlayerTier);
			Assert.Equal(2, ArenaManager.OtherPlayerTierLevel);
			Assert.Equal(ArenaPhase.SelectHero, ArenaManager.Phase);
		}
	}
}
