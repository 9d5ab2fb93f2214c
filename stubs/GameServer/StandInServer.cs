// Stand-in for the game's PHP server (cardgame.example/UnityGame/*.php) and the NTP time server; not the real server.
// State is seeded from seed.json and kept in memory only; one lock guards it.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Web;

namespace GameServer
{
	public sealed class StandInServer : IDisposable
	{
		const string Base = "https://cardgame.example/UnityGame/";
		static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		public readonly List<string> analyticsHits = new List<string>();
		readonly int port;
		readonly object gate = new object();
		readonly HttpListener listener = new HttpListener();
		UdpClient ntp;
		// player: id, email, nick, exp, coins, hasAvatar, level
		readonly List<string[]> players, battles, userDecks = new List<string[]>();
		readonly List<string> cards, tournaments, decks, popups;
		readonly HashSet<string> purchases = new HashSet<string>(), paid = new HashSet<string>();

		public StandInServer(int port, string dataFile = null)
		{
			this.port = port;
			var seed = JsonSerializer.Deserialize<Dictionary<string, List<string>>>(File.ReadAllText(dataFile ?? Path.Combine(AppContext.BaseDirectory, "seed.json")));
			players = seed["players"].Select(r => (r + "|0").Split('|')).ToList();
			battles = seed["battles"].Select(r => r.Split('|')).ToList();
			cards = seed["cards"];
			tournaments = seed["tournaments"];
			decks = seed["decks"];
			popups = seed["popups"];
		}

