/*
 * Runs the client's server traffic as Unity coroutines that post form fields to a set of endpoints
 * and parse plain-text replies, where rows are split by '&' (or '~' or a newline) and fields by
 * '|'. Login is one chain: the stats check leads to the stats fetch, which sets the player, reads
 * network time and loads the avatar. That chain then continues through tournaments, their battles,
 * the battle-table check, default decks, custom decks and editable popups, and ends by raising
 * OnPlayerInited. Card data and card images load separately, and the images load ends by raising
 * OnAllDataLoaded. Most write calls first check IsOnline and do nothing when offline.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Assets.Scripts.Data.Model;
using UnityEngine;
using UnityEngine.Networking;
using Facebook.Unity;
using FullSerializer;
using ProjectCardGame.Models;
using System.Collections.Generic;
using System.IO;
using Assets._Scripts.Tools;
using Assets._Scripts.Tools.Base;
using CCGKit;


/// <summary>
/// Every coroutine runs on this component through StartCoroutine, so Unity stops them if its game
/// object is disabled or destroyed.
/// </summary>
public class ServerHelper : SingletonMonoBehaviour<ServerHelper>
{
	/// <summary>
	/// Set by _SetPlayerStats from network time and read by IsDateInRange; until then it holds
	/// DateTime.MinValue, so any card whose trade window starts later is reported out of range.
	/// </summary>
	private DateTime _currentDate;

	private  string _checkPlayerStatsURL = "https://cardgame.example/UnityGame/CheckPlayerStats.php";
	private  string _addPlayerStatsURL = "https://cardgame.example/UnityGame/AddPlayerStats.php";
	private  string _getPlayerStatsURL = "https://cardgame.example/UnityGame/GetPlayerStats.php";
	private  string _updatePlayerStatsURL = "https://cardgame.example/UnityGame/UpdatePlayerStats.php";
	private  string _getCardsDataURL = "https://cardgame.example/UnityGame/GetCardsData.php";
	private  string _getCardsImagesURL = "https://cardgame.example/UnityGame/GetCardsImages.php";
	private  string _checkPlayerCardURL = "https://cardgame.example/UnityGame/CheckPlayerCard.php";
	private  string _addPurchasedCardToDatabaseURL = "https://cardgame.example/UnityGame/AddPurchasedCard.php";
	private  string _getUserAvatar = "https://cardgame.example/UnityGame/GetUserAvatar.php";
	private  string _getTournamentsData = "https://cardgame.example/UnityGame/GetTournamentsData.php";
	private  string _updateTournamentPayStat = "https://cardgame.example/UnityGame/UpdateTournamentPayStat.php";
	private  string _loadTournamentsBattles = "https://cardgame.example/UnityGame/LoadTournamentsBattles.php";
	private  string _addTournamentBattleResult = "https://cardgame.example/UnityGame/AddTournamentBattleResult.php";
	private  string _removeTournamentBattles = "https://cardgame.example/UnityGame/RemoveTournamentBattles.php";
	private  string _getDefaultDecks = "https://cardgame.example/UnityGame/GetDefaultDecks.php";
	private  string _addDecksToDatabase = "https://cardgame.example/UnityGame/AddUserDeck.php";
	private  string _updateDecksToDatabase = "https://cardgame.example/UnityGame/UpdateUserDeck.php";
	private  string _getCustomDecks = "https://cardgame.example/UnityGame/GetUserDecks.php";
	private  string _removeCustomDecks = "https://cardgame.example/UnityGame/RemoveUserDeck.php";
	private  string _getEditablePopups = "https://cardgame.example/UnityGame/GetEditablePopups.php";
	
	public static string userEmail;
	public static string userPassword;
	
	/// <summary>
	/// Used by OnDecksLoaded to turn the combined deck list into JSON.
	/// </summary>
	private  fsSerializer serializer = new fsSerializer();

	/// <summary>
	/// Each of these lists is cleared by its Load method before the matching coroutine refills it
	/// from server rows.
	/// </summary>
	public  List<DatabaseCard> databaseCards = new List<DatabaseCard>();
	public  List<DatabaseTournament> databaseTournaments = new List<DatabaseTournament>();
	public List<DatabaseEditablePopup> databaseEditablePopups = new List<DatabaseEditablePopup>();
	public  List<Deck> defaultDecks = new List<Deck>();
	public  List<Deck> customDecks = new List<Deck>();

	/// <summary>
	/// Written only by the opponent avatar load: true when an avatar image was saved, false when
	/// the server reports the default.
	/// </summary>
	public  bool IsOpponentHasAvatar = false;

	/// <summary>
	/// In the login chain OnOpponentInited is separate, OnTournamentsLoaded fires before the deck
	/// loads, and OnPlayerInited fires last, after the editable popups.
	/// </summary>
	public static event Action OnPlayerInited;
	public static event Action OnOpponentInited;
	public static event Action OnPlayerStatsUpdated;
	/// <summary>
	/// Raised once per frame with the pending request while the download runs, so listeners can
	/// read its progress.
	/// </summary>
	public static event Action<UnityWebRequest> OnCardsDataLoading;
	public static event Action<UnityWebRequest> OnCardsImagesLoading;
	public static event Action OnEditablePopupsLoaded;
	public static event Action OnCardsDataLoaded;
	public static event Action OnCardsImagesLoaded;
	public static event Action OnTournamentsLoaded;
	public static event Action OnAllDataLoaded;
	
	public  void CheckPlayerStats(string email)
	{
		StartCoroutine(_CheckPlayerStats(email));
	}
	
	/// <summary>
	/// On a transport error the chain stops here, so OnPlayerInited is never raised for this login.
	/// </summary>
	private IEnumerator _CheckPlayerStats(string email)
	{
		var form = new WWWForm();
		form.AddField("userEmailPost", email);
		var www = new WWW(_checkPlayerStatsURL, form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError(www.error);
			yield break;
		}
		ServerCheckHandler(www.text, email);
	}
	
	private void ServerCheckHandler(string message, string email)
	{
		// The reply must be an integer: 0 means no stats row exists yet and 1 means one does; any
		// other number starts nothing, and non-numeric text makes int.Parse throw.
		switch (int.Parse(message))
		{
			case 0:
				StartCoroutine(_AddPlayerStats(email));
				break;
			case 1:
				StartCoroutine(_SetPlayerStats(email));
				break;
		}
	}
	
	private IEnumerator _AddPlayerStats(string email)
	{
		var form = new WWWForm();
		form.AddField("userEmailPost", email);
		var www = new WWW(_addPlayerStatsURL, form);
		yield return www;
		// The add reply is not inspected; the fetch always follows so the new row is read back.
		StartCoroutine(_SetPlayerStats(email));
	}
	
	private IEnumerator _SetPlayerStats(string email)
	{
		var form = new WWWForm();
		form.AddField("userEmailPost", email);
		var www = new WWW(_getPlayerStatsURL, form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError(www.error);
			yield break;
		}
		
		// Expects at least "id|nickname|exp|coins", e.g. "7|Ann|120|50" gives id 7, nickname Ann,
		// 120 exp and 50 coins; fewer than four fields throws.
		var receivedData = www.text.Split('|');
		
		var id = int.Parse(receivedData[0]);
		var nickName = receivedData[1];
		var exp = int.Parse(receivedData[2]);
		var coinsAmount = int.Parse(receivedData[3]);
		
		UserData.InitPlayer(id, nickName, exp, coinsAmount);
		
		// GetNetworkTime is synchronous, so this frame waits for the DNS lookup and the UDP round
		// trip, and its exceptions end this coroutine before the avatar load.
		_currentDate = GetNetworkTime();
		
		// Passing true makes the avatar load continue the login chain into tournaments.
		LoadAvatar(nickName, true);
	}

	/// <summary>
	/// Called with false for an opponent, in which case it ends by raising OnOpponentInited instead
	/// of loading tournaments.
	/// </summary>
	public void LoadAvatar(string nickName, bool isCurrentPlayer)
	{
		StartCoroutine(_LoadAvatar(nickName, isCurrentPlayer));
	}

	private  IEnumerator _LoadAvatar(string nickName, bool isCurrentPlayer)
	{
		var form = new WWWForm();
		form.AddField("userNickPost", nickName);
		var www = new WWW(_getUserAvatar, form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError(www.error);
			yield break;
		}
		
		var url = www.text;
		
		// A reply of the single character "0" means no custom avatar; any other reply, including
		// another one-digit number, is taken as the image URL.
		if (url.Count() == 1 && int.Parse(url) == 0)
		{
			Debug.Log("Default Avatar");
			if (!isCurrentPlayer)
			{
				IsOpponentHasAvatar = false;
			}
		}
		else
		{
			if (isCurrentPlayer)
			{
				TextureHelper.SaveTextureToFile("User Avatar", url);
				UserData.PlayerModel.HasAvatar = true;
			}
			else
			{
				TextureHelper.SaveTextureToFile("Opponent Avatar", url);
				IsOpponentHasAvatar = true;
			}
		}
		
		// Reached only when the request succeeded, so on an avatar error neither the tournament
		// load nor OnOpponentInited happens.
		if (isCurrentPlayer)
		{
			LoadTournamentsData();
		}
		else
		{
			Feature.SaveInvoke(OnOpponentInited);
		}
	}

	public  void UpdatePlayerStatsOnServer()
	{
		if (!IsOnline())
		{
			return;
		}

		StartCoroutine(_UpdatePlayerStatsOnServer());
	}
	
	/// <summary>
	/// Sends ID, level, exp and coins; OnPlayerStatsUpdated is raised once the request finishes,
	/// whether it failed or not.
	/// </summary>
	private IEnumerator _UpdatePlayerStatsOnServer()
	{
		var player = UserData.PlayerModel;
		
		var form = new WWWForm();
		form.AddField("userIdPost", player.ID);
		form.AddField("userLevelPost", player.Level);
		form.AddField("userExpPost", player.Exp);
		form.AddField("userCoinsPost", player.CoinsAmount);

		var www = new WWW(_updatePlayerStatsURL, form);
		yield return www;
		Feature.SaveInvoke(OnPlayerStatsUpdated);
	}

	public void LoadEditablePopupsData()
	{
		databaseEditablePopups.Clear();
		StartCoroutine(_GetEditablePopupsData());
	}

	private IEnumerator _GetEditablePopupsData()
	{
		using (var www = UnityWebRequest.Get(_getEditablePopups))
		{
			yield return www.SendWebRequest();

			// Rows end with '~', so the last split element is the empty tail and the loop skips
			// it; "a|b~c|d~" splits into three parts and yields two popups.
			string[] data = www.downloadHandler.text.Split('~');

			for (var i = 0; i < data.Length - 1; i++)
			{
				var editablePopupData = data[i].Split('|');
				var popup = new DatabaseEditablePopup(editablePopupData);
				Debug.Log(popup.ToString());
				databaseEditablePopups.Add(popup);
			}
			
			Feature.SaveInvoke(OnEditablePopupsLoaded);
			// OnPlayerInited is raised here as the last step of the login chain, after
			// tournaments, decks and popups are in place.
			Feature.SaveInvoke(OnPlayerInited);
		}
	}

	public  void LoadCardsData()
	{
		// The card library is emptied before the request, so until OnCardsDataLoaded fires it
		// holds no sets or cards.
		var library = GameManager.Instance.config;
		databaseCards.Clear();
		library.cardSets.Clear();
		library.cards.Clear();
		StartCoroutine(_GetCardsData());
	}

	private  IEnumerator _GetCardsData()
	{
		var config = GameManager.Instance.config;
		using (var www = UnityWebRequest.Get(_getCardsDataURL))
		{
			// The request is not yielded on; the loop polls isDone each frame so the progress
			// event can fire.
			www.SendWebRequest();
			while (!www.isDone)
			{
				Feature.SaveInvoke(OnCardsDataLoading, www);
				yield return null;
			}

			// Rows end with '&', so the final empty element is skipped by the loop bound.
			string[] data = www.downloadHandler.text.Split('&');

			for (var i = 0; i < data.Length - 1; i++)
			{
				var cardInfo = data[i].Split('|');
				var dataBaseCard = new DatabaseCard(cardInfo);
				var gameCard = dataBaseCard.TransformToGameCard();
				Debug.Log(dataBaseCard.ToString());

				// A set is created the first time its name appears in the reply.
				if (config.cardSets.All(s => s.name != dataBaseCard.SetName))
				{
					CardSet cardSet = new CardSet();
					cardSet.name = dataBaseCard.SetName;
					config.cardSets.Add(cardSet);
				}

				var set = config.cardSets.First(s => s.name == dataBaseCard.SetName);
				
				// A card whose currentId is already in the same set replaces the earlier one in
				// both the set and the flat list, so the last row with that id wins.
				if (set.cards.Any(card => card.currentId == gameCard.currentId))
				{
					var replacedCard = set.cards.First(card => card.currentId == gameCard.currentId);
					set.cards.Remove(replacedCard);
					config.cards.Remove(replacedCard);
				}
				
				databaseCards.Add(dataBaseCard);
				set.cards.Add(gameCard);
				config.cards.Add(gameCard);
			}
			// The library is saved only after every row is merged.
			config.SaveCardLibrary();

			Feature.SaveInvoke(OnCardsDataLoaded);
		}
	}

	public  void LoadCardsImages()
	{
		StartCoroutine(_GetCardsImages());
	}

	private IEnumerator _GetCardsImages()
	{
		using (var www = UnityWebRequest.Get(_getCardsImagesURL))
		{
			www.SendWebRequest();
			while (!www.isDone)
			{
				Feature.SaveInvoke(OnCardsImagesLoading, www);
				yield return null;
			}
			
			// Each line is "url|resourcesPath"; the image at the URL is saved under the path, and
			// the empty element after the trailing newline is skipped.
			string[] data = www.downloadHandler.text.Split('\n');

			for (var i = 0; i < data.Length - 1; i++)
			{
				var cardInfo = data[i].Split('|');
				var url = cardInfo[0];
				var resourcesPath = cardInfo[1];
				
				TextureHelper.SaveTextureToFile(resourcesPath, url);
			}

			Feature.SaveInvoke(OnCardsImagesLoaded);
			// OnAllDataLoaded comes after the card images, not after the login chain.
			Feature.SaveInvoke(OnAllDataLoaded);
		}
	}

	public  void CheckCardPurchased(Card card)
	{
		StartCoroutine(_IsCardPurchased(card));
	}

	/// <summary>
	/// Purchased cards get price 0; otherwise a card outside its trade window is marked
	/// unavailable, and no branch sets isAvailable back to true.
	/// </summary>
	public IEnumerator _IsCardPurchased(Card card)
	{
		var playerId = UserData.PlayerModel.ID;
		var cardId = card.currentId;

		var form = new WWWForm();
		form.AddField("userId", playerId);
		form.AddField("cardId", cardId);
		var www = new WWW(_checkPlayerCardURL, form);
		// The date check uses _currentDate as it stands when the request starts.
		var isDateSuitable = IsDateInRange(card);
		yield return www;

		// Any nonzero number counts as owned.
		var isPurchased = int.Parse(www.text) != 0;

		if (isPurchased)
		{
			card.price = 0;
		}
		else if (!isDateSuitable)
		{
			card.isAvailable = false;
		}
	}
	
	public  void AddPurchasedCardToDatabase(int cardId)
	{
		var playerId = UserData.PlayerModel.ID;

		var form = new WWWForm();
		form.AddField("userId", playerId);
		form.AddField("cardId", cardId);
		var www = new WWW(_addPurchasedCardToDatabaseURL, form);
	}
	
	/// <summary>
	/// Starts the deck part of the login chain; custom decks load only after the defaults arrive,
	/// so OnDecksLoaded sees both lists.
	/// </summary>
	public  void LoadDefaulDecks()
	{
		defaultDecks.Clear();
		StartCoroutine(_GetDefaultDecks());
	}

	private  IEnumerator _GetDefaultDecks()
	{
		var www = new WWW(_getDefaultDecks);
		yield return www;
		
		// Each '&'-terminated row is given to the Deck constructor with the Default type; the
		// empty tail is skipped.
		string[] tableData = www.text.Split('&');
		
		for (var i = 0; i < tableData.Length - 1; i++)
		{
			var deckInfo = tableData[i].Split('|');
			var deck = new Deck(deckInfo, DeckType.Default);
			Debug.Log(deck.ToString());
			defaultDecks.Add(deck);
		}

		LoadCustomDecks();
	}
	
	//custom
	public  void LoadCustomDecks()
	{
		customDecks.Clear();
		StartCoroutine(_GetCustomDecks());
	}

	private  IEnumerator _GetCustomDecks()
	{
		var user = UserData.PlayerModel;
		
		var form = new WWWForm();
		form.AddField("userIDPost", user.ID);
		var www = new WWW(_getCustomDecks, form);
		yield return www;
		
		// Same row format as the default decks, tagged as Custom.
		string[] tableData = www.text.Split('&');
		
		for (int i = 0; i < tableData.Length - 1; i++)
		{
			var deckInfo = tableData[i].Split('|');
			var deck = new Deck(deckInfo, DeckType.Custom);
			Debug.Log(deck.ToString());
			customDecks.Add(deck);
		}

		// The file is written before the popup load starts the final step of the chain.
		OnDecksLoaded();
		
		LoadEditablePopupsData();
	}
	
	/// <summary>
	/// Rebuilds GameManager's playerDecks with default decks first and custom decks after, then
	/// writes them as pretty JSON to decks.json in the persistent data folder.
	/// </summary>
	private  void OnDecksLoaded()
	{
		var path  = Application.persistentDataPath + "/decks.json";
		var writer = new StreamWriter(path, false);
		// Opening with append false truncates the file first; if serialization throws below, the
		// file is left holding only this blank line.
		writer.WriteLine(string.Empty);
		writer.Close();

		GameManager.Instance.playerDecks.Clear();
		GameManager.Instance.playerDecks.AddRange(defaultDecks);
		GameManager.Instance.playerDecks.AddRange(customDecks);
		Debug.Log($"GameManager.Instance.playerDecks => {GameManager.Instance.playerDecks.Count}");
		
		// Save deck list to JSON.
		fsData data;
		fsResult r = serializer.TrySerialize(GameManager.Instance.playerDecks, out data);
		// Throws on any failure or warning, which stops the write that follows.
		r.AssertSuccessWithoutWarnings();

		// Store JSON file by combining the file path with the file name.
		StreamWriter sw = new StreamWriter(path);
		string fileContents = fsJsonPrinter.PrettyJson(data);
		sw.WriteLine(fileContents);
		sw.Close();
	}
	
	public  void AddDeckToDatabase(Deck deck)
	{
		if (!IsOnline())
		{
			return;
		}
		
		StartCoroutine(_AddDeckToDatabase(deck));
	}
	
	/// <summary>
	/// Sends user ID, deck ID, name and the card string from GetDeckCards; the reply is only
	/// logged.
	/// </summary>
	private  IEnumerator _AddDeckToDatabase(Deck deck)
	{
		var user = UserData.PlayerModel;
		var deckCards = deck.GetDeckCards();
		Debug.Log($"AddDeckToDatabase => {deckCards}");
		
		var form = new WWWForm();
		form.AddField("userIDPost", user.ID);
		form.AddField("deckIDPost", deck.ID);
		form.AddField("deckNamePost", deck.name);
		form.AddField("deckCardsPost", deckCards);
		
		var www = new WWW(_addDecksToDatabase, form);
		yield return www;
		Debug.Log(www.text);
	}
	
	public  void UpdateDeckToDatabase(Deck deck)
	{
		if (!IsOnline())
		{
			return;
		}
		
		StartCoroutine(_UpdateDeckToDatabase(deck));
	}
	
	/// <summary>
	/// Same fields as the add request, posted to the update endpoint.
	/// </summary>
	private  IEnumerator _UpdateDeckToDatabase(Deck deck)
	{
		var user = UserData.PlayerModel;
		var deckCards = deck.GetDeckCards();
		Debug.Log($"UpdateDeckToDatabase => {deckCards}");
		var form = new WWWForm();
		form.AddField("userIDPost", user.ID);
		form.AddField("deckIDPost", deck.ID);
		form.AddField("deckNamePost", deck.name);
		form.AddField("deckCardsPost", deckCards);
		
		var www = new WWW(_updateDecksToDatabase, form);
		yield return www;
		Debug.Log(www.text);
	}
	
	public  void RemoveDeckFromDatabase(Deck deck)
	{
		if (!IsOnline())
		{
			return;
		}
		
		StartCoroutine(_RemoveDeckFromDatabase(deck));
	}
	
	/// <summary>
	/// Only the user and deck IDs identify the deck to remove.
	/// </summary>
	private  IEnumerator _RemoveDeckFromDatabase(Deck deck)
	{
		var user = UserData.PlayerModel;
		var form = new WWWForm();
		form.AddField("userIDPost", user.ID);
		form.AddField("deckIDPost", deck.ID);
		
		var www = new WWW(_removeCustomDecks, form);
		yield return www;
		Debug.Log(www.text);
	}
	
	public  void UpdateTournamentPayStat(DatabaseTournament tournament, bool payState)
	{
		if (!IsOnline())
		{
			return;
		}
		
		StartCoroutine(_UpdateTournamentPayStat(tournament, payState));
	}

	private IEnumerator _UpdateTournamentPayStat(DatabaseTournament tournament, bool payState)
	{
		var player = UserData.PlayerModel;
		
		var form = new WWWForm();
		form.AddField("tournamentIDPost", tournament.ID);
		form.AddField("userIDPost", player.ID);
		// The flag is sent as 1 or 0.
		form.AddField("paidPost", payState ? 1 : 0);
		var www = new WWW(_updateTournamentPayStat, form);
		yield return www;
	}
	
	public  void LoadTournamentsData()
	{
		databaseTournaments.Clear();
		StartCoroutine(_GetTournamentsData());
	}

	private  IEnumerator _GetTournamentsData()
	{
		var player = UserData.PlayerModel;
		var form = new WWWForm();
		form.AddField("userIDPost", player.ID);
		var www = new WWW(_getTournamentsData, form);
		yield return www;

		// Tournaments whose date is no longer available still go into the list, but their battle
		// records are cleared first.
		string[] tableData = www.text.Split('&');

		for (int i = 0; i < tableData.Length - 1; i++)
		{
			var tournamentData = tableData[i].Split('|');
			var tournament = new DatabaseTournament(tournamentData);

			if (!tournament.IsDateAvailable())
			{
				// StartCoroutine runs the removal up to its first yield at once, so Paid and the
				// battle list are reset before the tournament is added below.
				RemoveUserBattlesRecords(tournament);
			}
			
			Debug.Log(tournament.ToString());
			databaseTournaments.Add(tournament);
		}
		
		LoadTournamentsBattles();
	}

	public  void LoadTournamentsBattles()
	{
		StartCoroutine(_LoadTournamentsBattles());
	}

	/// <summary>
	/// Requests battles one tournament at a time; a reply of "0" means none, otherwise '&amp;' rows
	/// are parsed as battles.
	/// </summary>
	private IEnumerator _LoadTournamentsBattles()
	{
		var player = UserData.PlayerModel;

		foreach (var tournament in databaseTournaments)
		{
			var form = new WWWForm();
			form.AddField("tournamentIDPost", tournament.ID);
			form.AddField("playerNicknamePost", player.NickName);
			var www = new WWW(_loadTournamentsBattles, form);
			yield return www;

			if (!www.text.Equals("0"))
			{
				var tableData = www.text.Split('&');

				for (var i = 0; i < tableData.Length - 1; i++)
				{
					var tournamentBattleData = tableData[i].Split('|');
					var tournamentBattle = new TournamentBattle(tournamentBattleData);
					Debug.Log(tournamentBattle.ToString());
					
					tournament.TournamentBattles.Add(tournamentBattle);
				}
			}
		}

		Debug.Log("OnTournamentsLoaded");
		// Waits for the battle-table check to finish before raising OnTournamentsLoaded and moving
		// on to decks.
		yield return StartCoroutine(_CheckBattlesTable());
		Debug.Log("OnBattlesTableChecked");
		Feature.SaveInvoke(OnTournamentsLoaded);
		LoadDefaulDecks();
	}
	
	public  void CheckBattlesTable()
	{
		if (!IsOnline())
		{
			return;
		}
		
		StartCoroutine(_CheckBattlesTable());
	}

	/// <summary>
	/// A tournament is reset when any of its battles has a winner other than the player: winners
	/// [me, me, rival] clear the server rows, set Paid to false and empty the local list.
	/// </summary>
	private IEnumerator _CheckBattlesTable()
	{
		var player = UserData.PlayerModel;

		foreach (var tournament in databaseTournaments)
		{
			bool IsEnemyWonTournament(TournamentBattle battle)
			{
				return !battle.Winner.Equals(player.NickName);
			}

			if (tournament.TournamentBattles.Any(IsEnemyWonTournament))
			{
				var form = new WWWForm();
				form.AddField("tournamentIDPost", tournament.ID);
				form.AddField("playerNicknamePost", player.NickName);
				var www = new WWW(_removeTournamentBattles, form);

				// Local state is reset before the server request is awaited.
				tournament.Paid = false;
				tournament.TournamentBattles.Clear();
				
				yield return www;
			}
		}
	}

	public  void RemoveUserBattlesRecords(DatabaseTournament tournament)
	{
		if (!IsOnline())
		{
			return;
		}
		
		StartCoroutine(_RemoveUserBattlesRecords(tournament));
	}

	private IEnumerator _RemoveUserBattlesRecords(DatabaseTournament tournament)
	{
		var player = UserData.PlayerModel;
		
		var form = new WWWForm();
		form.AddField("tournamentIDPost", tournament.ID);
		form.AddField("playerNicknamePost", player.NickName);
		var www = new WWW(_removeTournamentBattles, form);

		tournament.Paid = false;
		tournament.TournamentBattles.Clear();

		yield return www;
	}
	
	public  void AddTournamentBattleResult(TournamentBattle tournamentBattle)
	{
		if (!IsOnline())
		{
			return;
		}
		
		StartCoroutine(_AddTournamentBattleResult(tournamentBattle));
	}

	private IEnumerator _AddTournamentBattleResult(TournamentBattle tournamentBattle)
	{
		// The tournament comes from TournamentStageController.currentTournament, not from a
		// parameter, and its local list is updated before the request finishes.
		var tournament = TournamentStageController.currentTournament;
		var form = new WWWForm();
		// The stage is the count before adding, so the first battle is stage 0 and the second
		// stage 1.
		tournamentBattle.Stage = tournament.TournamentBattles.Count;
		tournament.TournamentBattles.Add(tournamentBattle);
		Debug.Log($"Added battle!!!\n{tournamentBattle}");
		
		form.AddField("tournamentIDPost", tournament.ID);
		form.AddField("stagePost", tournamentBattle.Stage);
		form.AddField("firstPlayerPost", tournamentBattle.FirstPlayer);
		form.AddField("secondPlayerPost", tournamentBattle.SecondPlayer);
		form.AddField("winnerPost", tournamentBattle.Winner);
		
		var www = new WWW(_addTournamentBattleResult, form);
		yield return www;
	}

	private bool IsDateInRange(Card card)
	{
		var tradeStart = card.tradeStart;
		var tradeEnd = card.tradeEnd;
		// The window is half-open: a card with tradeEnd at midnight is out of range from that
		// exact moment, while tradeStart itself is in range.
		return _currentDate >= tradeStart && _currentDate < tradeEnd;
	}

	public static bool IsOnline()
	{
		// Only reports the device's network type; NotReachable gives false.
		return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	//default Windows time server
	public static string ntpServer = "time.windows.com";

	/// <summary>
	/// Sends a 48-byte SNTP client request over UDP port 123 and builds the time from the transmit
	/// timestamp at byte offset 40 of the reply.
	/// </summary>
	public static  DateTime GetNetworkTime()
	{
		// NTP message size - 48 bytes
		var ntpData = new byte[48];

		//Setting the Leap Indicator, Version Number and Mode values
		ntpData[0] = 0x1B; //LI = 0 (no warning), VN = 3, Mode = 3 (Client Mode)

		// Only an IPv4 address is used; if the lookup returns none, First throws.
		var addresses = Dns.GetHostEntry(ntpServer).AddressList;

		//The UDP port number assigned to NTP is 123
		var ipEndPoint = new IPEndPoint(addresses.First(a => a.AddressFamily == AddressFamily.InterNetwork), 123);

		using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
		{
			socket.Connect(ipEndPoint);
			// A reply not received within 3000 ms makes Receive throw, and the exception reaches
			// the caller.
			socket.ReceiveTimeout = 3000;
			socket.Send(ntpData);
			socket.Receive(ntpData);
			socket.Close();
		}

		//Offset to get to the "Transmit Timestamp" field (time at which the reply departed the server for the client, in 64-bit timestamp format."
		const byte serverReplyTime = 40;

		//Get the seconds part (big-endian)
		var intPart = (ulong) ntpData[serverReplyTime] << 24 | (ulong) ntpData[serverReplyTime + 1] << 16 |
		              (ulong) ntpData[serverReplyTime + 2] << 8 | ntpData[serverReplyTime + 3];

		//Get the seconds fraction (big-endian)
		var fractPart = (ulong) ntpData[serverReplyTime + 4] << 24 | (ulong) ntpData[serverReplyTime + 5] << 16 |
		                (ulong) ntpData[serverReplyTime + 6] << 8 | ntpData[serverReplyTime + 7];

		// The fraction is scaled by 1000/2^32, so a fraction of 0x80000000 adds 500 ms to the
		// whole seconds times 1000.
		var milliseconds = intPart * 1000ul + fractPart * 1000ul / 0x100000000ul;

		//UTC time
		var networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long) milliseconds);

		// Returned as local time, the same frame as the card trade dates it is compared with.
		return networkDateTime.ToLocalTime();
	}
}
