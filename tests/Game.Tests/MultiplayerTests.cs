using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Xunit;

/// <summary>
/// One copy of the game finds a player on the service stand-in; the test plays the other player with the
/// service's HTTP calls, as multiplayerSupport makes them.
/// </summary>
public sealed class MultiplayerTests : IDisposable
{
	readonly Process service;
	readonly HttpClient http = new HttpClient();
	readonly string url;
	string me, tableID;

	public MultiplayerTests()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		url = "http://127.0.0.1:" + port + "/";
		service = Process.Start(new ProcessStartInfo("dotnet", "MPService.dll --port " + port)
		{
			WorkingDirectory = AppContext.BaseDirectory,
			RedirectStandardOutput = true
		});
		service.BeginOutputReadLine();
		for (int i = 0; ; i++)
		{
			try
			{
				http.GetAsync(url).Result.Dispose();
				break;
			}
			catch (AggregateException) when (i < 100)
			{
				Thread.Sleep(100);
			}
		}
	}

	public void Dispose()
	{
		service.Kill();
		service.WaitForExit();
		http.Dispose();
	}

	JsonElement Call(string path, string field = null, string value = null)
	{
		var request = new HttpRequestMessage(field == null ? HttpMethod.Get : HttpMethod.Post, url + path);
		request.Headers.Add("playerID", me ?? "");
		if (field != null)
			request.Content = new FormUrlEncodedContent(new Dictionary<string, string> { [field] = value });
		return JsonDocument.Parse(http.Send(request).Content.ReadAsStringAsync().Result).RootElement;
	}

	/// <summary>From the menu, as the host's send and a tap reach it: the game searches.</summary>
	static void Search(Table table)
	{
		EngineHost.Send("UIManager", "GoToMultiplayer");
		table.Tap("buttonFindPlayer");
		Assert.Contains("buttonFindPlayer/Text: Searching...", table.Screen);
		Assert.Contains("TextMessage: Looking for a player.", table.Screen);
	}

	/// <summary>The game searches first; the test joins its table; each reads the other's rules.</summary>
	void Pair(Table table)
	{
		Search(table);

		me = Call("user").GetProperty("playerID").GetString();
		JsonElement joined = Call("table", "gameRulesID", "0");
		Assert.Equal("joined", joined.GetProperty("tableStatus").GetString());
		tableID = joined.GetProperty("tableID").GetString();
		table.Wait(5);
		Assert.Contains("waitingView/waitingMessage: Waiting for your opponent...", table.Screen);

		// The game's rules, then ours in its layout: type 0x02 and the game type.
		JsonElement rules = Call("table/" + tableID + "/" + me + "/msg");
		Assert.Equal(1, rules.GetProperty("status").GetInt32());
		int gameType = table.Manager.myRules.game_type_index;
		Assert.Equal(new[] { 2, gameType }, rules.GetProperty("message").GetProperty("data").EnumerateArray().Select(b => b.GetInt32()));
		Assert.Equal(0, table.Manager.myStats.played);
		Call("table/" + tableID + "/" + me + "/msg", "message", Encoding.UTF8.GetString(new[] { (byte)2, (byte)gameType }));
		table.Wait(5);
		Assert.Equal(1, table.Manager.myStats.played);
		Assert.Equal("Find a player", table.Find<mainMenuView>().buttonFindPlayer.GetComponentInChildren<UnityEngine.UI.Text>().text);
		Assert.Contains("waitingView/buttonCancel/Text: Cancel", table.Screen);
	}

	[Fact]
	public void PairedPlayersStartAndCancelStopsTheConnection()
	{
		using Table table = new Table(url);
		Pair(table);

		table.Tap("buttonCancel");
		Assert.DoesNotContain("waitingView", table.Screen);
		// No poll reaches the game any more: the table's end goes unnoticed.
		Call("table/" + tableID, "tableStatus", "done");
		table.Wait(10);
		Assert.DoesNotContain("Your opponent has left", table.Screen);
		Assert.Equal(1, table.Manager.myStats.played);

		// The stopped connection forgot the player; its ID, kept in the preferences, starts a new search.
		table.Tap("buttonMainMenu");
		Search(table);
	}

	[Fact]
	public void CancelledSearchStartsNoMatch()
	{
		using Table table = new Table(url);
		Search(table);
		table.Tap("buttonFindPlayer");
		Assert.Contains("buttonFindPlayer/Text: Find a player", table.Screen);

		me = Call("user").GetProperty("playerID").GetString();
		Assert.Equal("joined", Call("table", "gameRulesID", "0").GetProperty("tableStatus").GetString());
		table.Wait(10);
		Assert.DoesNotContain("waitingView", table.Screen);
		Assert.False(table.Find<multiplayerSupport>().iAmInMultiplayer);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void OpponentWhoLeavesEndsTheMatch(bool timesOut)
	{
		using Table table = new Table(url);
		Pair(table);
		if (timesOut)
		{
			Call("table/" + tableID, "tableStatus", "done");
		}
		else
		{
			// 60 empty polls are allowed, at least 3 s apart.
			table.Wait(150);
			Assert.True(table.Find<multiplayerSupport>().iAmInMultiplayer);
		}
		bool told = false;
		for (int i = 0; i < 240 && !told; i++)
		{
			table.Wait(0.5f);
			told = table.Screen.Contains("tipMessage/Text: Your opponent has left the table.");
		}
		Assert.True(told);
		Assert.False(table.Find<multiplayerSupport>().iAmInMultiplayer);
		table.Wait(5);
		Assert.Equal(2, table.Manager.myStats.played);	}
}
