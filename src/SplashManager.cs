/*
 * Runs the startup splash screen: it registers for push notifications, wires the status text and
 * the retry and update buttons, and starts a chain of steps once the fade-out finishes. The steps
 * run as version check, installer check, server init, authentication, profile fetch with a clock
 * check, splash analytics, optional asset bundle download, then the menu scene. Any failing step
 * stops the chain, shows a status message and the retry or update button. The assetsDownloadFail
 * and versionValidationDone flags let a retry resume at the right step. The cheat flag decides
 * whether the menu loads on its own or debug buttons appear instead.
 */
#region Namespace.
using UnityEngine;
using System.Collections;
using System;
using System.Text;
#endregion

public class SplashManager : TorriMexBehaviour {

	/// <summary>
	/// Inspector value copied into Globals.CheatEnabled in Start; every later check reads the
	/// global copy.
	/// </summary>
	public bool CheatEnabled = true;
	/// <summary>
	/// Compared against the integer served by the version check; the build passes when this is
	/// greater than or equal to it.
	/// </summary>
	public int ServerBuildVersion = 1;
	private float WebCallTimeOut = 2.0f;

	private GameNotificationEffect m_fadeOut;
	private GameNotificationEffect m_fadeIn;
	private GameObject m_companyLogo;
	private GameObject m_gameSplash;

	/// <summary>
	/// Holds the asset bundle request; ValidateVersion uses its own local request instead.
	/// </summary>
	private WWW www;

	private GameObject loader;
	private SpriteText loadingPercentage;

	private SpriteText m_statusTxt;
	private UIButton m_retryBtn;
	private SpriteText m_appVersion;

	/// <summary>
	/// Set only when the bundle download fails, and cleared by RetryDelegate before it restarts
	/// LoadAssetBundles.
	/// </summary>
	private bool assetsDownloadFail = false;
	public bool tempshowButtons = false;

	private bool downloadCompleted = false;
	/// <summary>
	/// Set once the version check passes, so later retries skip straight to server or
	/// authentication steps.
	/// </summary>
	private bool versionValidationDone = false;

	private UIButton m_updateBtn;

	private bool m_notificationTokenStored = false;

	private void Awake () {
		base.Awake();
		// Set on every launch, before Start runs.
		Globals.IsLDDevice = true;
	}

	// Use this for initialization
	private void Start () {
		base.Start();
		
		OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID").InFocusDisplaying(OneSignal.OSInFocusDisplayOption.Notification).EndInit();
		// The push token goes to the server wrapper and the user ID is saved in player prefs
		// whenever OneSignal reports them.
		OneSignal.IdsAvailable((userId, pushToken) => {
			ServerCodeWrapper.Instance.PushID = pushToken;
			CustomPlayerPref.SetString(Globals.OneSignalPushUserID, userId);
		});

		m_fadeOut = transform.Find("fadeout").GetComponent<GameNotificationEffect>();
		m_fadeIn = transform.Find("fadein").GetComponent<GameNotificationEffect>();

		m_companyLogo = transform.Find("company_logo").gameObject;
		m_gameSplash = transform.Find("game_splash").gameObject;

		m_statusTxt = transform.Find("BC/status_txt").GetComponent<SpriteText>();
		m_retryBtn = transform.Find("BC/retry_button").GetComponent<UIButton>();
		m_retryBtn.SetValueChangedDelegate(RetryDelegate);

		loader = GameObject.Find("loader");
		loadingPercentage = loader.GetComponentInChildren<SpriteText>();
		loader.SetActive(false);
		m_appVersion = transform.Find("game_splash/version").GetComponent<SpriteText>();

		m_updateBtn = transform.Find("BC/update_button").GetComponent<UIButton>();
		m_updateBtn.SetValueChangedDelegate(UpdateDelegate);

		// Runs before any GetTextByTextID lookup in this method.
		MenuBaseScreen.SetLaugaugeAndLoadAssets();

		m_appVersion.Text = "v" + Application.version.ToString();
		m_retryBtn.GetComponentInChildren<SpriteText>().Text = MenuBaseScreen.GetTextByTextID("retry_button_text");
		m_updateBtn.GetComponentInChildren<SpriteText>().Text = MenuBaseScreen.GetTextByTextID("new_version_update_txt");

		m_retryBtn.gameObject.SetActive(false);
		m_updateBtn.gameObject.SetActive(false);

		Globals.CheatEnabled = CheatEnabled;

		// The network chain begins only inside this callback, so nothing is contacted until the
		// fade-out reports completion.
		m_fadeOut.Activate(() => {
			StartCoroutine(ValidateVersion());
		});
	}

