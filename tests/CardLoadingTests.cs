/*
 * Checks how card data reaches GameManager.Instance.config: a full boot from GameStarter to the
 * Menu scene, replacement of a card whose id repeats, parse failures of single rows, and the
 * limits of GameObjectPool. The tests share static state (ServerHelper.userEmail,
 * GameManager.Instance, the pool size set by GameObjectPool.Init, STANDIN_WEB_BASE), so each sets
 * what it needs first. Goblin is one pipe-separated card row that several tests edit by string
 * replacement.
 */
using System;
using System.IO;
using System.Linq;
using CCGKit;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CardLoadingTests : StandIn
{
	static string[] Row(string cells) => cells.Split('|');

	const string Goblin = "1|Basic|0|Goblin|Fire|1|2|Boosts|Goblin|3|2|3|1|0|Rally|3|0|0|0|0|1|-1|1|50|||||";

	[Fact]
	public void StartLoadsTransformedCardsAndPicturesThenSwitchesScene()
	{
		var slider = new GameObject("Slider", typeof(Slider));
		var label = new GameObject("Label", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
		var percent = new GameObject("Percent", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
		var loadingSlider = Build<LoadingSlider>(slider, ("_loadingLabel", label), ("_loadingPercent", percent));
		// A fresh address per run keeps this player's server records apart from other tests.
		ServerHelper.userEmail = "loader-" + Guid.NewGuid().ToString("N") + "@example.com";
		new GameObject("Server").AddComponent<ServerHelper>();
		Build<GameStarter>(new GameObject("Boot"), ("_loadingSlider", loadingSlider));

		Until(() => SceneManager.GetActiveScene().name == "Menu");

		var config = GameManager.Instance.config;
		Assert.Equal(new[] { "Basic:Goblin,Potion", "Promo:Dragon" }, config.cardSets.Select(s => s.name + ":" + string.Join(",", s.cards.Select(c => c.name))));
		var goblin = config.cards.First(c => c.name == "Goblin");
		var cost = Assert.IsType<PayResourceCost>(Assert.Single(goblin.costs));
		Assert.Equal((1, 2), (cost.statId, cost.value));
		Assert.Equal(new[] { "Text", "Picture", "MaxCopies", "Material" }, goblin.properties.Select(p => p.name));
		Assert.Equal(new[] { "Attack:2", "Life:3" }, goblin.stats.Select(s => s.name + ":" + s.baseValue));
		var ability = Assert.IsType<TriggeredAbility>(Assert.Single(goblin.abilities));
		Assert.Equal(1, Assert.IsType<OnCardEnteredZoneTrigger>(ability.trigger).zoneId);
		Assert.Equal(1, Assert.IsType<IncreaseCardStatEffect>(ability.effect).value.constant);
		Assert.IsType<ThisCardTarget>(ability.target);
		var potion = config.cards.First(c => c.name == "Potion");
		Assert.Empty(potion.stats);
		Assert.IsType<IncreasePlayerStatEffect>(potion.abilities.Cast<TriggeredAbility>().Single().effect);
		Assert.IsType<CurrentPlayerTarget>(potion.abilities.Cast<TriggeredAbility>().Single().target);
		Assert.Contains("Dragon", File.ReadAllText(Path.Combine(Application.persistentDataPath, "card_library.json")));
		Assert.All(new[] { "Goblin", "Potion", "Dragon" }, n => Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, n + ".png"))));
		Assert.Equal("Loading pictures", label.text);
		Assert.EndsWith("%", percent.text);
	}

	[Fact]
	public void CardOfTheSameIdIsReplacedInItsSet()
	{
		var seed = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json"));
		var data = Path.Combine(DataPath, "duplicate-seed.json");
		// Puts a second row ahead of the seed's cards that differs from Goblin only in its name,
		// so the loader sees that id twice.
		File.WriteAllText(data, seed.Replace("\"cards\": [", "\"cards\": [\"" + Goblin.Replace("Goblin|Fire", "OldGoblin|Fire") + "\","));
		var port = FreePort();
		// Saved here and put back in the finally block, so later tests reach the shared server
		// again.
		var web = Environment.GetEnvironmentVariable("STANDIN_WEB_BASE");
		using (var other = new GameServer.StandInServer(port, data))
		{
			other.Start();
			Environment.SetEnvironmentVariable("STANDIN_WEB_BASE", "http://127.0.0.1:" + port);
			try
			{
				// Transforming rows draws from the pool, and an empty pool throws, as
				// RowsAndPoolFailLoudly shows.
				GameObjectPool.Init(20);
				var loaded = false;
				Action onLoaded = () => loaded = true;
				ServerHelper.OnCardsDataLoaded += onLoaded;
				new GameObject("Server").AddComponent<ServerHelper>().LoadCardsData();
				Until(() => loaded);
				ServerHelper.OnCardsDataLoaded -= onLoaded;
			}
			finally
			{
				Environment.SetEnvironmentVariable("STANDIN_WEB_BASE", web);
			}
		}
		var basic = GameManager.Instance.config.cardSets.First(s => s.name == "Basic");
		// Ordering by n == "Goblin" puts Goblin last, so the check holds whatever order the set
		// keeps its two cards in.
		Assert.Equal(new[] { "Potion", "Goblin" }, basic.cards.Select(c => c.name).OrderBy(n => n == "Goblin"));
		// Only one Goblin-named card is left: OldGoblin, the row put first, was replaced by the
		// later row with the same id.
		Assert.Single(GameManager.Instance.config.cards, c => c.name.EndsWith("Goblin"));
	}

	[Fact]
	public void RowsAndPoolFailLoudly()
	{
		// A numeric cell that doesn't parse throws FormatException, and a three-cell row runs off
		// its end.
		Assert.Throws<FormatException>(() => new DatabaseCard(Row(Goblin.Replace("|50|", "|fifty|"))));
		Assert.Throws<IndexOutOfRangeException>(() => new DatabaseCard(Row("1|Basic|0")));

		GameObjectPool.Init(0);
		// With a pool of zero, TransformToGameCard throws even for a valid row.
		Assert.Throws<InvalidOperationException>(() => new DatabaseCard(Row(Goblin)).TransformToGameCard());

		GameObjectPool.Init(2);
		// Changing one 0 cell to 5 throws ArgumentOutOfRangeException even with room in the pool.
		Assert.Throws<ArgumentOutOfRangeException>(() => new DatabaseCard(Row(Goblin.Replace("|0|0|1|-1|1|50", "|0|5|1|-1|1|50"))).TransformToGameCard());
	}

	[Fact]
	public void TradeWindowFallsBackWhenEitherDateIsMissingOrBad()
	{
		// When either trailing date cell fails to parse, both fall back to the default window;
		// when both parse, both are used.
		var card = new DatabaseCard(Row(Goblin.TrimEnd('|') + "||||2020-01-01|not a date"));
		Assert.Equal((new DateTime(2001, 1, 1), new DateTime(2099, 12, 1)), (card.TradeStart, card.TradeEnd));
		card = new DatabaseCard(Row(Goblin.TrimEnd('|') + "||||2020-01-01|2020-06-01"));
		Assert.Equal((new DateTime(2020, 1, 1), new DateTime(2020, 6, 1)), (card.TradeStart, card.TradeEnd));
	}

	[Fact]
	public void PoolHandsOutEachEffectIdHalfTheCountTimes()
	{
		// A count of 4 gives each effect id 4 / 2 = 2 instances: id 5 is handed out twice, then
		// the third request throws.
		GameObjectPool.Init(4);
		Assert.IsType<DecreaseCardStatEffect>(GameObjectPool.GetEffect(0));
		Assert.IsType<SetCardStatEffect>(GameObjectPool.GetEffect(5));
		GameObjectPool.GetEffect(5);
		Assert.Throws<InvalidOperationException>(() => GameObjectPool.GetEffect(5));
	}
}
