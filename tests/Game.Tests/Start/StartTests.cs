using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GameServer;
using Xunit;

// The login job from Player's own start: the stand-in server runs in this process on free 127.0.0.1
// ports, and the game goes from its Login scene through the server and version checks, the guest
// sign-in, the resource patch, the tables and the login to the Lobby scene (see StartRun).
[Collection("Engine")]
public class StartTests : ServerRunTest
{
	// A cleared stage, so that the login goes past a new account's tutorial (StoryTests takes the tutorial).
	StartRun.Settings Settings(long vid, int gamePort)
	{
		StartRun.Settings settings = base.Settings(vid, 30);
		settings.Server = "127.0.0.1:" + gamePort;
		return settings;
	}

	[Fact]
	public void ARunReachesTheLobbyWithTheAccountsCurrencies()
	{
		bool created;
		ServerAccount account = server.Game.Accounts.Get(510001, out created);
		account.Nickname = "Alice";
		account.Gold = 45678;
		account.Garnet = 300;
		account.FreeGarnet = 21;
		account.Crystal = 77;
		account.Mandolin = account.MaxMandolin = 12;

		StartRun.Result run = StartRun.Go(Settings(510001, server.Game.Port));

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.True(run.InLobby, "the lobby did not come up:\n" + run.Log);
		Assert.DoesNotContain("LoginPage.OnSendConfirmNickName", run.Lines);
		Assert.Equal("Alice", run.UserName);
		// The lobby's bar: keys, gold, garnets (paid and free), crystals.
		Assert.Equal(new[] { "12/12", string.Format("{0:n0}", 45678), "321", "77" }, run.Goods);
		Assert.Contains("-> FUNCTION.LOBBY_ENTER ok", serverLog.ToString());
		Assert.Equal(Math.Min(4, account.Heroes.Count), run.DeckHeroes);
	}

	[Fact]
	public void ARunWithANewVidPassesTheNicknamePopupThatRefusesEmptyAndProhibitedNames()
	{
		StartRun.Settings settings = Settings(520002, server.Game.Port);
		settings.RefusedNicknames = new[] { "", "admin" };
		StartRun.Result run = StartRun.Go(settings);

		Assert.True(run.Exceptions.Count == 0, run.Log);
		// the client's own checks, each with its reason; none of them reached the server
		Assert.Equal(new[] { "This nickname cannot be used.", "The nickname contains a prohibited word." }, run.Refusals);
		Assert.Equal(1, serverLog.ToString().Split(new[] { "<- MAKENICKNAME" }, StringSplitOptions.None).Length - 1);
		Assert.True(run.InLobby, "the lobby did not come up:\n" + run.Log);
		Assert.Equal("Newcomer", run.UserName);
		bool created;
		Assert.Equal("Newcomer", server.Game.Accounts.Get(520002, out created).Nickname);
		Assert.False(created);
	}

	[Fact]
	public void AnOlderClientIsSentToTheUpdatePopupWhoseButtonQuits()
	{
		string[] mine = ClientVersion.GetCurViewVersion().Split('.');
		server.Web.ServiceVersion = mine[0] + "." + mine[1] + "." + (int.Parse(mine[2]) + 1);
		StartRun.Settings settings = Settings(550005, server.Game.Port);
		settings.AtOnce = true;
		StartRun.Result run = StartRun.Script(settings, "Login", "wait 50", "show PopupDialog.defaultLayout.description", "PopupDialog.OnClick1stButton", "wait 1");

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.Equal(new[] { "A new version is out. Please update the game." }, run.Shown);
		Assert.True(run.Quit, "the update popup's button did not end the run");
		Assert.DoesNotContain("<- LOGIN", serverLog.ToString());
	}

	[Fact]
	public void ALobbyButtonOpensItsPageThatTheLobbySceneHolds()
	{
		StartRun.Settings settings = Settings(540004, server.Game.Port);
		settings.LobbyLines = new[] { "LobbyPage.OnClickHeroButton HeroPage" };

		StartRun.Result run = StartRun.Go(settings);

		Assert.True(Array.IndexOf(run.PagesBefore, "LobbyPage") >= 0, "the lobby did not come up:\n" + run.Log);
		Assert.DoesNotContain("HeroPage", run.PagesBefore);
		Assert.Contains("HeroPage", run.PagesAfter);
		Assert.DoesNotContain("LobbyPage", run.PagesAfter);	// the page takes the lobby's place (its prevPage) until it goes back
		Assert.True(run.Exceptions.Count == 0, run.Log);
	}

	[Fact]
	public void ARunWithTheGameServerDownEndsInTheClientsDisconnectHandling()
	{
		TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		int port = ((IPEndPoint)closed.LocalEndpoint).Port;
		closed.Stop();

		StartRun.Result run = StartRun.Go(Settings(530003, port));

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.False(run.InLobby);
		Assert.Equal("Main.Reconnect", run.PopupSecondButton);
		Assert.Equal(run.RetryText, run.PopupText);
		Assert.Equal("PopupDialog.OnClick1stButton", run.Lines[run.Lines.Count - 1]);
		Assert.True(run.Quit, "the quit button of the disconnect popup did not end the run");
	}
}