	// Update is called once per frame
	private void Update () {
		base.Update();

	}

	private IEnumerator ValidateVersion() {
		if (Utility.NetworkAvailability) {
			loader.SetActive(true);
			m_statusTxt.Text = MenuBaseScreen.GetTextByTextID("checking_update_txt");
			// The random query value gives each request a different URL.
			string url = "https://updates.example/version.txt?rand=" + UnityEngine.Random.value;
			WWW www = new WWW(url);
			
			yield return www;
			if (www.error != null) {
				Debug.Log(www.error);
				m_statusTxt.Text = www.error;
				loader.SetActive(false);
				m_retryBtn.gameObject.SetActive(true);
			} else {
				// The response body must be a plain integer; for example, if ServerBuildVersion is
				// 1 and the body is 2, the update button is shown instead of continuing.
				int versionRequired = Convert.ToInt32(www.text);
				if (ServerBuildVersion >= versionRequired) {
					versionValidationDone = true;
					InitServer();
				} else {
					m_statusTxt.Text = MenuBaseScreen.GetTextByTextID("new_version_required_txt");
					loader.SetActive(false);
					m_updateBtn.gameObject.SetActive(true);
				}
			}
		} else {
			m_statusTxt.Text = MenuBaseScreen.GetTextByTextID("no_internet_msg");
			loader.SetActive(false);
			m_retryBtn.gameObject.SetActive(true);
		}
	}

	private void InitServer() {
		// An invalid installer shows the update button, not retry, so the user cannot loop back
		// through this check.
		if (CustomInstallerIdentifier.Instance.CheckIfValidUser() == false) {
			m_statusTxt.Text = MenuBaseScreen.GetTextByTextID("install_valid_app");
			loader.SetActive(false);
			m_updateBtn.gameObject.SetActive(true);
			return;
		}

		if (Utility.NetworkAvailability) {
			loader.SetActive(true);
			m_statusTxt.Text = MenuBaseScreen.GetTextByTextID("connecting_server");
			// Authentication runs only after the server init callback reports success.
			ServerCodeWrapper.Instance.InitializeServer((result1) => {
				if (result1) {
					Authentication();
				} else {
					m_statusTxt.Text = MenuBaseScreen.GetTextByTextID("no_internet_msg");
					loader.SetActive(false);
					m_retryBtn.gameObject.SetActive(true);
				}
			});
		} else {
			m_statusTxt.Text = MenuBaseScreen.GetTextByTextID("no_internet_msg");
			loader.SetActive(false);
			m_retryBtn.gameObject.SetActive(true);
		}
	}

