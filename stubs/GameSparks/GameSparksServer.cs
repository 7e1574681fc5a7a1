// Stand-in for the game's GameSparks server (its cloud code and stores), run in-process: it keeps the players of
// this device's server file (<persistentDataPath>/gamesparks_server.json) plus the other players of the seed file
// (seed.json beside the build output), and answers each request from what it holds. Values are plain
// (Dictionary<string, object>, List<object>, string, double, bool, null), as JSON gives them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace GameSparks.Server
{
	public class GSPlayerRecord
	{
		public string UserId;
		public string DeviceId;
		public string UserName;
		public string Password;
		public List<string> Links = new List<string>();
		public string DisplayName;
		public string Country;
		public long Currency1;
		public long Currency2;
		public string PushId;
		// Cloud key/value store (UpdatePlayerStringData / UpdatePlayerNumberData / RemovePlayerData).
		public Dictionary<string, object> ScriptData = new Dictionary<string, object>();
		// PvP profile fields, under the names GetPvPProfile answers with (trophies, playerLevel, robotName, ...).
		public Dictionary<string, object> Profile = new Dictionary<string, object>();
		public List<object> AttackLog = new List<object>();
		public List<object> DefenseLog = new List<object>();
		public List<object> Inbox = new List<object>();
		// Weekly trophies by week number (GameSparksServer.CurrentWeek); in the seed file, by week relative to now.
		public Dictionary<int, double> Weekly = new Dictionary<int, double>();
		public int ResultShownWeek;
		public bool NewDefenseItem;
		public bool NewInboxItem;
	}

	public class GSServerStore
	{
		// The id this device's SDK signs in with (DeviceAuthenticationRequest).
		public string DeviceId;
		public int FirstWeek;
		public long NextId;
		public double PlusOneCount;
		public List<GSPlayerRecord> Players = new List<GSPlayerRecord>();
	}

	public class GSServerSeed
	{
		// The country the server places a new player of this device in (its location).
		public string NewPlayerCountry;
		// The currencies the server starts a new player with (gems, gold).
		public long NewPlayerGems;
		public long NewPlayerGold;
		public Dictionary<string, object> OnlineFeatures = new Dictionary<string, object>();
		// The messages the server gives a new player: inbox items, and attacks by seed players for its defense log
		// ({ "attacker": userId, "fightResult", "rewardTrophies" }).
		public List<Dictionary<string, object>> NewPlayerInbox = new List<Dictionary<string, object>>();
		public List<Dictionary<string, object>> NewPlayerAttacks = new List<Dictionary<string, object>>();
		// The friends of a Facebook account on the device (the GAME_FACEBOOK setting) who play the game, with their scores.
		public List<Prime31.FriendData> FacebookFriends = new List<Prime31.FriendData>();
		public Dictionary<string, object> Properties = new Dictionary<string, object>();
		public List<GSPlayerRecord> Players = new List<GSPlayerRecord>();
	}

	public class GameSparksServer
	{
		public const string FileName = "gamesparks_server.json";
		const int LogLength = 10;
		static readonly string[] s_stats = { "health", "lightDamage", "heavyDamage", "criticalHit", "speed", "revengeDamage" };
		static GameSparksServer s_instance;

		public readonly string Folder;
		public readonly GSServerStore Store;
		public readonly GSServerSeed Seed;
		string m_currentUserId;

		// The server of the current device folder (EngineHost.PersistentDataPath), loaded from its file on first use.
		public static GameSparksServer Instance
		{
			get
			{
				string folder = EngineHost.PersistentDataPath;
				if (s_instance == null || s_instance.Folder != folder)
				{
					s_instance = new GameSparksServer(folder);
				}
				return s_instance;
			}
		}

		public static int CurrentWeek
		{
			get { return WeekOf(DateTime.UtcNow); }
		}

		GameSparksServer(string folder)
		{
			Folder = folder;
			Seed = LoadSeed();
			string path = FilePath;
			Store = File.Exists(path) ? JsonSerializer.Deserialize<GSServerStore>(File.ReadAllText(path), s_json) : null;
			bool fresh = Store == null;
			if (fresh)
			{
				Store = new GSServerStore();
				Store.FirstWeek = CurrentWeek;
				Store.DeviceId = Guid.NewGuid().ToString("N");
			}
			foreach (GSPlayerRecord seeded in Seed.Players)
			{
				if (Find(seeded.UserId) == null)
				{
					Dictionary<int, double> weekly = new Dictionary<int, double>();
					foreach (KeyValuePair<int, double> week in seeded.Weekly)
					{
						weekly[CurrentWeek + week.Key] = week.Value;
						// The weekly tournament has run since the earliest week a seeded player played in.
						if (fresh)
						{
							Store.FirstWeek = Math.Min(Store.FirstWeek, CurrentWeek + week.Key);
						}
					}
					seeded.Weekly = weekly;
					Store.Players.Add(seeded);
				}
			}
		}

		public string FilePath
		{
			get { return Path.Combine(Folder, FileName); }
		}

		public List<GSPlayerRecord> Players
		{
			get { return Store.Players; }
		}

		public GSPlayerRecord CurrentPlayer
		{
			get { return m_currentUserId == null ? null : Find(m_currentUserId); }
		}

		public GSPlayerRecord Find(string userId)
		{
			return Store.Players.FirstOrDefault(p => p.UserId == userId);
		}

		public void SignOut()
		{
			m_currentUserId = null;
		}

		public void Save()
		{
			Directory.CreateDirectory(Folder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Store, s_json));
		}

		public static bool IsSignIn(string requestType)
		{
			return requestType == "DeviceAuthenticationRequest" || requestType == "RegistrationRequest" || requestType == "AuthenticationRequest"
				|| requestType.EndsWith("ConnectRequest");
		}

		// One request, as its document of fields; returns the response document.
		public Dictionary<string, object> Handle(string requestType, Dictionary<string, object> request)
		{
			Dictionary<string, object> response;
			GSPlayerRecord me = CurrentPlayer;
			switch (requestType)
			{
			case "DeviceAuthenticationRequest":
				// The device's player is matched by Store.DeviceId, a random id made once per
				// server file, and any device id in the request is ignored. GameSparks signs in by
				// the deviceId the request carries. Here, removing gamesparks_server.json gives
				// the same device a new player.
				me = Store.Players.FirstOrDefault(p => p.DeviceId == Store.DeviceId);
				if (me == null)
				{
					me = NewPlayer(Str(request, "displayName"));
					me.DeviceId = Store.DeviceId;
				}
				response = SignIn(me);
				break;
			case "RegistrationRequest":
				if (string.IsNullOrEmpty(Str(request, "userName")) || Store.Players.Any(p => p.UserName == Str(request, "userName")))
				{
					response = Error("USERNAME", "TAKEN");
					break;
				}
				me = NewPlayer(Str(request, "displayName"));
				me.UserName = Str(request, "userName");
				me.Password = Str(request, "password");
				response = SignIn(me);
				break;
			case "AuthenticationRequest":
				me = Store.Players.FirstOrDefault(p => p.UserName != null && p.UserName == Str(request, "userName") && p.Password == Str(request, "password"));
				response = me != null ? SignIn(me) : Error("DETAILS", "UNRECOGNISED");
				break;
			case "GooglePlusConnectRequest":
			case "FacebookConnectRequest":
				// The access token is not checked with Facebook or Google. The token text itself
				// becomes the link, so a fresh token for the same account finds no linked player.
				// GameSparks validates the token and links by the account behind it.
				response = Connect(requestType + ":" + Str(request, "accessToken"), request);
				break;
			case "GameCenterConnectRequest":
				// The Game Center signature, salt, key URL and timestamp are never read, so any
				// externalPlayerId signs in. GameSparks verifies that signature before linking.
				response = Connect(requestType + ":" + Str(request, "externalPlayerId"), request);
				break;
			default:
				response = me == null ? Error("authentication", "NOTAUTHORIZED") : PlayerRequest(me, requestType, request);
				break;
			}
			Save();
			return response;
		}

		Dictionary<string, object> PlayerRequest(GSPlayerRecord me, string requestType, Dictionary<string, object> request)
		{
			switch (requestType)
			{
			case "AccountDetailsRequest":
				Dictionary<string, object> details = Answer((Dictionary<string, object>)Copy(me.ScriptData));
				details["userId"] = me.UserId;
				details["displayName"] = me.DisplayName;
				details["currency1"] = (double)me.Currency1;
				details["currency2"] = (double)me.Currency2;
				details["location"] = new Dictionary<string, object> { { "country", me.Country } };
				return details;
			case "ChangeUserDetailsRequest":
				me.DisplayName = Str(request, "displayName");
				return Answer(null);
			case "PushRegistrationRequest":
				me.PushId = Str(request, "pushId");
				return Answer(null);
			case "GetPropertyRequest":
				object property;
				if (!Seed.Properties.TryGetValue(Str(request, "propertyShortCode") ?? string.Empty, out property))
				{
					return Error("propertyShortCode", "INVALID");
				}
				Dictionary<string, object> propertyAnswer = Answer(null);
				propertyAnswer["property"] = Copy(property);
				return propertyAnswer;
			case "LeaderboardDataRequest":
				List<Dictionary<string, object>> board = Leaderboard(Str(request, "leaderboardShortCode"));
				if (board == null)
				{
					return Error("leaderboardShortCode", "INVALID");
				}
				Dictionary<string, object> boardAnswer = Answer(null);
				boardAnswer["data"] = board.Skip((int)Num(request, "offset")).Take(Math.Max(0, (int)Num(request, "entryCount"))).Cast<object>().ToList();
				return boardAnswer;
			case "GetLeaderboardEntriesRequest":
				Dictionary<string, object> entries = Answer(null);
				string player = Str(request, "player") ?? me.UserId;
				foreach (object code in (request.ContainsKey("leaderboards") ? (List<object>)request["leaderboards"] : new List<object>()))
				{
					List<Dictionary<string, object>> rows = Leaderboard(Convert.ToString(code));
					Dictionary<string, object> row = rows == null ? null : rows.FirstOrDefault(r => (string)r["userId"] == player);
					if (row != null)
					{
						entries[Convert.ToString(code)] = row;
					}
				}
				return entries;
			case "GooglePlayBuyGoodsRequest":
			case "IOSBuyGoodsRequest":
				// No store can confirm a purchase to this server.
				return Error("error", "VERIFICATION_FAILED");
			case "LogEventRequest":
				return Answer(LogEvent(me, Str(request, "eventKey") ?? string.Empty, request));
			}
			return Answer(null);
		}

		// The cloud code of the game's events; returns the scriptData of the answer.
		Dictionary<string, object> LogEvent(GSPlayerRecord me, string eventKey, Dictionary<string, object> a)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			Dictionary<string, object> profile = me.Profile;
			switch (eventKey)
			{
			case "UpdatePlayerStringData":
			case "UpdatePlayerNumberData":
				me.ScriptData[Str(a, "dataKey")] = Copy(a.ContainsKey("dataVal") ? a["dataVal"] : null);
				break;
			case "RemovePlayerData":
				me.ScriptData.Remove(Str(a, "dataKey") ?? string.Empty);
				break;
			case "DeleteProfile":
				profile.Clear();
				me.AttackLog.Clear();
				me.DefenseLog.Clear();
				me.Weekly.Clear();
				me.NewDefenseItem = false;
				break;
			case "GetPvPProfile":
				string playerId = Str(a, "playerID");
				GSPlayerRecord who = string.IsNullOrEmpty(playerId) ? me : Find(playerId);
				data["player_Data"] = who != null ? PlayerData(who) : null;
				break;
			case "FindPvPOppnent":
				double myTrophies = Num(a, "myTrophies");
				GSPlayerRecord opponent = Store.Players.Where(p => p != me && p.UserId != Str(a, "oppPlayerId") && !string.IsNullOrEmpty(Str(p.Profile, "robotName")))
					.OrderBy(p => Math.Abs(Trophies(p) - myTrophies)).ThenBy(p => p.UserId, StringComparer.Ordinal).FirstOrDefault();
				data["player_Data"] = opponent != null ? PlayerData(opponent) : null;
				break;
			case "CreatePvPFightLog":
				Fight(me, Str(a, "opponentPlayerID"), Str(a, "fightResult"), Num(a, "rewardTrophies"));
				data["data"] = new Dictionary<string, object> { { "myTrophies", Trophies(me) } };
				break;
			case "AddWeeklyTrophies":
				double weekly;
				me.Weekly.TryGetValue(CurrentWeek, out weekly);
				me.Weekly[CurrentWeek] = weekly + Num(a, "rewardTrophies");
				break;
			case "AddTrophies":
				profile["trophies"] = Math.Max(0, Trophies(me) + Num(a, "rewardTrophies"));
				if (!string.IsNullOrEmpty(Str(a, "country")))
				{
					me.Country = Str(a, "country");
				}
				data["data"] = new Dictionary<string, object> { { "myTrophies", Trophies(me) } };
				break;
			case "LoadWeeklyLeaderboard":
				data["response_data"] = WeeklyLeaderboard(me, (int)Num(a, "entryCount"));
				break;
			case "UpdateWLResultShownStatus":
				int rank = WeeklyRank(me, CurrentWeek - 1);
				if (me.ResultShownWeek < CurrentWeek - 1 && rank >= 1 && rank <= 3)
				{
					profile["WLPosition" + rank + "BadgeCount"] = Num(profile, "WLPosition" + rank + "BadgeCount") + 1;
				}
				me.ResultShownWeek = CurrentWeek - 1;
				break;
			case "GetPvPAttackLog":
				data["log_Data"] = Copy(me.AttackLog);
				break;
			case "GetPvPDefenseLog":
				data["log_Data"] = Copy(me.DefenseLog);
				break;
			case "GetInboxItems":
				data["log_Data"] = Copy(me.Inbox);
				break;
			case "GetActivityLog":
				Dictionary<string, object> playerData = new Dictionary<string, object>
				{
					{ "trophies", Trophies(me) }, { "isNewItemInDefenseLog", me.NewDefenseItem }, { "isNewItemInInbox", me.NewInboxItem }
				};
				data["log_Data"] = new Dictionary<string, object>
				{
					{ "defenseLog", Copy(me.DefenseLog) }, { "inboxLog", Copy(me.Inbox) }, { "playerData", playerData }
				};
				// Reported once: the flags say what is new since the last activity report.
				me.NewDefenseItem = false;
				me.NewInboxItem = false;
				break;
			case "UpdateDefenseLog":
				foreach (Dictionary<string, object> item in me.DefenseLog.OfType<Dictionary<string, object>>())
				{
					if (LogId(item) == Str(a, "id"))
					{
						item["revenge"] = false;
					}
				}
				break;
			case "GetOnlineFeatures":
				data["log_Data"] = new List<object> { Copy(Seed.OnlineFeatures) };
				break;
			case "GetIronkillPlusOneCount":
				data["log_Data"] = new Dictionary<string, object> { { "plusonecount", Store.PlusOneCount } };
				break;
			case "UpdateIronkillPlusOneCount":
				Store.PlusOneCount++;
				break;
			case "AddGems":
			case "SubtrackGems":
				me.Currency1 = Math.Max(0, me.Currency1 + (eventKey == "AddGems" ? 1 : -1) * (long)Num(a, "qty"));
				data["bal"] = (double)me.Currency1;
				break;
			case "AddGold":
			case "SubtrackGold":
				me.Currency2 = Math.Max(0, me.Currency2 + (eventKey == "AddGold" ? 1 : -1) * (long)Num(a, "qty"));
				data["bal"] = (double)me.Currency2;
				break;
			case "UpdateRobot":
				profile["robotName"] = Str(a, "robotName");
				foreach (string stat in s_stats)
				{
					profile[stat + "UpgradeStage"] = Num(a, stat + "UpgradeStage");
					profile[stat + "CardBonus"] = Str(a, stat + "CardBonus");
				}
				break;
			case "UpdateOwnRobotList":
				Dictionary<string, object> robotList = a.ContainsKey("robotList") ? a["robotList"] as Dictionary<string, object> : null;
				profile["ownRobots"] = robotList != null && robotList.ContainsKey("ownRobots") ? Copy(robotList["ownRobots"]) : new List<object>();
				break;
			case "CreateBot":
				GSPlayerRecord bot = Find(Str(a, "playerID"));
				if (bot != null)
				{
					bot.DisplayName = Str(a, "displayName");
					bot.Country = Str(a, "country");
					Dictionary<string, object> bp = bot.Profile;
					bp["playerLevel"] = Num(a, "playerLevel");
					bp["profilePicURL"] = Str(a, "url");
					bp["tagLine"] = Str(a, "tag");
					bp["robotName"] = Str(a, "robotName");
					foreach (string stat in s_stats)
					{
						bp[stat + "UpgradeStage"] = Num(a, stat + "UpgradeStage");
						bp[stat + "CardBonus"] = Str(a, stat + "CardBonus");
					}
					bp["totalAchievementsUnlock"] = Num(a, "achievementsCount");
					bp["totalFightsPlayed"] = Num(a, "fightCount");
					bp["totalGemsEarn"] = Num(a, "gemsCount");
					bp["totalGoldEarn"] = Num(a, "goldCount");
					bp["trophies"] = Num(a, "trophies");
					bp["isBot"] = true;
				}
				break;
			default:
				// The plain profile setters: event -> (attribute, profile field). Any other event is held nowhere.
				string[] field;
				if (s_profileSetters.TryGetValue(eventKey, out field) && a.ContainsKey(field[0]))
				{
					profile[field[1]] = Copy(a[field[0]]);
				}
				break;
			}
			return data;
		}

		static readonly Dictionary<string, string[]> s_profileSetters = new Dictionary<string, string[]>
		{
			{ "UpdateProfilePicURL", new[] { "url", "profilePicURL" } },
			{ "UpdatePvPTagLine", new[] { "tag", "tagLine" } },
			{ "UpdatePlayerLevel", new[] { "playerLevel", "playerLevel" } },
			{ "UpdateTotalFightsPlayed", new[] { "fightCount", "totalFightsPlayed" } },
			{ "UpdateTotalGoldEarn", new[] { "goldCount", "totalGoldEarn" } },
			{ "UpdateTotalGemsEarn", new[] { "gemsCount", "totalGemsEarn" } },
			{ "UpdateTotalAchievementsUnlock", new[] { "achievementsCount", "totalAchievementsUnlock" } },
			{ "UpdateBuildVersion", new[] { "buildVersion", "buildVersion" } },
			{ "UpdateSelectedLang", new[] { "lang", "selectedLang" } },
		};

		// A PvP fight of the signed-in player against another: the attacker's trophies change by the reward, the
		// attacker's attack log and the defender's defense log get the fight (the defender may take revenge for a
		// loss). Public so that a test can have another player attack this one.
		public void Fight(GSPlayerRecord attacker, string defenderId, string fightResult, double rewardTrophies)
		{
			attacker.Profile["trophies"] = Math.Max(0, Trophies(attacker) + rewardTrophies);
			GSPlayerRecord defender = Find(defenderId);
			if (defender == null)
			{
				return;
			}
			AddLog(attacker.AttackLog, LogEntry(defender, fightResult, rewardTrophies));
			string defenderResult = fightResult == "WIN" ? "LOSE" : fightResult == "LOSE" ? "WIN" : fightResult;
			Dictionary<string, object> defense = LogEntry(attacker, defenderResult, rewardTrophies);
			defense["revenge"] = defenderResult == "LOSE";
			AddLog(defender.DefenseLog, defense);
			defender.NewDefenseItem = true;
		}

		static void AddLog(List<object> log, Dictionary<string, object> entry)
		{
			log.Insert(0, entry);
			while (log.Count > LogLength)
			{
				log.RemoveAt(log.Count - 1);
			}
		}

		Dictionary<string, object> LogEntry(GSPlayerRecord opp, string fightResult, double rewardTrophies)
		{
			Dictionary<string, object> entry = new Dictionary<string, object>
			{
				{ "_id", new Dictionary<string, object> { { "$oid", NewId() } } },
				{ "oppPlayerID", opp.UserId }, { "oppDisplayName", opp.DisplayName }, { "oppTrophies", Trophies(opp) },
				{ "oppRobotName", Str(opp.Profile, "robotName") ?? string.Empty },
				{ "fightResult", fightResult }, { "rewardTrophies", rewardTrophies },
				{ "timeStamp", new Dictionary<string, object> { { "$date", Now() } } },
			};
			foreach (string stat in s_stats)
			{
				string name = char.ToUpperInvariant(stat[0]) + stat.Substring(1);
				entry["opp" + name + "UpgradeStage"] = Num(opp.Profile, stat + "UpgradeStage");
				entry["opp" + name + "CardBonus"] = Str(opp.Profile, stat + "CardBonus") ?? "0";
			}
			return entry;
		}

		static string LogId(Dictionary<string, object> item)
		{
			Dictionary<string, object> id = item.ContainsKey("_id") ? item["_id"] as Dictionary<string, object> : null;
			return id != null ? Str(id, "$oid") : null;
		}

		Dictionary<string, object> PlayerData(GSPlayerRecord p)
		{
			Dictionary<string, object> data = (Dictionary<string, object>)Copy(p.Profile);
			data["playerID"] = p.UserId;
			data["displayName"] = p.DisplayName;
			data["country"] = p.Country;
			data["trophies"] = Trophies(p);
			data["isNewItemInDefenseLog"] = p.NewDefenseItem;
			data["isNewItemInInbox"] = p.NewInboxItem;
			data["dateTime"] = Now();
			return data;
		}

		// "TrophiesLeaderboardGlobal" or "TrophiesLeaderboard.country.<country>": players with trophies, most first.
		List<Dictionary<string, object>> Leaderboard(string shortCode)
		{
			const string countryBoard = "TrophiesLeaderboard.country.";
			IEnumerable<GSPlayerRecord> players;
			if (shortCode == "TrophiesLeaderboardGlobal")
			{
				players = Store.Players;
			}
			else if (shortCode != null && shortCode.StartsWith(countryBoard))
			{
				players = Store.Players.Where(p => p.Country == shortCode.Substring(countryBoard.Length));
			}
			else
			{
				return null;
			}
			List<GSPlayerRecord> ranked = players.Where(p => Trophies(p) > 0).OrderByDescending(p => Trophies(p)).ThenBy(p => p.UserId, StringComparer.Ordinal).ToList();
			List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
			for (int i = 0; i < ranked.Count; i++)
			{
				GSPlayerRecord p = ranked[i];
				int badge = Num(p.Profile, "WLPosition1BadgeCount") > 0 ? 1 : Num(p.Profile, "WLPosition2BadgeCount") > 0 ? 2 : Num(p.Profile, "WLPosition3BadgeCount") > 0 ? 3 : 0;
				rows.Add(new Dictionary<string, object>
				{
					{ "userId", p.UserId }, { "userName", p.DisplayName }, { "rank", (double)(i + 1) }, { "trophies", Trophies(p) },
					{ "playerLevel", Num(p.Profile, "playerLevel") }, { "weeklyLeaderboardBadge", (double)badge }, { "country", p.Country },
				});
			}
			return rows;
		}

		List<GSPlayerRecord> WeeklyRanking(int week)
		{
			return Store.Players.Where(p => WeeklyTrophies(p, week) > 0).OrderByDescending(p => WeeklyTrophies(p, week)).ThenBy(p => p.UserId, StringComparer.Ordinal).ToList();
		}

		int WeeklyRank(GSPlayerRecord me, int week)
		{
			return WeeklyRanking(week).IndexOf(me) + 1;
		}

		static double WeeklyTrophies(GSPlayerRecord p, int week)
		{
			double trophies;
			return p.Weekly.TryGetValue(week, out trophies) ? trophies : 0;
		}

		Dictionary<string, object> WeeklyLeaderboard(GSPlayerRecord me, int entryCount)
		{
			int week = CurrentWeek;
			Dictionary<string, object> data = new Dictionary<string, object>
			{
				{ "tournamentNumber", (double)(week - Store.FirstWeek + 1) },
				{ "seasonEndOn", new DateTime((week + 1) * 7 * TimeSpan.TicksPerDay, DateTimeKind.Utc).ToString("o", CultureInfo.InvariantCulture) },
				{ "currentWeekTrophies", WeeklyTrophies(me, week) },
			};
			foreach (int w in new[] { week, week - 1 })
			{
				List<GSPlayerRecord> ranking = WeeklyRanking(w);
				List<object> rows = new List<object>();
				for (int i = 0; i < ranking.Count && i < entryCount; i++)
				{
					rows.Add(new Dictionary<string, object>
					{
						{ "userId", ranking[i].UserId }, { "userName", ranking[i].DisplayName }, { "playerLevel", Num(ranking[i].Profile, "playerLevel") },
						{ "trophies", WeeklyTrophies(ranking[i], w) }, { "rank", (double)(i + 1) },
					});
				}
				int myRank = ranking.IndexOf(me) + 1;
				if (w == week)
				{
					data["currentWeekLBData"] = rows;
					if (myRank > 0)
					{
						data["currentWeekRank"] = (double)myRank;
					}
				}
				else
				{
					data["previousWeekLBData"] = rows;
					// Last season's result is told until the player has seen it (UpdateWLResultShownStatus).
					if (myRank > 0 && me.ResultShownWeek < w)
					{
						data["previousWeekRank"] = (double)myRank;
					}
				}
			}
			return data;
		}

		GSPlayerRecord NewPlayer(string displayName)
		{
			GSPlayerRecord player = new GSPlayerRecord();
			player.UserId = NewId();
			player.DisplayName = displayName;
			player.Country = Seed.NewPlayerCountry;
			player.Currency1 = Seed.NewPlayerGems;
			player.Currency2 = Seed.NewPlayerGold;
			Store.Players.Add(player);
			foreach (Dictionary<string, object> item in Seed.NewPlayerInbox)
			{
				Dictionary<string, object> message = (Dictionary<string, object>)Copy(item);
				message["_id"] = new Dictionary<string, object> { { "$oid", NewId() } };
				player.Inbox.Add(message);
				player.NewInboxItem = true;
			}
			foreach (Dictionary<string, object> attack in Seed.NewPlayerAttacks)
			{
				GSPlayerRecord attacker = Find(Str(attack, "attacker"));
				if (attacker != null)
				{
					Fight(attacker, player.UserId, Str(attack, "fightResult"), Num(attack, "rewardTrophies"));
				}
			}
			return player;
		}

		Dictionary<string, object> SignIn(GSPlayerRecord player)
		{
			m_currentUserId = player.UserId;
			Dictionary<string, object> answer = Answer(null);
			answer["userId"] = player.UserId;
			answer["displayName"] = player.DisplayName;
			return answer;
		}

		// Sign-in with an outside account: the player linked to it, else the signed-in player gets linked, else a new one.
		Dictionary<string, object> Connect(string link, Dictionary<string, object> request)
		{
			if (link.EndsWith(":"))
			{
				return Error("accessToken", "REQUIRED");
			}
			// errorOnSwitch is the only flag read here. switchIfPossible is ignored, so an account
			// already linked to another player always switches to that player unless errorOnSwitch
			// is true; GameSparks switches only when switchIfPossible is true. syncDisplayName is
			// ignored too, so the display name comes only from the request's displayName.
			GSPlayerRecord me = CurrentPlayer;
			GSPlayerRecord linked = Store.Players.FirstOrDefault(p => p.Links.Contains(link));
			if (linked == null)
			{
				linked = me ?? NewPlayer(Str(request, "displayName"));
				linked.Links.Add(link);
			}
			else if (me != null && me != linked && request.ContainsKey("errorOnSwitch") && (bool)request["errorOnSwitch"])
			{
				return Error("accessToken", "ACCOUNT_ALREADY_LINKED");
			}
			return SignIn(linked);
		}

		string NewId()
		{
			Store.NextId++;
			return Store.NextId.ToString("x24");
		}

		static string Now()
		{
			return DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
		}

		static int WeekOf(DateTime utc)
		{
			// Day 0 (1 January of year 1) is a Monday, so weeks run Monday to Sunday, UTC.
			return (int)(utc.Ticks / TimeSpan.TicksPerDay / 7);
		}

		static double Trophies(GSPlayerRecord p)
		{
			return Num(p.Profile, "trophies");
		}

		static Dictionary<string, object> Answer(Dictionary<string, object> scriptData)
		{
			return new Dictionary<string, object> { { "scriptData", scriptData ?? new Dictionary<string, object>() } };
		}

		static Dictionary<string, object> Error(string key, string value)
		{
			return new Dictionary<string, object> { { "error", new Dictionary<string, object> { { key, value } } } };
		}

		static string Str(Dictionary<string, object> data, string key)
		{
			object value;
			return data.TryGetValue(key, out value) && value != null ? Convert.ToString(value) : null;
		}

		static double Num(Dictionary<string, object> data, string key)
		{
			object value;
			double d;
			if (!data.TryGetValue(key, out value) || value == null)
			{
				return 0;
			}
			if (value is string)
			{
				return double.TryParse((string)value, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ? d : 0;
			}
			return Convert.ToDouble(value);
		}

		static object Copy(object value)
		{
			Dictionary<string, object> dict = value as Dictionary<string, object>;
			if (dict != null)
			{
				return dict.ToDictionary(pair => pair.Key, pair => Copy(pair.Value));
			}
			List<object> list = value as List<object>;
			return list != null ? list.Select(Copy).ToList() : value;
		}

		public static GSServerSeed LoadSeed()
		{
			foreach (string path in new[] { Path.Combine(AppContext.BaseDirectory, "GameSparks", "seed.json"), Path.Combine(AppContext.BaseDirectory, "seed.json") })
			{
				if (File.Exists(path))
				{
					return JsonSerializer.Deserialize<GSServerSeed>(File.ReadAllText(path), s_json);
				}
			}
			return new GSServerSeed();
		}

		static readonly JsonSerializerOptions s_json = new JsonSerializerOptions
		{
			IncludeFields = true,
			WriteIndented = true,
			PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
			Converters = { new PlainValueConverter() },
		};

		// Reads JSON values held as object into plain values, and writes them back.
		class PlainValueConverter : JsonConverter<object>
		{
			public override object Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				using (JsonDocument document = JsonDocument.ParseValue(ref reader))
				{
					return FromElement(document.RootElement);
				}
			}

			public override void Write(Utf8JsonWriter writer, object value, JsonSerializerOptions options)
			{
				JsonSerializer.Serialize(writer, value, value.GetType(), options);
			}

			static object FromElement(JsonElement element)
			{
				switch (element.ValueKind)
				{
				case JsonValueKind.Object:
					return element.EnumerateObject().ToDictionary(p => p.Name, p => FromElement(p.Value));
				case JsonValueKind.Array:
					return element.EnumerateArray().Select(FromElement).ToList();
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				}
				return null;
			}
		}
	}
}
