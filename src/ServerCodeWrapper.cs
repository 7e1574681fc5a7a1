/*
 * Wraps the GameSparks client in one persistent MonoBehaviour singleton, and every read of
 * Instance first runs a connectivity check that can show retry or connecting popups. Public
 * methods build GameSparks requests such as log events, logins, leaderboards and purchase
 * validation, and report results through Action callbacks; most callbacks are parked in one field
 * per request kind, called once and then cleared. Coroutines poll GS.Available, and often
 * GS.Authenticated, every 0.1 seconds before sending. Replies are cached here: account details and
 * their script data as a key-value store, the player's PvP profile, logs and inbox, and
 * OnlineFeatures values.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System;


public class ServerCodeWrapper : MonoBehaviour
{
	/// <summary>
	/// Entry count for the global, country and weekly leaderboard requests; with offset 0 each asks
	/// for the first 200 entries.
	/// </summary>
	public const int LEADERBOARD_ENTRY_COUNT = 200;

	/// <summary>
	/// Keeps one instance: the first to wake becomes m_instance and survives scene loads, and any
	/// later copy destroys its whole GameObject at once.
	/// </summary>
	void Awake()
	{
		if (m_instance == null)
		{
			m_instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			DestroyImmediate(this.gameObject);
		}
	}

	void Start () {
	}

	/// <summary>
	/// Seconds Init waits for GS.Available before reporting failure; with 0.1 second steps that is
	/// about 100 polls.
	/// </summary>
	const float m_timeOutTime = 10.0f;
	static ServerCodeWrapper m_instance = null;
	/// <summary>
	/// Pending callbacks, one per request kind. Each method stores its caller's callback here and
	/// the reply handler calls it once and then sets it to null, so a second call before the first
	/// reply replaces the stored callback and the first reply goes to the newer caller.
	/// </summary>
	Action<bool> m_initCallback;
	Action<bool> m_checkAuthCallback;
	Action<bool> m_authCallback;
	Action<string> m_regCallback;
	Action<bool> m_getUserCallback;
	Action<bool> m_getMyPvPProfile;
	Action<bool> m_findOpponent;
	Action<PvPProfile> m_loadProfileCallback;
	Action m_genericCallback;
	Action<PvPLeaderboard> m_gLeaderboardCallback;
	Action<PvPLeaderboard> m_lLeaderboardCallback;
	Action<Dictionary<string,long>> m_ranksCallback;
	Action<bool> m_IAPValidationCallback;
	Action<bool> m_loadActivityLog;

	/// <summary>
	/// Account details from the last successful GetUserUserDetails; UserId, MyPvPProfile and
	/// GetMyPvPProfile read them.
	/// </summary>
	AccountDetailsResponse m_accountDetail;
	/// <summary>
	/// Local copy of the account's script data, the key-value store behind HasKey, the Get, Set and
	/// Delete methods; it stays null until account details load, and until then reads give defaults
	/// and writes skip the cache.
	/// </summary>
	GSData m_scriptData;
	PvPPlayerProfile m_myPvPProfile;
	/// <summary>
	/// Opponent chosen by FindOpponent; CreatePvPFightLog reports the fight against it, and its
	/// reply handler clears it.
	/// </summary>
	PvPProfile m_opponenetProfile;
	/// <summary>
	/// Attack-log entry the current fight answers. FindOpponent clears it, so it has to be set
	/// after FindOpponent for CreatePvPFightLog to turn its Revenge flag off.
	/// </summary>
	PvPLogItem m_revengeItem;
	/// <summary>
	/// Logs and inbox start empty, so readers get empty objects rather than null before the server
	/// loads replace them.
	/// </summary>
	PvPLog m_attackLog = new PvPLog();
	PvPLog m_defenseLog = new PvPLog();
	InboxData m_inboxData = new InboxData();

	PvPProfile m_profile;
	void Update()
	{
	}

	/// <summary>
	/// Runs when the app resumes (pauseStatus false), checking the connection again after time in
	/// the background.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
		{
			CheckNetwork();
		}
	}

	/// <summary>
	/// Set while a check is showing a popup or waiting on InitializeServer, so repeated Instance
	/// reads do not stack popups; each path that ends the check clears it.
	/// </summary>
	bool m_isInServiceCheckOn = false;
	void CheckNetwork()
	{
		// Without the popup system nothing can be shown, so the check is skipped and the flag is
		// left as it is.
		if (!GenericPopup.IsAvailable)
		{
			return;
		}
		
		if (m_isInServiceCheckOn)
		{
			return;															
		}

		m_isInServiceCheckOn = true;
		
		// No device network: a retry popup whose button clears the flag, hides the popup and runs
		// the whole check again.
		if (!(Utility.NetworkAvailability))
		{
			GenericPopup.ShowPopup(MenuBaseScreen.GetTextByTextID("no_internet_found_text_heading"),MenuBaseScreen.GetTextByTextID("connect_to_internet_first_text"),string.Empty,MenuBaseScreen.GetTextByTextID("retry_button_text"),GenericPopup.PopupType.Retry,(string status2) => {
				m_isInServiceCheckOn = false;
				GenericPopup.HidePopup();
				CheckNetwork();
			},false);
		}
		else
		{
			// Network is up but the GameSparks connection is not: reconnect, show a connecting
			// popup and wait through InitializeServer, which replaces any m_initCallback another
			// caller left waiting.
			if(!IsServiceAvailable)
			{
				GS.Reconnect();
				GenericPopup.ShowPopup(string.Empty,MenuBaseScreen.GetTextByTextID("connecting_server"),string.Empty,string.Empty,GenericPopup.PopupType.Connecting,null,false);
				InitializeServer((result) => {
					if(!result)
					{
						// Init timed out; the retry button reconnects and runs the check again
						// without hiding this popup first.
						GenericPopup.ShowPopup(MenuBaseScreen.GetTextByTextID("no_internet_found_text_heading"),MenuBaseScreen.GetTextByTextID("connect_to_internet_first_text"),string.Empty,MenuBaseScreen.GetTextByTextID("retry_button_text"),GenericPopup.PopupType.Retry,(string status2) => {
							m_isInServiceCheckOn = false;
							GS.Reconnect();
							CheckNetwork();
						},false);
					}
					else
					{
						m_isInServiceCheckOn = false;
						GenericPopup.HidePopup();
					}
				});
			}
			else
			{
				// Network and service are both up, so the check ends without any popup.
				m_isInServiceCheckOn = false;
			}
		}
	}
	/// <summary>
	/// Reset on scene load so a check begun in the previous scene cannot block checks in the new
	/// one.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		m_isInServiceCheckOn = false;
	}
	/// <summary>
	/// Every read runs CheckNetwork before returning the singleton, so reaching any method through
	/// Instance can show network popups; the read throws NullReferenceException if no instance has
	/// woken yet.
	/// </summary>
	public static ServerCodeWrapper Instance
	{
		get
		{
			m_instance.CheckNetwork();
			return m_instance;
		}
	}

	public bool IsServiceAvailable
	{
		get
		{
			return GS.Available;
		}
	}

	/// <summary>
	/// Empty until account details have loaded.
	/// </summary>
	public string UserId
	{
		get
		{
			if(m_accountDetail != null)
			{
				return m_accountDetail.UserId;
			}
			
			return string.Empty;
		}
	}

	public AccountDetailsResponse AccountDetail
	{
		get
		{
			return m_accountDetail;
		}
	}

	/// <summary>
	/// Until the server profile arrives, lazily builds a placeholder profile with no data and the
	/// account's country; it stays null if account details have not loaded either.
	/// </summary>
	public PvPPlayerProfile MyPvPProfile
	{
		get
		{
			if(m_myPvPProfile == null && m_accountDetail != null)
			{
				m_myPvPProfile = new PvPPlayerProfile(null,m_accountDetail.Location.Country);
			}
			
			return m_myPvPProfile;
		}
	}

	public PvPProfile OpponentProfile
	{
		get
		{
			return m_opponenetProfile;
		}
		set
		{
			m_opponenetProfile = value;
		}
	}

	public PvPLogItem RevengeItem
	{
		get
		{
			return m_revengeItem;
		}
		set
		{
			m_revengeItem = value;
		}
	}

	public PvPLog AttackLog
	{
		get
		{
			return m_attackLog;
		}
	}

	public PvPLog DefenseLog
	{
		get
		{
			return m_defenseLog;
		}
	}

	public InboxData InboxData
	{
		get
		{
			return m_inboxData;
		}
	}

	string m_pushID;
	public string PushID
	{
		get
		{
			return m_pushID;
		}
		set
		{
			m_pushID = value;
		}
	}

	#region app state

	/// <summary>
	/// Starts Init, which reports true once GS.Available is set, or false after about ten seconds.
	/// </summary>
	public void InitializeServer(Action<bool> callback)
	{
		m_initCallback = callback;
		StartCoroutine(Init());
	}
	
	/// <summary>
	/// Reports the current GS.Authenticated state at once. On true the callback is cleared; on
	/// false it stays in m_checkAuthCallback, so a later device, Facebook, Game Center or Google
	/// Play login sends its result to the same caller.
	/// </summary>
	public void CheckAuthentication(Action<bool> callback)
	{
		m_checkAuthCallback = callback;
		
		if(GS.Authenticated)
		{
			m_checkAuthCallback(true);
			m_checkAuthCallback = null;
		}
		else
		{
			m_checkAuthCallback(false);
		}
	}

	#endregion
	#region authentication
	
	/// <summary>
	/// Has no callback of its own; the result goes to the callback left by a CheckAuthentication
	/// call that returned false.
	/// </summary>
	public void DeviceAuthentication(string displayName)
	{
		StartCoroutine(DeviceAuth(displayName));
	}
	
	/// <summary>
	/// The three social-login methods share m_authCallback, so only the caller of the most recent
	/// one hears back.
	/// </summary>
	public void AuthenticationWithFacebook(string token,Action<bool> callback)
	{
		m_authCallback = callback;
		StartCoroutine(FBAuth(token));
	}
	
	public void AuthenticationWithGameCenter(Dictionary<string,string> dictionary,Action<bool> callback)
	{
		m_authCallback = callback;
		StartCoroutine(GCAuth(dictionary));
	}
	
	public void AuthenticateWithGPGS(string token,Action<bool> callback)
	{
		m_authCallback = callback;
		StartCoroutine(GPGSAuth(token));
	}

	/// <summary>
	/// If registration fails, it falls back to logging in with the same credentials; the callback
	/// gets the user ID, or an empty string when both fail.
	/// </summary>
	public void UserRegistration(string userName,string password,string displayName,Action<string> callback)
	{
		m_regCallback = callback;
		StartCoroutine(UserReg(userName,password,displayName));
	}
	
	/// <summary>
	/// Shares m_regCallback with UserRegistration and gets the user ID, or an empty string on
	/// failure.
	/// </summary>
	public void UserAuth(string userName,string password,Action<string> callback)
	{
		m_regCallback = callback;
		StartCoroutine(UserAuth(userName,password));
	}
	#endregion
	#region push and IAP
	/// <summary>
	/// Does nothing until PushID is set; the request is durable and its result is only logged.
	/// </summary>
	public void PushRegistration()
	{
		if(!string.IsNullOrEmpty(m_pushID))
		{
			new PushRegistrationRequest().SetPushId(m_pushID).SetDurable(true).Send((response) => {
				if (response.HasErrors)
				{
					Debug.Log("PushRegistrationRequest failed");
				}
				else 
				{
					Debug.Log("PushRegistrationRequest success");
				}
			});
		}
	}
	
	/// <summary>
	/// Both validation methods share m_IAPValidationCallback, which gets true when the server
	/// accepts the purchase and false on any error.
	/// </summary>
	public void GooglePlayIAPValidation(string json,string signature,Action<bool> callback)
	{
		m_IAPValidationCallback = callback;
		StartCoroutine(GPIAPValidation(json,signature));
	}
	
	public void IOSIAPValidation(string receipt,Action<bool> callback)
	{
		m_IAPValidationCallback = callback;
		StartCoroutine(IOSIAPValidation(receipt));
	}
	#endregion

	#region API Calls
	
	/// <summary>
	/// Loads account details and reports success; it reports false without sending anything when
	/// the service is unavailable or the player is not logged in.
	/// </summary>
	public void GetUserUserDetails(Action<bool> callback)
	{
		m_getUserCallback = callback;
		if(GS.Available)
		{
			if(GS.Authenticated)
			{
				new AccountDetailsRequest().Send((response) => {
					if (!response.HasErrors)
					{
						// Caches the response and its script data; missing script data becomes an
						// empty store so the key-value methods keep working.
						m_accountDetail = response;
						m_scriptData = m_accountDetail.ScriptData;
						if(m_scriptData == null)
						{
							m_scriptData = new GSData();
						}

						// If the server reports a zero balance for the first currency, a positive
						// gem balance saved locally is pushed back through UserData: a server 0
						// with 50 saved locally sets 50 gems, while 0 saved locally changes
						// nothing.
						if(m_accountDetail.Currency1 == 0)
						{
							int gems = CustomPlayerPref.GetInt("BalanceGems",0);
							if(gems > 0)
							{
								UserData.Instance.BalanceCurrency.SetGems(gems);
								Debug.Log("BalanceGems Set");
							}
						}
						
						// Same restore for the second currency from the locally saved gold
						// balance.
						if(m_accountDetail.Currency2 == 0)
						{
							int gold = CustomPlayerPref.GetInt("BalanceGold",0);
							if(gold > 0)
							{
								UserData.Instance.BalanceCurrency.SetGold(gold);
								Debug.Log("BalanceGold Set");
							}
						}
						m_getUserCallback(true);
					}
					else
					{
						m_getUserCallback(false);
					}
				});
			}
			else
			{
				m_getUserCallback(false);
			}
		}
		else
		{
			m_getUserCallback(false);
		}
	}
	
	/// <summary>
	/// Must run after GetUserUserDetails has succeeded, because the success handler reads
	/// m_accountDetail.Location.Country.
	/// </summary>
	public void GetMyPvPProfile(Action<bool> callback)
	{
		m_getMyPvPProfile = callback;
		if(GS.Available)
		{
			if(GS.Authenticated)
			{
				// Same event that LoadPvPProfile sends, here with an empty player ID; the reply is
				// wrapped as this player's own profile.
				new LogEventRequest().SetEventKey("GetPvPProfile").SetEventAttribute("playerID",string.Empty).Send((response) => {
					if(!response.HasErrors)
					{
						m_myPvPProfile = new PvPPlayerProfile(response.ScriptData,m_accountDetail.Location.Country);

						if(m_getMyPvPProfile != null)
						{
							m_getMyPvPProfile(true);
							m_getMyPvPProfile = null;
						}
						
						// After the caller is told, the reply fans out into follow-up loads:
						// pending purchases, online feature flags and robot pricing, both logs and
						// the inbox, each replacing its cached value when its own reply arrives.
						UserData.Instance.BalanceCurrency.UpdatePendingIAP();
						LoadOnlineFeaturesData();
						LoadPvPAttackLog();
						LoadPvPDefenseLog();
						LoadInboxData();
					}
					else
					{
						if(m_getMyPvPProfile != null)
						{
							m_getMyPvPProfile(false);
							m_getMyPvPProfile = null;
						}
					}
				});
			}
			else
			{
				if(m_getMyPvPProfile != null)
				{
					m_getMyPvPProfile(false);
					m_getMyPvPProfile = null;
				}
			}
		}
		else
		{
			if(m_getMyPvPProfile != null)
			{
				m_getMyPvPProfile(false);
				m_getMyPvPProfile = null;
			}
		}
	}
	
	/// <summary>
	/// Fetches another player's profile; the callback gets null on any failure, including no
	/// service or no login.
	/// </summary>
	public void LoadPvPProfile(string playerId,Action<PvPProfile> callabak)
	{
		m_loadProfileCallback = callabak;
		if(GS.Available)
		{
			if(GS.Authenticated)
			{
				
				new LogEventRequest().SetEventKey("GetPvPProfile").SetEventAttribute("playerID",playerId).Send((response) => {
					if(!response.HasErrors)
					{
						PvPProfile profile = new PvPProfile(response.ScriptData);
						if(m_loadProfileCallback != null)
						{
							m_loadProfileCallback(profile);
							m_loadProfileCallback = null;
						}
					}
					else
					{
						if(m_loadProfileCallback != null)
						{
							m_loadProfileCallback(null);
							m_loadProfileCallback = null;
						}
					}
				});
			}
			else
			{
				if(m_loadProfileCallback != null)
				{
					m_loadProfileCallback(null);
					m_loadProfileCallback = null;
				}
			}
		}
		else
		{
			if(m_loadProfileCallback != null)
			{
				m_loadProfileCallback(null);
				m_loadProfileCallback = null;
			}
		}
	}
	
	public void UpdateDisplayName(string dname)
	{
		new GameSparks.Api.Requests.ChangeUserDetailsRequest().SetDisplayName(dname).SetDurable(true).Send((response) => {
			if (response.HasErrors)
			{
				Debug.Log("Change Display Name (string) failed");
			}
		});
	}
	
	/// <summary>
	/// These overloads send durable events whose failures are only logged; only the overload with a
	/// callback returns a value.
	/// </summary>
	public void UpdateRequest(string eventName)
	{
		new LogEventRequest().SetEventKey(eventName).SetDurable(true).Send((response) => {
			if(response.HasErrors)
			{
				Debug.Log("UpdateRequest failed");
			}
		});
	}
	
	/// <summary>
	/// The list is wrapped in a GSData under the key ownRobots and sent as the event attribute
	/// robotList.
	/// </summary>
	public void UpdateRequest(string eventName,string attributeName,List<string> attributeVal)
	{
		GSData attr = new GSData();
		attr.BaseData["ownRobots"] = attributeVal;
		GSRequestData requestAttribute = new GSRequestData(attr);

		new LogEventRequest().SetEventKey(eventName).SetEventAttribute("robotList",requestAttribute).SetDurable(true).Send((response) => {
			if(response.HasErrors)
			{
				Debug.Log("UpdateRequest GSData failed");
			}
		});
	}
	
	public void UpdateRequest(string eventName,string attributeName,string attributeVal)
	{
		new LogEventRequest().SetEventKey(eventName).SetEventAttribute(attributeName,attributeVal).SetDurable(true).Send((response) => {
			if(response.HasErrors)
			{
				Debug.Log("UpdateRequest (string) failed");
			}
		});
	}
	
	public void UpdateRequest(string eventName,string attributeName,int attributeVal)
	{
		new LogEventRequest().SetEventKey(eventName).SetEventAttribute(attributeName,attributeVal).SetDurable(true).Send((response) => {
			if(response.HasErrors)
			{
				Debug.Log("UpdateRequest (int) failed");
			}
		});
	}
	
	/// <summary>
	/// UpdateReg waits for the service and a login with no timeout, then sends without SetDurable;
	/// the callback gets the bal value from the reply and is never called on error.
	/// </summary>
	public void UpdateRequest(string eventName,string attributeName,int attributeVal,Action<int> callback)
	{
		StartCoroutine(UpdateReg(eventName,attributeName,attributeVal,callback));
	}
	
	/// <summary>
	/// An empty or null country skips the call. On success the server's myTrophies total overwrites
	/// the local trophy count, which needs m_myPvPProfile to be loaded.
	/// </summary>
	public void UpdateTrophies(int trophies,string country)
	{
		if(string.IsNullOrEmpty(country))
		{
			Debug.Log("UpdateTrophies with wrong data");
			return;
		}
		new LogEventRequest().SetEventKey("AddTrophies").SetEventAttribute("rewardTrophies",trophies).SetEventAttribute("country",country).SetDurable(true).Send((response) => {
			if(response.HasErrors)
			{
				Debug.Log("UpdateTrophies failed");
			}
			else
			{
				GSData data = (GSData)response.ScriptData.BaseData["data"];
				m_myPvPProfile.UpdateTrophiesFromServer(Convert.ToInt32(data.GetDouble("myTrophies")));
			}
		});
	}

	/// <summary>
	/// Upgrade stages go as numbers and card bonuses as strings from float.ToString, which follows
	/// the current culture.
	/// </summary>
	public void UpdateRobot(string name, int healthUpgradeStage, int lightDamageUpgradeStage, int heavyDamageUpgradeStage, int criticalHitUpgradeStage, int revengeDamageUpgradeStage, int speedUpgradeStage,float healthCardBonus,float lightDamageCardBonus,float heavyDamageCardBonus,float criticalHitCardBonus,float revengeDamageCardBonus,float speedCardBonus)
	{
		new LogEventRequest().SetEventKey("UpdateRobot").SetEventAttribute("robotName",name).SetEventAttribute("healthUpgradeStage",healthUpgradeStage).SetEventAttribute("lightDamageUpgradeStage",lightDamageUpgradeStage).SetEventAttribute("heavyDamageUpgradeStage",heavyDamageUpgradeStage).SetEventAttribute("criticalHitUpgradeStage",criticalHitUpgradeStage).SetEventAttribute("revengeDamageUpgradeStage",revengeDamageUpgradeStage).SetEventAttribute("speedUpgradeStage",speedUpgradeStage).SetEventAttribute("healthCardBonus",healthCardBonus.ToString()).SetEventAttribute("lightDamageCardBonus",lightDamageCardBonus.ToString()).SetEventAttribute("heavyDamageCardBonus",heavyDamageCardBonus.ToString()).SetEventAttribute("criticalHitCardBonus",criticalHitCardBonus.ToString()).SetEventAttribute("revengeDamageCardBonus",revengeDamageCardBonus.ToString()).SetEventAttribute("speedCardBonus",speedCardBonus.ToString()).SetDurable(true).Send((response) => {
			if(response.HasErrors)
			{
				Debug.Log("UpdateRobot failed");
			}
		});
	}
	
	/// <summary>
	/// Clears any revenge item, then sends the player's trophy count and oppPlayerId. Success needs
	/// script data with a non-null player_Data entry; that reply becomes OpponentProfile and the
	/// callback gets true, and every other outcome gives false.
	/// </summary>
	public void FindOpponent(string oppPlayerId,Action<bool> callback)
	{
		m_revengeItem = null;
		m_findOpponent = callback;
		if(GS.Authenticated)
		{
			new LogEventRequest().SetEventKey("FindPvPOppnent").SetEventAttribute("myTrophies",MyPvPProfile.PvPTrophies).SetEventAttribute("oppPlayerId",oppPlayerId).Send((response) => {
				if(!response.HasErrors)
				{
					if(response.ScriptData != null && response.ScriptData.BaseData != null)
					{
						if(response.ScriptData.BaseData.ContainsKey("player_Data") && response.ScriptData.BaseData["player_Data"] != null)
						{
							m_opponenetProfile = new PvPProfile(response.ScriptData);
							
							if(m_findOpponent != null)
							{
								m_findOpponent(true);
								m_findOpponent = null;
							}
						}
						else
						{
							if(m_findOpponent != null)
							{
								m_findOpponent(false);
								m_findOpponent = null;
							}
						}
					}
					else
					{
						if(m_findOpponent != null)
						{
							m_findOpponent(false);
							m_findOpponent = null;
						}
					}
				}
				else
				{
					if(m_findOpponent != null)
					{
						m_findOpponent(false);
						m_findOpponent = null;
					}
				}
			});
		}
		else
		{
			if(m_findOpponent != null)
			{
				m_findOpponent(false);
				m_findOpponent = null;
			}
		}
	}
	
	/// <summary>
	/// Does nothing without an opponent.
	/// </summary>
	public void CreatePvPFightLog(string fightResult,int rewardTrophies)
	{
		if(m_opponenetProfile != null)
		{
			new LogEventRequest().SetEventKey("CreatePvPFightLog").SetEventAttribute("opponentPlayerID",m_opponenetProfile.PlayerId)
				.SetEventAttribute("fightResult",fightResult)
				.SetEventAttribute("rewardTrophies",rewardTrophies).SetDurable(true).Send((response) => {
					// Runs when the reply arrives: on success it syncs trophies from the server's
					// myTrophies, and in every case it clears the opponent and revenge item.
					if(response.HasErrors)
					{
						Debug.Log("CreatePvPFightLog failed");
					}
					else
					{
						GSData scriptData= (GSData)response.ScriptData.BaseData["data"];
						m_myPvPProfile.UpdateTrophiesFromServer(Convert.ToInt32(scriptData.GetDouble("myTrophies")));
					}
					m_opponenetProfile = null;
					m_revengeItem = null;
				});
			// These lines run before the reply and still see the opponent and revenge item. The
			// new entry goes to the front of the local attack log, trimmed to 10: with 10 entries,
			// inserting makes 11 and the oldest, now at index 10, is removed.
			PvPLogItem pvpLog = new PvPLogItem(m_opponenetProfile,fightResult,rewardTrophies);
			m_attackLog.ItemList.Insert(0,pvpLog);
			if(m_attackLog.ItemList.Count > 10)
			{
				m_attackLog.ItemList.RemoveAt(10);
			}

			// The entry this fight answered has its revenge flag turned off.
			if(m_revengeItem != null)
			{
				m_revengeItem.Revenge = false;
			}

			// Weekly trophies go as a separate durable event carrying the same reward and the
			// opponent's ID.
			UpdateWeeklyTrophies(rewardTrophies,m_opponenetProfile.PlayerId);
		}
	}
	
	/// <summary>
	/// Fetches the top LEADERBOARD_ENTRY_COUNT entries of the global trophy board; the callback
	/// gets null on any failure.
	/// </summary>
	public void LoadPvPGlobalLeaderboard(Action<PvPLeaderboard> callback)
	{
		m_gLeaderboardCallback = callback;
		if(GS.Authenticated)
		{
			new LeaderboardDataRequest().SetLeaderboardShortCode("TrophiesLeaderboardGlobal").SetOffset(0).SetEntryCount(LEADERBOARD_ENTRY_COUNT).Send((response) => {
				if(!response.HasErrors)
				{
					PvPLeaderboard pvpLdrbrd = new PvPLeaderboard(response.Data);
					if(m_gLeaderboardCallback != null)
					{
						m_gLeaderboardCallback(pvpLdrbrd);
						m_gLeaderboardCallback = null;
					}
				}
				else
				{
					Debug.Log("Error in getting PvP Global Leaderboard");
					if(m_gLeaderboardCallback != null)
					{
						m_gLeaderboardCallback(null);
						m_gLeaderboardCallback = null;
					}
				}
			});
		}
		else
		{
			if(m_gLeaderboardCallback != null)
			{
				m_gLeaderboardCallback(null);
				m_gLeaderboardCallback = null;
			}
		}
	}
	
	public void LoadPvPLocalLeaderboard(Action<PvPLeaderboard> callback)
	{
		m_lLeaderboardCallback = callback;
		if(GS.Authenticated)
		{
			// The country board's short code is built from the profile's country: country FR gives
			// TrophiesLeaderboard.country.FR.
			new LeaderboardDataRequest().SetLeaderboardShortCode("TrophiesLeaderboard.country."+ MyPvPProfile.Country).SetOffset(0).SetEntryCount(LEADERBOARD_ENTRY_COUNT).Send((response) => {
				if(!response.HasErrors)
				{
					PvPLeaderboard pvpLdrbrd = new PvPLeaderboard(response.Data);
					if(m_lLeaderboardCallback != null)
					{
						m_lLeaderboardCallback(pvpLdrbrd);
						m_lLeaderboardCallback = null;
					}
				}
				else
				{
					Debug.Log("Error in getting PvP Local Leaderboard");
					if(m_lLeaderboardCallback != null)
					{
						m_lLeaderboardCallback(null);
						m_lLeaderboardCallback = null;
					}
				}
			});
		}
		else
		{
			if(m_lLeaderboardCallback != null)
			{
				m_lLeaderboardCallback(null);
				m_lLeaderboardCallback = null;
			}
		}
	}
	
	/// <summary>
	/// Looks up the player's rank on the global board and on the board of the given country in one
	/// request.
	/// </summary>
	public void LoadPlayerRanks(string playerID,string country,Action<Dictionary<string,long>> callback)
	{
		m_ranksCallback = callback;
		if(GS.Available)
		{
			if(GS.Authenticated)
			{
				List<string> leaderboards = new List<string>();
				leaderboards.Add("TrophiesLeaderboardGlobal");
				leaderboards.Add("TrophiesLeaderboard.country."+country);
				new GetLeaderboardEntriesRequest().SetLeaderboards(leaderboards).SetPlayer(playerID).Send((response) => {
					if(!response.HasErrors)
					{
						if(response.BaseData != null)
						{
							// Only ranks above zero are added, keyed by board short code, so the
							// dictionary holds zero, one or two entries; a global rank of 12 with
							// no country rank gives one entry for TrophiesLeaderboardGlobal. Null
							// means the request failed.
							Dictionary<string,long> ranks = new Dictionary<string, long>();
							
							long rank = 0;
							GSData playerData = response.BaseData.GetGSData(leaderboards[0]);
							if(playerData != null)
							{
								rank = Convert.ToInt64(playerData.GetNumber("rank"));
								if(rank > 0)
								{
									ranks.Add(leaderboards[0],rank);
								}
							}
							
							rank = 0;
							playerData = response.BaseData.GetGSData(leaderboards[1]);
							if(playerData != null)
							{
								rank = Convert.ToInt64(playerData.GetNumber("rank"));
								if(rank > 0)
								{
									ranks.Add(leaderboards[1],rank);
								}
							}
							
							if(m_ranksCallback != null)
							{
								m_ranksCallback(ranks);
								m_ranksCallback = null;
							}
						}
						else
						{
							if(m_ranksCallback != null)
							{
								m_ranksCallback(null);
								m_ranksCallback = null;
							}
						}
					}
					else
					{
						if(m_ranksCallback != null)
						{
							m_ranksCallback(null);
							m_ranksCallback = null;
						}
						Debug.Log("Error in Player Rank");
					}
				});
			}
			else
			{
				if(m_ranksCallback != null)
				{
					m_ranksCallback(null);
					m_ranksCallback = null;
				}
			}
		}
		else
		{
			if(m_ranksCallback != null)
			{
				m_ranksCallback(null);
				m_ranksCallback = null;
			}
		}
	}

	/// <summary>
	/// The callback is captured by the lambda rather than stored in a field, so overlapping calls
	/// each get their own reply.
	/// </summary>
	public void LoadWeeklyLeaderboard(Action<PvPWeeklyLeaderboard> callback)
	{
		if(GS.Authenticated)
		{
			new LogEventRequest().SetEventKey("LoadWeeklyLeaderboard").SetEventAttribute("entryCount",LEADERBOARD_ENTRY_COUNT).Send((response) => {
				if(!response.HasErrors)
				{
					PvPWeeklyLeaderboard pvpLdrbrd = new PvPWeeklyLeaderboard(response.ScriptData);
					if(callback != null)
					{
						callback(pvpLdrbrd);
					}
				}
				else
				{
					Debug.Log("Error in getting Weekly Leaderboard");
					if(callback != null)
					{
						callback(null);
					}
				}
			});
		}
		else
		{
			if(callback != null)
			{
				callback(null);
			}
		}
	}
	
	/// <summary>
	/// The result comes through m_loadActivityLog once the coroutine overload has waited for the
	/// service and a login.
	/// </summary>
	public void LoadActivityLog(Action<bool> m_callback)
	{
		m_loadActivityLog = m_callback;
		StartCoroutine(LoadActivityLog());
	}
	
	public void CreateBot(string playerID,string displayName,int playerLevel,string url,string tag,
	                      string robotName, int healthUpgradeStage, int lightDamageUpgradeStage, int heavyDamageUpgradeStage, int revengeDamageUpgradeStage, int criticalHitUpgradeStage, int speedUpgradeStage,
	                      float healthCardBonus,float lightDamageCardBonus,float heavyDamageCardBonus,float revengeDamageCardBonus,float criticalHitCardBonus,float speedCardBonus,
	                      int achievementsCount,int fightCount,int gemsCount,int goldCount,int trophies,string country)
	{
		new LogEventRequest().SetEventKey("CreateBot").SetEventAttribute("playerID",playerID).SetEventAttribute("displayName",displayName).SetEventAttribute("playerLevel",playerLevel).SetEventAttribute("url",url).SetEventAttribute("tag",tag).SetEventAttribute("robotName",robotName).SetEventAttribute("healthUpgradeStage",healthUpgradeStage).SetEventAttribute("lightDamageUpgradeStage",lightDamageUpgradeStage).SetEventAttribute("heavyDamageUpgradeStage",heavyDamageUpgradeStage).SetEventAttribute("revengeDamageUpgradeStage",revengeDamageUpgradeStage).SetEventAttribute("criticalHitUpgradeStage",criticalHitUpgradeStage).SetEventAttribute("speedUpgradeStage",speedUpgradeStage).SetEventAttribute("healthCardBonus",healthCardBonus.ToString()).SetEventAttribute("lightDamageCardBonus",lightDamageCardBonus.ToString()).SetEventAttribute("heavyDamageCardBonus",heavyDamageCardBonus.ToString()).SetEventAttribute("revengeDamageCardBonus",revengeDamageCardBonus.ToString()).SetEventAttribute("criticalHitCardBonus",criticalHitCardBonus.ToString()).SetEventAttribute("speedCardBonus",speedCardBonus.ToString()).SetEventAttribute("achievementsCount",achievementsCount).SetEventAttribute("fightCount",fightCount).SetEventAttribute("gemsCount",gemsCount).SetEventAttribute("goldCount",goldCount).SetEventAttribute("trophies",trophies).SetEventAttribute("country",country).SetDurable(true).Send((response) => {
			if(response.HasErrors)
			{
				Debug.Log("CreateBot failed");
			}
		});
	}

	/// <summary>
	/// Skips the request when the cached value already matches; otherwise it sends a durable update
	/// and writes the cache at once, so reads see the new value before the server confirms.
	/// </summary>
	public void SetString(string dataKey,string dataValue)
	{
		if(GetString(dataKey) == dataValue)
		{
			return;
		}
		new LogEventRequest().SetEventKey("UpdatePlayerStringData").SetEventAttribute("dataKey",dataKey).SetEventAttribute("dataVal",dataValue).SetDurable(true).Send((response) => {
			if(response.HasErrors)
			{
				Debug.Log("UpdatePlayerStringData failed");
			}
		});
		
		if(m_scriptData != null)
		{
			m_scriptData.BaseData[dataKey] = dataValue;
		}
	}
	
	/// <summary>
	/// Cached as a double because GetInt reads through GetDouble: 7 is cached as 7.0 and read back
	/// as 7.
	/// </summary>
	public void SetInt(string dataKey,int dataValue)
	{
		if(GetInt(dataKey) == dataValue)
		{
			return;
		}
		new LogEventRequest().SetEventKey("UpdatePlayerNumberData").SetEventAttribute("dataKey",dataKey).SetEventAttribute("dataVal",dataValue).SetDurable(true).Send((response) => {
			if(response.HasErrors)
			{
				Debug.Log("UpdatePlayerStringData failed");
			}
		});
		
		if(m_scriptData != null)
		{
			m_scriptData.BaseData[dataKey] = Convert.ToDouble(dataValue);
		}
	}
	
	/// <summary>
	/// Floats are sent and cached as strings through the same event SetString uses, and GetFloat
	/// parses them back: 1.5f is stored as "1.5".
	/// </summary>
	public void SetFloat(string dataKey,float dataValue)
	{
		if(GetFloat(dataKey) == dataValue)
		{
			return;
		}
		new LogEventRequest().SetEventKey("UpdatePlayerStringData").SetEventAttribute("dataKey",dataKey).SetEventAttribute("dataVal",dataValue.ToString()).SetDurable(true).Send((response) => {
			if(response.HasErrors)
			{
				Debug.Log("UpdatePlayerStringData failed");
			}
		});
		
		if(m_scriptData != null)
		{
			m_scriptData.BaseData[dataKey] = dataValue.ToString();
		}
	}
	
	/// <summary>
	/// False whenever no account data has loaded.
	/// </summary>
	public bool HasKey(string dataKey)
	{
		if(m_scriptData != null)
		{
			return m_scriptData.ContainsKey(dataKey);
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns an empty string when no account data has loaded.
	/// </summary>
	public string GetString(string dataKey)
	{
		string returnValue = string.Empty;
		if(m_scriptData != null)
		{
			returnValue = m_scriptData.GetString(dataKey);
		}
		
		return returnValue;
	}
	/// <summary>
	/// Returns 0 when no account data has loaded; a stored double goes through Convert.ToInt32,
	/// which rounds, so 2.6 reads as 3.
	/// </summary>
	public int GetInt(string dataKey)
	{
		int returnValue = 0;
		if(m_scriptData != null)
		{
			returnValue = Convert.ToInt32(m_scriptData.GetDouble(dataKey));
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Reads the value as a string and parses it with Convert.ToSingle; a missing or empty value
	/// gives 0.
	/// </summary>
	public float GetFloat(string dataKey)
	{
		float returnValue = 0.0f;
		string s = string.Empty;
		if(m_scriptData != null)
		{
			s = m_scriptData.GetString(dataKey);
		}
		
		if(!string.IsNullOrEmpty(s))
		{
			returnValue = Convert.ToSingle(s);
		}
		
		return returnValue;
		
	}
	
	/// <summary>
	/// Removes the key on the server with a durable event and from the local cache at once.
	/// </summary>
	public void DeleteKey(string dataKey)
	{
		new LogEventRequest().SetEventKey("RemovePlayerData").SetEventAttribute("dataKey",dataKey).SetDurable(true).Send((response) => {
			if(response.HasErrors)
			{
				Debug.Log("RemovePlayerData failed");
			}
		});
		
		if(m_scriptData != null)
		{
			m_scriptData.BaseData.Remove(dataKey);
		}
	}
	
	/// <summary>
	/// Sends one RemovePlayerData event per cached key, then replaces the cache with an empty store
	/// and asks the server to delete the profile; with no cached data nothing is sent.
	/// </summary>
	public void DeleteAllKeys()
	{
		if(m_scriptData == null)
		{
			return;
		}		                               
		foreach (var k in m_scriptData.BaseData.Keys)
		{
			new LogEventRequest().SetEventKey("RemovePlayerData").SetEventAttribute("dataKey",k).SetDurable(true).Send((response) => {
				if(response.HasErrors)
				{
					Debug.Log("RemovePlayerData failed");
				}
			});
		}
		
		m_scriptData = new GSData();
		
		new LogEventRequest().SetEventKey("DeleteProfile").SetDurable(true).Send((response) => {
			if(response.HasErrors)
			{
				Debug.Log("DeleteProfile failed");
			}
		});
	}

	#endregion
	#region Coroutines
	
	/// <summary>
	/// Polls GS.Available every 0.1 seconds, adding 0.1 to t on each pass, so the timeout is
	/// reached after about 100 waits, roughly ten seconds.
	/// </summary>
	IEnumerator Init()
	{
		float t = 0.0f;
		while(!GS.Available)
		{
			t += 0.1f;
			if(t < m_timeOutTime)
			{
				yield return new WaitForSeconds(0.1f);
			}
			else
			{
				// Failure is reported once and the callback is cleared; yield return false only
				// waits a frame, so the loop keeps polling and a later connection finds no
				// callback to notify.
				if(m_initCallback != null)
				{
					m_initCallback(false);
					m_initCallback = null;
				}
				yield return false;
			}
		}
		
		if(m_initCallback != null)
		{
			m_initCallback(true);
			m_initCallback = null;
		}
		
		// After success the coroutine stays alive until the SDK's durable request queue is empty.
		while(GS.DurableQueueCount > 0)
		{
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	/// <summary>
	/// Waits with no timeout for the service, then logs in by device with the given display name;
	/// on failure the stored check callback gets false but is kept.
	/// </summary>
	IEnumerator DeviceAuth(string displayName)
	{
		while(!GS.Available)
		{
			yield return new WaitForSeconds(0.1f);
		}
		DeviceAuthenticationRequest dar = new DeviceAuthenticationRequest();
		dar.SetDisplayName(displayName);
		dar.Send((response) => {
			if (!response.HasErrors)
			{
				if(m_checkAuthCallback != null)
				{
					m_checkAuthCallback(true);
					m_checkAuthCallback = null;
				}
			}
			else
			{
				Debug.Log("Device Authentication failed");
				if(m_checkAuthCallback != null)
				{
					m_checkAuthCallback(false);
				}
			}
		});
	}
	
	/// <summary>
	/// Links a Facebook access token, syncing the display name and allowing a switch to an existing
	/// player; both the login caller and any pending CheckAuthentication caller get the result.
	/// </summary>
	IEnumerator FBAuth(string token)
	{
		while(!GS.Available)
		{
			yield return new WaitForSeconds(0.1f);
		}
		FacebookConnectRequest fbcr = new FacebookConnectRequest();
		
		
		
		fbcr.SetSyncDisplayName(true);
		fbcr.SetSwitchIfPossible(true);
		fbcr.SetAccessToken(token);
		fbcr.Send((response) => {
			if (!response.HasErrors)
			{
				Debug.Log("AuthenticationWithFacebook Success");
				if(m_authCallback != null)
				{
					m_authCallback(true);
					m_authCallback = null;
				}
				if(m_checkAuthCallback != null)
				{
					m_checkAuthCallback(true);
					m_checkAuthCallback = null;
				}
			}
			else
			{
				Debug.Log("AuthenticationWithFacebook failed "+response.Errors.ToString());
				if(m_authCallback != null)
				{
					m_authCallback(false);
					m_authCallback = null;
				}
				if(m_checkAuthCallback != null)
				{
					m_checkAuthCallback(false);
					m_checkAuthCallback = null;
				}
			}
		});
	}
	
	/// <summary>
	/// Needs the keys playerId, displayName, publicKeyUrl, salt, signature and timestamp, the last
	/// as an integer string; a missing key throws KeyNotFoundException inside the coroutine. Unlike
	/// the Facebook path it does not switch players and asks for an error instead.
	/// </summary>
	IEnumerator GCAuth(Dictionary<string,string> dictionary)
	{
		while(!GS.Available)
		{
			yield return new WaitForSeconds(0.1f);
		}
		GameCenterConnectRequest gcr = new GameCenterConnectRequest();
		gcr.SetExternalPlayerId(dictionary["playerId"]);
		gcr.SetDisplayName(dictionary["displayName"]);			
		gcr.SetPublicKeyUrl(dictionary["publicKeyUrl"]);			
		gcr.SetSalt(dictionary["salt"]);			
		gcr.SetSignature(dictionary["signature"]);			
		gcr.SetTimestamp(Convert.ToInt64(dictionary["timestamp"]));
		gcr.SetSwitchIfPossible(false);
		gcr.SetErrorOnSwitch(true);
		gcr.Send((response) => {
			if (!response.HasErrors) 
			{
				if(m_authCallback != null)
				{
					m_authCallback(true);
					m_authCallback = null;
				}
				if(m_checkAuthCallback != null)
				{
					m_checkAuthCallback(true);
					m_checkAuthCallback = null;
				}
			}
			else
			{
				Debug.Log("GameCenter Authentication failed");
				if(m_authCallback != null)
				{
					m_authCallback(false);
					m_authCallback = null;
				}
				if(m_checkAuthCallback != null)
				{
					m_checkAuthCallback(false);
					m_checkAuthCallback = null;
				}
			}
		});
	}
	
	/// <summary>
	/// Same flow for a Google Play token, also refusing to switch players.
	/// </summary>
	IEnumerator GPGSAuth(string token)
	{
		while(!GS.Available)
		{
			yield return new WaitForSeconds(0.1f);
		}
		GooglePlusConnectRequest gpcr = new GooglePlusConnectRequest();
		gpcr.SetSyncDisplayName(true);
		gpcr.SetAccessToken(token);
		gpcr.SetSwitchIfPossible(false);
		gpcr.SetErrorOnSwitch(true);
		
		gpcr.Send((response) => {
			if (!response.HasErrors)
			{
				if(m_authCallback != null)
				{
					m_authCallback(true);
					m_authCallback = null;
				}
				if(m_checkAuthCallback != null)
				{
					m_checkAuthCallback(true);
					m_checkAuthCallback = null;
				}
			}
			else
			{
				Debug.Log("AuthenticationWithGPGS failed "+response.Errors.ToString());
				if(m_authCallback != null)
				{
					m_authCallback(false);
					m_authCallback = null;
				}
				if(m_checkAuthCallback != null)
				{
					m_checkAuthCallback(false);
					m_checkAuthCallback = null;
				}
			}
		});
	}
	
	/// <summary>
	/// Replaces the whole attack log with the log_Data list from the reply; nothing is sent without
	/// a login.
	/// </summary>
	void LoadPvPAttackLog()
	{
		if(GS.Authenticated)
		{
			new LogEventRequest().SetEventKey("GetPvPAttackLog").Send((response) => {
				if(!response.HasErrors)
				{
					m_attackLog = new PvPLog(response.ScriptData.BaseData["log_Data"] as List<object>);
				}
				else
				{
					Debug.Log("Error in getting attack log");
				}
			});
		}
	}
	
	/// <summary>
	/// Replaces the whole defense log with the log_Data list from the reply.
	/// </summary>
	void LoadPvPDefenseLog()
	{
		if(GS.Authenticated)
		{
			new LogEventRequest().SetEventKey("GetPvPDefenseLog").Send((response) => {
				if(!response.HasErrors)
				{
					m_defenseLog = new PvPLog(response.ScriptData.BaseData["log_Data"] as List<object>);
				}
				else
				{
					Debug.Log("Error in getting attack log");
				}
			});
		}
	}
	
	/// <summary>
	/// Replaces the whole inbox with the log_Data list from the reply.
	/// </summary>
	void LoadInboxData()
	{
		if(GS.Authenticated)
		{
			new LogEventRequest().SetEventKey("GetInboxItems").Send((response) => {
				if(!response.HasErrors)
				{
					m_inboxData = new InboxData(response.ScriptData.BaseData["log_Data"] as List<object>);
				}
				else
				{
					Debug.Log("Error in getting attack log");
				}
			});
		}
	}
	
	/// <summary>
	/// Waits for the service and then a login, with no timeout. The log_Data object carries
	/// defenseLog, inboxLog and playerData; playerData sets trophies and the two new-item flags, so
	/// m_myPvPProfile must already exist. The attack log is not refreshed here.
	/// </summary>
	IEnumerator LoadActivityLog()
	{
		while(!GS.Available)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		while(!GS.Authenticated)
		{
			yield return new WaitForSeconds(0.1f);
		}
		new LogEventRequest().SetEventKey("GetActivityLog").Send((response) => {
			if(!response.HasErrors)
			{
				GSData data = response.ScriptData.BaseData["log_Data"] as GSData;
				
				m_defenseLog = new PvPLog(data.BaseData["defenseLog"] as List<object>);
				m_inboxData = new InboxData(data.BaseData["inboxLog"] as List<object>);
				
				GSData profileData = data.BaseData["playerData"] as GSData;
				m_myPvPProfile.UpdateTrophiesFromServer(Convert.ToInt32(profileData.BaseData["trophies"]));				
				m_myPvPProfile.IsNewItemInDefenseLog = Convert.ToBoolean(profileData.BaseData["isNewItemInDefenseLog"]);
				m_myPvPProfile.IsNewItemInInbox = Convert.ToBoolean(profileData.BaseData["isNewItemInInbox"]);
				
				if(m_loadActivityLog != null)
				{
					m_loadActivityLog(true);
					m_loadActivityLog = null;
				}
			}
			else
			{
				Debug.Log("Error in getting activity log ");
				if(m_loadActivityLog != null)
				{
					m_loadActivityLog(false);
					m_loadActivityLog = null;
				}
			}
		});
	}
	
	/// <summary>
	/// Called from the GetMyPvPProfile success path and sends two independent requests, one for
	/// feature flags and one for robot pricing.
	/// </summary>
	void LoadOnlineFeaturesData()
	{
		if(GS.Authenticated)
		{			
			new LogEventRequest().SetEventKey("GetOnlineFeatures").Send((response) => {
				if(!response.HasErrors)
				{
					// Only the first element of log_Data is read; every key is optional, and a
					// missing key leaves the matching OnlineFeatures value as it was.
					List<object> list = response.ScriptData.BaseData["log_Data"] as List<object>;
					
					//GetOnlineFeature
					Dictionary<string,object> data = list[0] as Dictionary<string,object>;
					if(data.ContainsKey("isRedeemCodeEnabled"))
					{
						OnlineFeatures.IsRedeemCodeEnabled = Convert.ToBoolean(data["isRedeemCodeEnabled"]);
					}

					if(data.ContainsKey("isAutoAdEnabledOnEvanNode"))
					{
						OnlineFeatures.IsAutoAdEnabledOnEvanNode = Convert.ToBoolean(data["isAutoAdEnabledOnEvanNode"]);
					}

					if(data.ContainsKey("isAutoAdEnabledOnOddNode"))
					{
						OnlineFeatures.IsAutoAdEnabledOnOddNode = Convert.ToBoolean(data["isAutoAdEnabledOnOddNode"]);
					}
                    if (data.ContainsKey("isRateUsAndroidDisable"))
                    {
                        OnlineFeatures.IsRateUsDisable= Convert.ToBoolean(data["isRateUsAndroidDisable"]);
                    }
					if (data.ContainsKey("isRateUsConfirmDisabledAndroid"))
					{
						OnlineFeatures.IsRateUsConfirmDisabled = Convert.ToBoolean(data["isRateUsConfirmDisabledAndroid"]);
					}
					if (data.ContainsKey("isRateUsNode5DisabledAndroid"))
					{
						OnlineFeatures.IsRateUsNode5Disabled = Convert.ToBoolean(data["isRateUsNode5DisabledAndroid"]);
					}
					if (data.ContainsKey("isReducingTrophiesEnabled"))
					{
						OnlineFeatures.IsReducingTrophiesEnabled = Convert.ToBoolean(data["isReducingTrophiesEnabled"]);
					}
					if (data.ContainsKey("isRateUsRewardDisabled"))
					{
						OnlineFeatures.IsRateUsRewardDisabled = Convert.ToBoolean(data["isRateUsRewardDisabled"]);
					}
					if (data.ContainsKey("isRateUsRewardAndroidDisabled"))
					{
						OnlineFeatures.IsRateUsRewardAndroidDisabled = Convert.ToBoolean(data["isRateUsRewardAndroidDisabled"]);
					}
					if (data.ContainsKey("rateUsRewardTextIOS"))
					{
						OnlineFeatures.RateUsMessageTextIOS = Convert.ToString(data["rateUsRewardTextIOS"]);
					}
					if (data.ContainsKey("rateUsRewardTextAndroid"))
					{
						OnlineFeatures.RateUsMessageTextAndroid = Convert.ToString(data["rateUsRewardTextAndroid"]);
					}
					if (data.ContainsKey("moreGamesIOSDisabled"))
					{
						OnlineFeatures.MoreGamesIOSDisabled = Convert.ToBoolean(data["moreGamesIOSDisabled"]);
					}
					if (data.ContainsKey("moreGamesAndroidDisabled"))
					{
						OnlineFeatures.MoreGamesAndroidDisabled = Convert.ToBoolean(data["moreGamesAndroidDisabled"]);
					}
					if (data.ContainsKey("moreGamesIOSSearchText"))
					{
						OnlineFeatures.MoreGamesIOSSearchText = Convert.ToString(data["moreGamesIOSSearchText"]);
					}
					if (data.ContainsKey("moreGamesAndroidSearchText"))
					{
						OnlineFeatures.MoreGamesAndroidSearchText = Convert.ToString(data["moreGamesAndroidSearchText"]);
					}
					if (data.ContainsKey("moreGamesIOSReward"))
					{
						OnlineFeatures.MoreGamesIOSReward = Convert.ToInt32(data["moreGamesIOSReward"]);
					}
					if (data.ContainsKey("moreGamesAndroidReward"))
					{
						OnlineFeatures.MoreGamesAndroidReward = Convert.ToInt32(data["moreGamesAndroidReward"]);
					}
					if (data.ContainsKey("rateUsRewardIOS"))
					{
						OnlineFeatures.RateUsRewardIOS = Convert.ToInt32(data["rateUsRewardIOS"]);
					}
					if (data.ContainsKey("rateUsRewardAndroid"))
					{
						OnlineFeatures.RateUsRewardAndroid = Convert.ToInt32(data["rateUsRewardAndroid"]);
					}
					
					if (data.ContainsKey("gPlusText"))
					{
						OnlineFeatures.GPlusText = Convert.ToString(data["gPlusText"]);
					}
					
					if (data.ContainsKey("gPlusReward"))
					{
						OnlineFeatures.GPlusReward = Convert.ToInt32(data["gPlusReward"]);
					}
					if (data.ContainsKey("isGPlusRewardsDisabled"))
					{
						OnlineFeatures.GPlusRewardsDisabled = Convert.ToBoolean(data["isGPlusRewardsDisabled"]);
					}
					if (data.ContainsKey("moreGamesFrequency"))
					{
						OnlineFeatures.MoreGamesFrequency = Convert.ToInt32(data["moreGamesFrequency"]);
					}
				}
				else
				{
					Debug.Log("Error in getting GetOnlineFeatures");
				}
			});

			// property for new dynamic system
			new GetPropertyRequest().SetPropertyShortCode("ROBOT_PRICING_V1").Send((response) => {
				if(!response.HasErrors)
				{
					// The property JSON is parsed with Unity's JsonUtility into RobotsDetails, and
					// its Robots array replaces the robot list in SingleDynamicRobotManager.
					var fromJSON = UnityEngine.JsonUtility.FromJson<RobotsDetails>(response.Property.JSON);

					SingleDynamicRobotManager.m_listRobotDetails = (fromJSON.Robots).ToList();
				}
				else
				{
					Debug.Log("Error in getting ROBOT_PRICING V1");
				}
			});
		}
	}

	/// <summary>
	/// The callback runs only on success, with the plusonecount value from log_Data; on error it is
	/// never called.
	/// </summary>
	public void GetIronKillPlusOneCount(Action<int> callback)
	{
		int totalPlusCount = 0;
		new LogEventRequest().SetEventKey("GetIronkillPlusOneCount").Send((response) => {
			if(response.HasErrors)
			{
				Debug.Log("GetIronKillPlusOneCount failed");
			}
			else
			{
				GSData scriptData= (GSData)response.ScriptData.BaseData["log_Data"];
				totalPlusCount = Convert.ToInt32(scriptData.GetInt("plusonecount"));
				callback(totalPlusCount);
			}
		});
	}
	
	/// <summary>
	/// Waits for the service and then a login with no timeout, so validation can wait indefinitely
	/// while offline.
	/// </summary>
	IEnumerator GPIAPValidation(string json,string signature)
	{
		while(!GS.Available)
		{
			yield return new WaitForSeconds(0.1f);
		}

		while(!GS.Authenticated)
		{
			yield return new WaitForSeconds(0.1f);
		}

		new GooglePlayBuyGoodsRequest().SetSignedData(json).SetSignature(signature).Send((response) => {
			
			
			if(response.HasErrors)
			{
				Debug.Log("GooglePlayIAPValidation failed");
				// The logged error text comes from the error key of the response's errors.
				string err = response.Errors.BaseData["error"].ToString();
				Debug.Log("GooglePlayIAPValidation failed " + err);
				
				if(m_IAPValidationCallback != null)
				{
					m_IAPValidationCallback(false);
					m_IAPValidationCallback = null;
				}
			}
			else
			{
				if(m_IAPValidationCallback != null)
				{
					m_IAPValidationCallback(true);
					m_IAPValidationCallback = null;
				}
			}
		});
	}
	
	/// <summary>
	/// Same flow as the Google Play path, except that a missing error key leaves the logged text
	/// empty.
	/// </summary>
	IEnumerator IOSIAPValidation(string receipt)
	{
		while(!GS.Available)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		while(!GS.Authenticated)
		{
			yield return new WaitForSeconds(0.1f);
		}
		new IOSBuyGoodsRequest().SetReceipt(receipt).Send((response) => {
			if(response.HasErrors)
			{
				Debug.Log("IOSIAPValidation failed "+response.Errors.JSON);
				string err = string.Empty;
				if(response.Errors.BaseData.ContainsKey("error"))
				{
					err = response.Errors.BaseData["error"].ToString();
				}
				Debug.Log("IOSIAPValidation failed " + err);
				
				if(m_IAPValidationCallback != null)
				{
					m_IAPValidationCallback(false);
					m_IAPValidationCallback = null;
				}
			}
			else
			{
				if(m_IAPValidationCallback != null)
				{
					m_IAPValidationCallback(true);
					m_IAPValidationCallback = null;
				}
			}
		});
	}
	
	/// <summary>
	/// Durable event; its result is only logged.
	/// </summary>
	void UpdateWeeklyTrophies(int trophies,string opponentPlayerID)
	{
		new LogEventRequest().SetEventKey("AddWeeklyTrophies").SetEventAttribute("rewardTrophies",trophies).SetEventAttribute("opponentPlayerID",opponentPlayerID).SetDurable(true).Send((response) => {
			if(response.HasErrors)
			{
				Debug.Log("UpdateWeeklyTrophies failed");
			}
		});
	}
	
	IEnumerator UpdateReg(string eventName,string attributeName,int attributeVal, Action<int> callback)
	{
		while(!GS.Available)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		while(!GS.Authenticated)
		{
			yield return new WaitForSeconds(0.1f);
		}
		new LogEventRequest().SetEventKey(eventName).SetEventAttribute(attributeName,attributeVal).Send((response) => {
			if(response.HasErrors)
			{
				Debug.Log("UpdateRequest (int) failed");
			}
			else
			{
				int bal = Convert.ToInt32(response.ScriptData.BaseData["bal"]);
				callback(bal);
			}
		});
	}
	
	/// <summary>
	/// If registration fails, it starts UserAuth with the same name and password, which then
	/// answers m_regCallback.
	/// </summary>
	IEnumerator UserReg(string userName,string password,string displayName)
	{
		while(!GS.Available)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		RegistrationRequest rr = new RegistrationRequest();
		rr.SetUserName(userName);
		rr.SetPassword(password);
		rr.SetDisplayName(displayName);
		
		rr.Send((response) => {
			if (!response.HasErrors)
			{
				if(m_regCallback != null)
				{
					m_regCallback(response.UserId);
					m_regCallback = null;
				}
			}
			else
			{
				Debug.Log("RegistrationRequest failed "+response.Errors.ToString());
				StartCoroutine(UserAuth(userName,password));
			}
		});
	}
	
	/// <summary>
	/// Waits with no timeout for the service, then logs in with name and password; the callback
	/// gets the user ID, or an empty string on failure.
	/// </summary>
	IEnumerator UserAuth(string userName,string password)
	{
		while(!GS.Available)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		AuthenticationRequest ar = new AuthenticationRequest();
		ar.SetUserName(userName);
		ar.SetPassword(password);
		
		ar.Send((response) => {
			if (!response.HasErrors)
			{
				if(m_regCallback != null)
				{
					m_regCallback(response.UserId);
					m_regCallback = null;
				}
			}
			else
			{
				Debug.Log("AuthenticationRequest failed "+response.Errors.ToString());
				if(m_regCallback != null)
				{
					m_regCallback(string.Empty);
					m_regCallback = null;
				}
			}
		});
	}
	
	#endregion
	/// <summary>
	/// Sends the current Facebook access token as getFBDetails; the reply is ignored and the
	/// request is not durable.
	/// </summary>
	public void SendFBToken()
	{
		Debug.Log("Server Code Wrapper : sending access token");
		new LogEventRequest().SetEventKey("getFBDetails")
			.SetEventAttribute("token", FacebookScript.Instance.AccessToken).Send((response) => {
			
		});
	}
}