	private void Authentication() {
		// On success it fetches user details, then the PvP profile, nesting each request in the
		// previous callback. On failure it falls back to custom or device authentication.
		ServerCodeWrapper.Instance.CheckAuthentication((result2) => {
			if (result2) {
				ServerCodeWrapper.Instance.GetUserUserDetails((result3) => {
					if (result3) {
						ServerCodeWrapper.Instance.GetMyPvPProfile((result4) => {
							if (result4) {
								// Despite its name, the value is in seconds: server timestamp
								// minus local time. A server time 5 minutes ahead gives 300 and
								// passes; 11 minutes ahead gives 660 and exceeds the 600-second
								// limit.
								double hoursDifference = ServerCodeWrapper.Instance.MyPvPProfile.TimeStamp.Subtract(System.DateTime.Now).TotalSeconds;
								if (hoursDifference > (10 * 60) || hoursDifference < (-10 * 60)) {
									m_statusTxt.Text = MenuBaseScreen.GetTextByTextID("time_mismatch");
									loader.SetActive(false);
									m_retryBtn.gameObject.SetActive(true);
								} else {
									CustomPlayerPref.SetString(Globals.OneSignalPushUserID, CustomPlayerPref.GetString(Globals.OneSignalPushUserID, string.Empty));
									ServerCodeWrapper.Instance.UpdateRequest("UpdateSelectedLang", "lang", MenuBaseScreen.SelectedLanguage.ToString());
									// The splash is scheduled through Invoke rather than called
									// directly from inside the server callback.
									Invoke("ShowSplash", 0.0f);
									loader.SetActive(false);
									m_statusTxt.Text = string.Empty;
								}
							} else {
								m_statusTxt.Text = MenuBaseScreen.GetTextByTextID("no_internet_msg");
								loader.SetActive(false);
								m_retryBtn.gameObject.SetActive(true);
							}

							// Custom Authentication should be performed only after every single
							// user info has tried to load from server. It may happen that
							// at app start user only autheticates in app store instead of
							// custom authentication if we do this in immidiate call above.
							if ((PlayerPrefs.GetInt("CustomAuthentication", 0) == 1) && (!CustomAuthentication.Instance.IsAuthenticated)) {
								CustomAuthentication.Instance.Authenticate(null);
							}
						});
					} else {
						m_statusTxt.Text = MenuBaseScreen.GetTextByTextID("no_internet_msg");
						loader.SetActive(false);
						m_retryBtn.gameObject.SetActive(true);
					}
				});
				// Runs right after the details request is started, without waiting for its result.
				ServerCodeWrapper.Instance.PushRegistration();
			} else {
				m_statusTxt.Text = MenuBaseScreen.GetTextByTextID("authentication_create");
				CustomAuthentication.Instance.Authenticate((result) => {
					if (result == false) {
						// The guest ID is the localized guest name, a hex hash of the current
						// date-time string, and two random digits from 0 to 9. It is built only
						// when custom authentication reports failure.
						string userID = MenuBaseScreen.GetTextByTextID("guest_name") + (System.DateTime.Now.ToString()).GetHashCode().ToString("x") + UnityEngine.Random.Range(0,10) + UnityEngine.Random.Range(0,10);
						ServerCodeWrapper.Instance.DeviceAuthentication(userID);
					}
				});
			}
		});
	}

	private void RetryDelegate(IUIObject obj) {
		m_retryBtn.gameObject.SetActive(false);
		m_statusTxt.Text = string.Empty;

		// The order matters: a bundle failure can only happen after validation passed, so it is
		// checked first. Otherwise the retry resumes at the server or authentication step, and
		// falls back to the version check.
		if (assetsDownloadFail) {
			assetsDownloadFail = false;
			StartCoroutine(LoadAssetBundles());
		} else if (versionValidationDone) {
			if (ServerCodeWrapper.Instance.IsServiceAvailable) {
				Authentication();
			} else {
				InitServer();
			}
		} else {
			StartCoroutine(ValidateVersion());
		}
	}

	private void UpdateDelegate(IUIObject obj) {
		Application.OpenURL("market://details?id=com.melbevia.ironkill");
	}

