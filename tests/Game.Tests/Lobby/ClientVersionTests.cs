using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The version check of the login flow: DivergenceVersionModule reads version.gvs from the CDN and
// compares its service versions with ClientVersion. A client older than the service version is
// sent to the update popup, whose button opens the store and quits; the same version goes on.
[Collection("Engine")]
public class ClientVersionTests : IDisposable
{
	readonly HttpListener cdn = new HttpListener();
	string serviceVersion;

	public ClientVersionTests()
	{
		Engine.Reset();
		Engine.DataPath = LobbyScene.DataDir();

		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();

		cdn.Prefixes.Add("http://127.0.0.1:" + port + "/");
		cdn.Start();
		cdn.BeginGetContext(Serve, null);
		ClientGlobalDefine.cdnIP = "http://127.0.0.1:" + port;
	}

	public void Dispose()
	{
		cdn.Close();
		Engine.Reset();
	}

	void Serve(IAsyncResult result)
	{
		HttpListenerContext context;
		try { context = cdn.EndGetContext(result); }
		catch (Exception) { return; }
		cdn.BeginGetContext(Serve, null);

		byte[] body = Encoding.UTF8.GetBytes("{\"main\":[{\"devicetype\":\"AD\",\"kind\":\"service\",\"version\":[\"" + serviceVersion + "\"]}]}");
		context.Response.StatusCode = context.Request.Url.AbsolutePath == "/version.gvs" ? 200 : 404;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	// Main's object carries the login checks, as FirstServerCheckMgr attaches them.
	static DivergenceVersionModule Check(Func<DivergenceVersionModule, bool> done)
	{
		Main main = ISingletonDontDestroy<Main>.Instance;
		Engine.Step();
		// The dialog prefab (Resources UI/PopupDialog) that Main shows its messages in.
		main.popupDialog = new GameObject("PopupDialog").AddComponent<PopupDialog>();
		DivergenceVersionModule module = main.gameObject.AddComponent<DivergenceVersionModule>();
		module.StartDivergenceVersion();

		Stopwatch clock = Stopwatch.StartNew();
		while (!done(module))
		{
			Assert.True(clock.ElapsedMilliseconds < 5000, "timed out");
			Engine.Step();
			Thread.Sleep(1);
		}
		return module;
	}

	[Fact]
	public void AnOlderClientIsSentToTheUpdatePopup()
	{
		string[] mine = ClientVersion.GetCurViewVersion().Split('.');
		serviceVersion = mine[0] + "." + mine[1] + "." + (int.Parse(mine[2]) + 1);
		Assert.Equal(-1, ClientVersion.compareVersion(serviceVersion));

		string updateMessage = Localization.Get("msg_invalid_game_version");
		DivergenceVersionModule module = Check(m => Main.Instance.popupDialog.defaultLayout.description.text == updateMessage);

		Assert.False(module.IsEnd());
		Main.Instance.popupDialog.OnClick1stButton();
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void TheSameVersionGoesOn()
	{
		serviceVersion = ClientVersion.GetCurViewVersion();
		Assert.Equal(1, ClientVersion.compareVersion(serviceVersion));

		DivergenceVersionModule module = Check(m => m.IsEnd());

		Assert.False(Engine.QuitRequested);
	}
}