		public void Start()
		{
			listener.Prefixes.Add($"http://127.0.0.1:{port}/");
			listener.Start();
			new Thread(HttpLoop) { IsBackground = true }.Start();
			try
			{
				ntp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 123));
				new Thread(NtpLoop) { IsBackground = true }.Start();
			}
			catch (SocketException)
			{
				Console.WriteLine("NTP (UDP 127.0.0.1:123) is not served by this instance.");
			}
		}

		public void Dispose()
		{
			try
			{
				listener.Close();
			}
			catch (ObjectDisposedException)
			{
			}
			ntp?.Close();
		}

		void NtpLoop()
		{
			try
			{
				while (true)
				{
					var from = new IPEndPoint(IPAddress.Any, 0);
					ntp.Receive(ref from);
					// A reply fills only the transmit timestamp, bytes 40 to 47, as whole seconds
					// since 1900 and a fraction of 2^32 parts. A real NTP server also sets the
					// stratum and the reference, originate and receive timestamps, which stay zero
					// here.
					var answer = new byte[48];
					answer[0] = 0x1C;
					var ticks = (DateTime.UtcNow - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks;
					var seconds = (uint)(ticks / TimeSpan.TicksPerSecond);
					var fraction = (uint)((ticks % TimeSpan.TicksPerSecond) * 0x100000000L / TimeSpan.TicksPerSecond);
					for (int i = 0; i < 4; i++)
					{
						answer[40 + i] = (byte)(seconds >> (24 - 8 * i));
						answer[44 + i] = (byte)(fraction >> (24 - 8 * i));
					}
					ntp.Send(answer, 48, from);
				}
			}
			catch (Exception)
			{
			}
		}

		void HttpLoop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Serve(context));
			}
		}

		void Serve(HttpListenerContext context)
		{
			var response = context.Response;
			try
			{
				var path = context.Request.Url.AbsolutePath;
				byte[] body;
				if (path.EndsWith(".png"))
				{
					response.ContentType = "image/png";
					body = Png;
				}
				else
				{
					string text;
					if (path.EndsWith("/collect"))
					{
						var query = context.Request.Url.Query.TrimStart('?');
						Console.WriteLine("analytics hit: " + query);
						lock (gate)
						{
							analyticsHits.Add(query);
						}
						text = "";
					}
					else
					{
						using var reader = new StreamReader(context.Request.InputStream);
						var form = HttpUtility.ParseQueryString(reader.ReadToEnd());
						lock (gate)
						{
							text = Answer(path.Substring(path.LastIndexOf('/') + 1), form);
						}
					}
					if (text == null)
					{
						response.StatusCode = 404;
						text = "Not found";
					}
					response.ContentType = "text/plain; charset=utf-8";
					body = Encoding.UTF8.GetBytes(text);
				}
				response.ContentLength64 = body.Length;
				response.OutputStream.Write(body, 0, body.Length);
			}
			catch (Exception e)
			{
				Console.WriteLine("request failed: " + e.Message);
				response.StatusCode = 500;
			}
			finally
			{
				try
				{
					response.Close();
				}
				catch (Exception)
				{
				}
			}
		}

		static string Rows(IEnumerable<string> rows, char end)
		{
			return string.Concat(rows.Select(r => r + end));
		}

		string Answer(string name, System.Collections.Specialized.NameValueCollection f)
		{
			var email = f["userEmailPost"];
			var player = players.FirstOrDefault(p => p[1] == email);
			var user = f["userIDPost"];
			var tid = f["tournamentIDPost"];
			var nick = f["playerNicknamePost"];
			switch (name)
			{
				case "CheckPlayerStats.php":
					return player == null ? "0" : "1";
				case "AddPlayerStats.php":
					if (player == null)
					{
						var id = players.Count == 0 ? 1 : players.Max(p => int.Parse(p[0])) + 1;
						players.Add(new[] { id.ToString(), email, email.Split('@')[0], "0", "100", "0", "0" });
					}
					return "1";
				case "GetPlayerStats.php":
					return player == null ? "" : $"{player[0]}|{player[2]}|{player[3]}|{player[4]}";
				case "UpdatePlayerStats.php":
					foreach (var p in players.Where(p => p[0] == f["userIdPost"]))
					{
						p[3] = f["userExpPost"];
						p[4] = f["userCoinsPost"];
						p[6] = f["userLevelPost"];
					}
					return "1";
				case "GetCardsData.php":
					return Rows(cards, '&');
				case "GetCardsImages.php":
					return Rows(cards.Select(c => c.Split('|')[8]).Select(i => $"{Base}CardsImages/{i}.png|{i}"), '\n');
				case "CheckPlayerCard.php":
					return purchases.Contains(f["userId"] + "|" + f["cardId"]) ? "1" : "0";
				case "AddPurchasedCard.php":
					purchases.Add(f["userId"] + "|" + f["cardId"]);
					return "1";
				case "GetUserAvatar.php":
					var owner = players.FirstOrDefault(p => p[2] == f["userNickPost"]);
					return owner != null && owner[5] == "1" ? $"{Base}Avatars/{owner[2]}.png" : "0";
				case "GetTournamentsData.php":
					return Rows(tournaments.Select(t => t + "|" + (paid.Contains(t.Split('|')[0] + "|" + user) ? "1" : "0")), '&');
				case "UpdateTournamentPayStat.php":
					if (f["paidPost"] == "1")
					{
						paid.Add(tid + "|" + user);
					}
					else
					{
						paid.Remove(tid + "|" + user);
					}
					return "1";
				case "LoadTournamentsBattles.php":
					var mine = battles.Where(b => b[0] == tid && (b[2] == nick || b[3] == nick)).OrderBy(b => int.Parse(b[1])).ToList();
					return mine.Count == 0 ? "0" : Rows(mine.Select(b => string.Join("|", b.Skip(1))), '&');
				case "AddTournamentBattleResult.php":
					battles.Add(new[] { tid, f["stagePost"], f["firstPlayerPost"], f["secondPlayerPost"], f["winnerPost"] });
					return "1";
				case "RemoveTournamentBattles.php":
					battles.RemoveAll(b => b[0] == tid && (b[2] == nick || b[3] == nick));
					foreach (var p in players.Where(p => p[2] == nick))
					{
						paid.Remove(tid + "|" + p[0]);
					}
					return "1";
				case "GetDefaultDecks.php":
					return Rows(decks, '&');
				case "GetUserDecks.php":
					return Rows(userDecks.Where(d => d[0] == user).Select(d => string.Join("|", d.Skip(1))), '&');
				case "AddUserDeck.php":
				case "UpdateUserDeck.php":
				case "RemoveUserDeck.php":
					var deck = f["deckIDPost"];
					var at = userDecks.FindIndex(d => d[0] == user && d[1] == deck);
					if (at >= 0)
					{
						userDecks.RemoveAt(at);
					}
					if (name != "RemoveUserDeck.php")
					{
						userDecks.Insert(at >= 0 ? at : userDecks.Count, new[] { user, deck, f["deckNamePost"], f["deckCardsPost"] });
					}
					return "1";
				case "GetEditablePopups.php":
					return Rows(popups, '~');
				default:
					return null;
			}
		}
	}
}