	private void ShowSplash() {
		FacebookScript.Instance.SetRequest(() => { });

		// twitter
		TwitterScript.Instance.SetRequest();

		// The pref key makes the first-time event post once per install, or again after a
		// DeleteAll; later launches post the non-unique event.
		if (CustomPlayerPref.HasKey("_kfirst_time_splash_loaded_Event") == false) {
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("first_time_user_experience_v2", "current_stage", "first_time_splash_loaded", 0);
			CustomPlayerPref.SetInt("_kfirst_time_splash_loaded_Event", 1);
		} else {
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("miscellaneous_events", "progression_non_unique_events", "splash_loaded", 0);
		}		

		if (CustomResources.UseAssetsBundle == true) {
			StartCoroutine(LoadAssetBundles());
		} else {
			if (Globals.CheatEnabled == false) {
				Invoke("LoadMenu", 0.0f);
			}
			// With cheats on, the menu never loads on its own; OnGUI shows the debug buttons
			// instead.
			tempshowButtons = Globals.CheatEnabled;
		}
	}

	private IEnumerator LoadAssetBundles() {
		loader.SetActive(true);
		loadingPercentage.Text = string.Empty;
		m_statusTxt.Text = MenuBaseScreen.GetTextByTextID("assets_bundle_download");
		string bundleURL = string.Empty;

		bundleURL = "http://assets.example/android/1_2/robot_sfx.unity3d";
		// Unity reuses a cached bundle stored under version 3, so raising this number forces a
		// fresh download.
		www = WWW.LoadFromCacheOrDownload(bundleURL, 3);

		yield return www;
		if (www.error == null) {
			// The loaded bundle is stored in the shared static field for use outside this class.
			TorriMexAB.mainBundle = www.assetBundle;
			loader.SetActive(false);
			m_statusTxt.Text = string.Empty;
			if (Globals.CheatEnabled == false) {
				Invoke("LoadMenu", 0.0f);
			}
			tempshowButtons = Globals.CheatEnabled;
		} else {
			assetsDownloadFail = true;
			loader.SetActive(false);
			m_statusTxt.Text = MenuBaseScreen.GetTextByTextID("assets_bundle_download_fail");
			m_retryBtn.gameObject.SetActive(true);
		}
	}

	private void OnGUI() {
		if (tempshowButtons) {
			// The buttons are 300 by 100 and centered horizontally, stacked at 120-pixel steps
			// around the screen middle.
			if (GUI.Button(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 100, 300, 100), "Play With FTUE")) {
				NPCManager.doneShowingPlayerNPC = false;
				// All prefs are wiped before the FTUE stage is saved, so the saved stage survives
				// the wipe.
				CustomPlayerPref.DeleteAll();
				FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.FIGHT_STAGE;
				FTUE.Instance.SaveCurrentFTUEStage();
				Invoke("LoadMenu", 0.0f);
			}

			if (GUI.Button(new Rect(Screen.width / 2 - 150, Screen.height / 2 + 20, 300, 100), "Play Without FTUE")) {
				NPCManager.doneShowingPlayerNPC = true;
				FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
				FTUE.Instance.SaveCurrentFTUEStage();
				// Skipping the FTUE grants, delivers and selects a starting robot before the menu
				// loads.
				UserData.Instance.BuyRobot("sumoistnoodle");
				UserData.Instance.DeliverRobot("sumoistnoodle");
				UserData.Instance.SelectedRobotName = "sumoistnoodle";
				Invoke("LoadMenu", 0.0f);
			}

			if (GUI.Button(new Rect(Screen.width / 2 - 150, Screen.height / 2 + 140, 300, 100), "Continue Game")) {
				NPCManager.doneShowingPlayerNPC = true;
				Invoke("LoadMenu", 0.0f);
			}

			if (GUI.Button(new Rect(Screen.width - 200, 0, 200, 100), "Delete Cloud Data")) {
				// This clears prefs but loads no scene; another button must still be pressed.
				CustomPlayerPref.DeleteAll();
			}
		}
	}



	private void LoadMenu() {
		// Every route into the game, automatic or through the debug buttons, ends with this scene
		// load.
		Application.LoadLevel("InitialSplashOrIntro");
	}
}
