/*
 * Runs ServerHelper jobs against the local server and checks what comes back on a later load:
 * purchases and trade windows, custom decks, saved stats, tournaments, opponent avatars and
 * analytics hits. Most tests sign in a fresh address from Mail so records don't mix, and wait on
 * static ServerHelper events or poll with Until and Engine.RunUntil, because requests finish on
 * later frames.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Web;
using CCGKit;
using ProjectCardGame.Models;
using TMPro;
using UnityEngine;
using Xunit;

public class ServerJobsTests : StandIn
{
	static string Mail() => Guid.NewGuid() + "@example.com";

	/// <summary>
	/// Subscribes before the call so an early OnPlayerInited isn't missed, and unsubscribes so the
	/// closure doesn't outlive the wait.
	/// </summary>
	static void Await(Action call)
	{
		var done = false;
		Action set = () => done = true;
		ServerHelper.OnPlayerInited += set;
		call();
		Until(() => done);
		ServerHelper.OnPlayerInited -= set;
	}

	static ServerHelper SignIn(string email, ServerHelper server = null)
	{
		server = server ?? new GameObject("Server").AddComponent<ServerHelper>();
		Await(() => server.CheckPlayerStats(email));
		return server;
	}

	/// <summary>
	/// Polls with a limit of 100, then asserts, so a value that never arrives fails showing the
	/// last value read.
	/// </summary>
	static void Sees(ServerHelper server, Func<ServerHelper, string> read, string expected)
	{
		Engine.RunUntil(() => read(server) == expected, 100);
		Assert.Equal(expected, read(server));
	}

	/// <summary>
	/// The window runs from days - 1 to days + 1 around now, so 0 covers the present and -5 or 5
	/// lie outside it.
	/// </summary>
	static (int, bool) Check(ServerHelper server, int days)
	{
		var card = new Card { currentId = 3, price = 200, tradeStart = DateTime.Now.AddDays(days - 1), tradeEnd = DateTime.Now.AddDays(days + 1) };
		var done = false;
		IEnumerator Run()
		{
			yield return server._IsCardPurchased(card);
			done = true;
		}
		server.StartCoroutine(Run());
		Until(() => done);
		return (card.price, card.isAvailable);
	}

	static ServerHelper Buyer()
	{
		var server = SignIn(Mail());
		server.AddPurchasedCardToDatabase(3);
		// Waits until the purchase of card 3 is on the server, which Check shows as a price of 0.
		Until(() => Check(server, 0).Item1 == 0, 100);
		return server;
	}

	[Fact]
	public void BoughtCardIsFreeEvenOutsideItsWindow()
	{
		// A bought card costs 0 and stays available five days past its window.
		Assert.Equal((0, true), Check(Buyer(), -5));
	}

	[Fact]
	public void UnboughtCardIsSoldOnlyInItsWindowAndPurchasesArePerPlayer()
	{
		// A second player signed in on the buyer's ServerHelper still sees 200, and the card is
		// sold only while the window holds the present.
		var server = SignIn(Mail(), Buyer());
		Assert.Equal(new[] { (200, false), (200, false), (200, true) }, new[] { -5, 5, 0 }.Select(days => Check(server, days)).ToArray());
	}

	/// <summary>
	/// A row of id, name and a card list of the id twice, so deck 5 lists 5,5.
	/// </summary>
	static Deck Deck(int id, string name) => new Deck(new[] { id.ToString(), name, id + "," + id }, DeckType.Custom);

	static string Decks(ServerHelper server)
	{
		Await(server.LoadCustomDecks);
		return string.Join(";", server.customDecks.Select(d => $"{d.ID}|{d.name}|{d.cards}"));
	}

	[Fact]
	public void DeckAddUpdateRemoveReachTheServer()
	{
		var server = SignIn(Mail());
		server.AddDeckToDatabase(Deck(5, "Mine"));
		Sees(server, Decks, "5|Mine|5,5");
		server.UpdateDeckToDatabase(Deck(5, "Fire Deck"));
		Sees(server, Decks, "5|Fire Deck|5,5");
		server.RemoveDeckFromDatabase(Deck(5, ""));
		Sees(server, Decks, "");
	}

	[Fact]
	public void DeckChangesAreSentOnlyOnlineMobileDataIncluded()
	{
		var server = SignIn(Mail());
		server.AddDeckToDatabase(Deck(1, "Kept"));
		Sees(server, Decks, "1|Kept|1,1");
		// Offline, the add, update and remove never reach the server: the kept deck stays and deck
		// 2 never appears, while carrier data counts as online.
		Application.internetReachability = NetworkReachability.NotReachable;
		server.AddDeckToDatabase(Deck(2, "New"));
		server.UpdateDeckToDatabase(Deck(1, "Changed"));
		server.RemoveDeckFromDatabase(Deck(1, ""));
		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		server.AddDeckToDatabase(Deck(3, "Mobile"));
		Sees(server, Decks, "1|Kept|1,1;3|Mobile|3,3");
	}

	static (int, int, int) Saved(bool online)
	{
		var email = Mail();
		var server = SignIn(email);
		var updated = false;
		Action set = () => updated = true;
		ServerHelper.OnPlayerStatsUpdated += set;
		if (!online)
			Application.internetReachability = NetworkReachability.NotReachable;
		// 170 experience comes back as level 3, since levels cost 50, then 100, then 250 more.
		UserData.PlayerModel.Exp = 170;
		UserData.PlayerModel.CoinsAmount = 85;
		server.UpdatePlayerStatsOnServer();
		// Online gets a long wait for the save; offline only a short one, since the event must not
		// come.
		Engine.RunUntil(() => updated, online ? 5000 : 100);
		ServerHelper.OnPlayerStatsUpdated -= set;
		Assert.Equal(online, updated);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		SignIn(email, server);
		var p = UserData.PlayerModel;
		return (p.Exp, p.Level, p.CoinsAmount);
	}

	[Fact]
	public void SavedStatsAreAnsweredOnTheNextSignIn()
	{
		Assert.Equal((170, 3, 85), Saved(true));
	}

	[Fact]
	public void StatsAreNotSavedOffline()
	{
		Assert.Equal((0, 1, 100), Saved(false));
	}

	[Fact]
	public void IndicatorsShowEachStatAndFollowItWhileEnabled()
	{
		var p = UserData.PlayerModel;
		p.NickName = "Hero";
		p.Exp = 120;
		p.CoinsAmount = 500;
		// One indicator per PlayerIndicator value on a UI text, plus a second ExpToLevel on a
		// TextMeshPro at index 5.
		var kinds = Enum.GetValues<PlayerIndicator>().Select(k => (k, typeof(TextMeshProUGUI))).Append((PlayerIndicator.ExpToLevel, typeof(TextMeshPro)));
		var texts = kinds.Select(k => Build<PlayerStatIndicator>(new GameObject("i", k.Item2), ("_playerIndicator", k.Item1)).GetComponent<TMP_Text>()).ToArray();
		Engine.Frame();
		// 120 experience is level 2 with 70 of 100 past the 50 of level 1; 200 is level 3 with 50
		// of 250.
		Assert.Equal(new[] { "Hero", "2", "120", "70/100", "500", "70/100" }, texts.Select(t => t.text));
		p.Exp = 200;
		p.CoinsAmount = 7;
		Assert.Equal(new[] { "Hero", "3", "200", "50/250", "7", "50/250" }, texts.Select(t => t.text));
		// A disabled indicator keeps its old text and catches up once enabled.
		texts[5].gameObject.SetActive(false);
		p.Exp = 0;
		Assert.Equal(new[] { "Hero", "1", "0", "0/50", "7", "50/250" }, texts.Select(t => t.text));
		texts[5].gameObject.SetActive(true);
		Assert.Equal("0/50", texts[5].text);
	}

	static TournamentBattle Battle(string first, string winner) => new TournamentBattle(new[] { "9", first, "Rival", winner });

	/// <summary>
	/// Paid, then each battle as stage joined to winner, so two won battles read True|0Hero,1Hero.
	/// </summary>
	static string Show(DatabaseTournament t) => t.Paid + "|" + string.Join(",", t.TournamentBattles.Select(b => b.Stage + b.Winner));

	static string Tournament(ServerHelper server)
	{
		Await(server.LoadTournamentsData);
		return Show(TournamentStageController.currentTournament = server.databaseTournaments[0]);
	}

	[Fact]
	public void PaidTournamentKeepsItsBattleStagesHereAndOnTheServer()
	{
		var server = SignIn(Mail());
		var me = UserData.PlayerModel.NickName;
		// Paying starts an empty battle list; each added result takes the next stage from 0.
		server.UpdateTournamentPayStat(server.databaseTournaments[0], true);
		Sees(server, Tournament, "True|");
		server.AddTournamentBattleResult(Battle(me, me));
		server.AddTournamentBattleResult(Battle(me, me));
		Assert.Equal($"True|0{me},1{me}", Show(TournamentStageController.currentTournament));
		Sees(server, Tournament, $"True|0{me},1{me}");
		server.UpdateTournamentPayStat(server.databaseTournaments[0], false);
		Sees(server, Tournament, $"False|0{me},1{me}");
	}

	[Fact]
	public void LostBattleOrRemovalClearsTheTournamentHereAndOnTheServer()
	{
		var server = SignIn(Mail());
		var me = UserData.PlayerModel.NickName;
		foreach (var lost in new[] { true, false })
		{
			server.UpdateTournamentPayStat(server.databaseTournaments[0], true);
			Sees(server, Tournament, "True|");
			server.AddTournamentBattleResult(Battle(me, me));
			Sees(server, Tournament, $"True|0{me}");
			var t = TournamentStageController.currentTournament;
			// A lost battle checked by CheckBattlesTable, or an explicit removal, unpays the
			// tournament and clears its battles at once, and the server then answers the same.
			if (lost)
			{
				t.TournamentBattles.Add(Battle(me, "Rival"));
				server.CheckBattlesTable();
			}
			else
				server.RemoveUserBattlesRecords(t);
			Assert.Equal("False|", Show(t));
			Sees(server, Tournament, "False|");
		}
	}

	[Fact]
	public void BattlePairColoursWinnerLoserAndInactive()
	{
		UserData.PlayerModel.NickName = "Hero";
		var texts = new[] { "a", "b" }.Select(n => new GameObject(n).AddComponent<TextMeshProUGUI>()).ToArray();
		var places = texts.Select(t => Build<NicknamePlace>(new GameObject("p"), ("_nickname", t))).ToArray();
		var pair = Build<BattlePair>(new GameObject("pair"), ("_playerPlace", places[0]), ("_opponentPlace", places[1]));
		Color on = new Color(0, 0, 1), win = new Color(0, 1, 0), lose = new Color(1, 0, 0), off = new Color(.5f, .5f, .5f);
		(string, Color)[] Seen() => texts.Select(t => (t.text, t.color)).ToArray();
		// The winner's place gets win and the other lose; ActivateOnlyCurrentPlayerPlace gives the
		// player the active colour and the opponent the inactive one.
		pair.ActivateAllPlayersPlaces(Battle("Hero", "Hero"), on, win, lose);
		Assert.Equal(new[] { ("Hero", win), ("Rival", lose) }, Seen());
		pair.ActivateAllPlayersPlaces(Battle("Hero", "Rival"), on, win, lose);
		Assert.Equal(new[] { ("Hero", lose), ("Rival", win) }, Seen());
		pair.ActivateOnlyCurrentPlayerPlace(on, off);
		Assert.Equal(new[] { ("Hero", on), ("Rival", off) }, Seen());
	}

	[Fact]
	public void OpponentAvatarIsSavedWhenTheServerHasOneAndInitedEitherWay()
	{
		var file = Path.Combine(Application.persistentDataPath, "Opponent Avatar.png");
		var server = new GameObject("Server").AddComponent<ServerHelper>();
		foreach (var nick in new[] { "Player", Guid.NewGuid().ToString("N") })
		{
			File.Delete(file);
			UserData.PlayerModel.HasAvatar = false;
			var inited = false;
			Action set = () => inited = true;
			ServerHelper.OnOpponentInited += set;
			server.LoadAvatar(nick, false);
			Until(() => inited);
			ServerHelper.OnOpponentInited -= set;
			// The server has an avatar only for Player; OnOpponentInited comes either way and the
			// player's own HasAvatar stays false.
			var has = nick == "Player";
			Assert.Equal((has, has, false), (server.IsOpponentHasAvatar, File.Exists(file), UserData.PlayerModel.HasAvatar));
		}
	}

	static string Hit(string marker)
	{
		string hit = null;
		Until(() => (hit = Server.analyticsHits.ToArray().FirstOrDefault(h => h.Contains(marker))) != null);
		return hit;
	}

	[Fact]
	public void ScreenHitReachesCollectEscaped()
	{
		var id = Guid.NewGuid().ToString("N");
		GoogleAnalytics.LogScreen("Shop & Deck " + id);
		// Spaces go as + and & as %26, so the screen name stays one cd field.
		Assert.Contains("&t=appview&", Hit("&cd=PC_com.example.cardgame_1.0_Shop+%26+Deck+" + id + "&qt=2500"));
	}

	[Fact]
	public void EventAndErrorHitsCarryTheirEscapedFields()
	{
		var id = Guid.NewGuid().ToString("N");
		GoogleAnalytics.LogEvent("Cards & Shop", "Buy " + id, "CLIENT_ID", 5);
		var q = HttpUtility.ParseQueryString(Hit("Buy+" + id));
		// The label CLIENT_ID comes out as the hit's cid, and the value 5 as ev.
		Assert.Equal(("event", "Cards & Shop", "5", q["cid"]), (q["t"], q["ec"], q["ev"], q["el"]));
		GoogleAnalytics.LogEvent("Cards", "Label " + id, "Golem & Co=1");
		Assert.Equal("Golem & Co=1", HttpUtility.ParseQueryString(Hit("Label+" + id))["el"]);
		foreach (var fatal in new[] { true, false })
		{
			GoogleAnalytics.LogError($"Null & {fatal} {id}", fatal);
			q = HttpUtility.ParseQueryString(Hit($"Null+%26+{fatal}+{id}"));
			// Errors are exception hits with exf 1 when fatal and 0 otherwise.
			Assert.Equal(("exception", fatal ? "1" : "0"), (q["t"], q["exf"]));
		}
	}
}
