using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.Data.Model;
using CCGKit;
using GameServer;
using UnityEngine;
using Xunit;

public class SignInTests : StandIn
{
	public static ServerHelper SignIn(string email)
	{
		var server = new GameObject("Server").AddComponent<ServerHelper>();
		var inited = false;
		// The handler is added before CheckPlayerStats so a raise during that call is not missed.
		Action onInited = () => inited = true;
		ServerHelper.OnPlayerInited += onInited;
		server.CheckPlayerStats(email);
		Until(() => inited);
		// The event is static, so a handler left attached would keep holding this closure in later
		// tests.
		ServerHelper.OnPlayerInited -= onInited;
		return server;
	}

	[Fact]
	public void NewEmailCreatesThePlayerWithDefaultDecksAndPopups()
	{
		// Format "N" gives 32 hex digits with no hyphens, so each run signs in with an email the
		// server has not seen.
		var server = SignIn("rookie-" + Guid.NewGuid().ToString("N") + "@example.com");

		var player = UserData.PlayerModel;
		Assert.StartsWith("rookie-", player.NickName);
		Assert.Equal((0, 1, 100, false), (player.Exp, player.Level, player.CoinsAmount, player.HasAvatar));
		Assert.Equal(new[] { "Starter" }, GameManager.Instance.playerDecks.Select(d => d.name));
		Assert.Contains("\"Starter\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "decks.json")));
		Assert.Equal(new[] { true, false }, server.databaseEditablePopups.Select(p => p.IsActive));
	}

	[Fact]
	public void KnownPlayerLoadsWithAvatarAndLostOrExpiredTournamentsReset()
	{
		var server = SignIn("player@example.com");

		var player = UserData.PlayerModel;
		Assert.Equal((1, "Player", 120, 2, 500, true), (player.ID, player.NickName, player.Exp, player.Level, player.CoinsAmount, player.HasAvatar));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "User Avatar.png")));
		Assert.Equal(new[] { 1, 2 }, server.databaseTournaments.Select(t => t.ID));
		Assert.All(server.databaseTournaments, t => Assert.Empty(t.TournamentBattles));

		// The lost battle of tournament 1 and the records of the expired tournament 2 are gone from the server.
		server = SignIn("player@example.com");
		Assert.All(server.databaseTournaments, t => Assert.Empty(t.TournamentBattles));
	}

	[Fact]
	public async Task FailedSignInRequestOrSilentTimeServerEndsWithAnError()
	{
		// Console output and the web base are saved here so they can be restored once the failing
		// requests have logged.
		var output = Console.Out;
		var web = Environment.GetEnvironmentVariable("STANDIN_WEB_BASE");
		var log = new StringWriter();
		Console.SetOut(log);
		Environment.SetEnvironmentVariable("STANDIN_WEB_BASE", "http://127.0.0.1:1");
		var server = new GameObject("Server").AddComponent<ServerHelper>();
		server.CheckPlayerStats("x@example.com");
		UserData.PlayerModel.HasAvatar = false;
		server.LoadAvatar("x", true);
		// Splitting on "Error: " gives one more piece than there are errors, so more than 2 pieces
		// means at least two errors. The wait stops after 500 frames.
		Engine.RunUntil(() => log.ToString().Split("Error: ").Length > 2, 500);
		// Restored before the asserts so a failing assert cannot leave later tests with redirected
		// output or address.
		Environment.SetEnvironmentVariable("STANDIN_WEB_BASE", web);
		Console.SetOut(output);
		// Exactly 3 pieces means exactly two errors were logged.
		Assert.Equal(3, log.ToString().Split("Error: ").Length);
		Assert.DoesNotContain("Exception", log.ToString());
		Assert.False(UserData.PlayerModel.HasAvatar);

		// The time server's reply is lost: the stand-in's socket is swapped for one that never answers.
		var ntp = typeof(StandInServer).GetField("ntp", BindingFlags.NonPublic | BindingFlags.Instance);
		((UdpClient)ntp.GetValue(Server)).Close();
		try
		{
			// This socket takes the freed loopback port 123 and never replies.
			using var silent = new UdpClient(new IPEndPoint(IPAddress.Loopback, 123));
			// The 10 second limit makes a call that never returns fail the test instead of hanging
			// it.
			await Task.Run(() => Assert.Throws<SocketException>(() => ServerHelper.GetNetworkTime())).WaitAsync(TimeSpan.FromSeconds(10));
		}
		finally
		{
			ntp.SetValue(Server, new UdpClient(new IPEndPoint(IPAddress.Loopback, 123)));
			var loop = typeof(StandInServer).GetMethod("NtpLoop", BindingFlags.NonPublic | BindingFlags.Instance);
			new Thread(() => loop.Invoke(Server, null)) { IsBackground = true }.Start();
		}
	}

	[Fact]
	public void ExpSetsTheLevelAndRaisesOnlyRealChanges()
	{
		var player = new PlayerModel();
		var levels = new List<int>();
		player.OnLevelChanged += levels.Add;

		player.Exp = 49;
		player.Exp = 50;
		player.Exp = 100;
		player.Exp = 149;
		player.Exp = 150;
		player.Exp = 1000000;

		// Only four raises are expected: 149 and 150 leave the level where it was, and 1000000
		// gives 10.
		Assert.Equal(new[] { 1, 2, 3, 10 }, levels);
	}
}
