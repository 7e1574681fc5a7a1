/*
 * Runs the startup server check for a Unity scene: it checks network reachability, then chains
 * asynchronous server calls (authentication check, user details, PvP profile), each started only
 * inside the previous one's success callback. Every outcome writes the shared strMsg and flag
 * fields, which OnGUI draws each frame. Any failure in the chain sets connectionError, which shows
 * a retry button that runs Init again. On full success the server profile timestamp is compared
 * with the device clock before the next level loads, or before the splash buttons appear when
 * cheats are enabled.
 */
using UnityEngine;
using System;
using GameSparks;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;

public class Test1 : MonoBehaviour
{
    public GUISkin skin;
    /// <summary>
    /// Becomes true only after all three server calls succeed and the clock check passes.
    /// </summary>
    private bool userDataLoaded = false;

    private bool authenticationError = false;
    /// <summary>
    /// Drives the retry button. The failed-authentication branch sets authenticationError instead,
    /// so no retry button appears there.
    /// </summary>
    private bool connectionError = false;
    private string strMsg = string.Empty;

    public SplashManager SplashMgr;

    // Use this for initialization
    void Start()
    {
        Init();
    }

    void Init()
    {
        // When unreachable, no server call is made and the retry button is shown at once.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            connectionError = true;
            strMsg = "Connection error.";
        }
        else
        {
            strMsg = "Connecting with Server...";
            ServerCodeWrapper.Instance.CheckAuthentication((status) =>
            {
                if (status)
                {
                    ServerCodeWrapper.Instance.GetUserUserDetails((res) =>
                    {
                        if (res)
                        {
                            ServerCodeWrapper.Instance.GetMyPvPProfile((st) =>
                            {
                                if (st)
                                {
                                    // Server time minus device time in seconds. For example, a
                                    // server time of 12:00:05 with a device time of 12:00:20 gives
                                    // -15, which is outside the ±10 second window and is treated
                                    // as tampering.
                                    double timeDiff = ServerCodeWrapper.Instance.MyPvPProfile.TimeStamp.Subtract(DateTime.Now).TotalSeconds;
                                    Debug.Log(ServerCodeWrapper.Instance.MyPvPProfile.TimeStamp + " " + timeDiff);
                                    if (timeDiff > 10 || timeDiff < -10)
                                    {
                                        // Your device time tamper
                                        strMsg = "Your device time tamper. Please fix your dateTime";
                                        connectionError = true;
                                    }
                                    else
                                    {
                                        strMsg = "connected with server";
                                        userDataLoaded = true;
                                        if (Globals.CheatEnabled)
                                        {
                                            SplashMgr.tempshowButtons = true;
                                        }
                                        else
                                            Application.LoadLevel("InitialSplashOrIntro");
                                    }
                                }
                                else
                                {
                                    strMsg = "Connection error.";
                                    connectionError = true;
                                }
                            });
                        }
                        else
                        {
                            strMsg = "Connection error.";
                            connectionError = true;
                        }
                    });

                    // This runs as soon as GetUserUserDetails is issued, without waiting for its
                    // callback and whatever its result.
                    if (PlayerPrefs.GetInt("CustomAuthentication", 0) == 1)
                    {
                        if (!CustomAuthentication.Instance.IsAuthenticated)
                        {
                            CustomAuthentication.Instance.Authenticate(null);
                        }
                    }
                }
                else
                {
                    authenticationError = true;
                    strMsg = "InitializeServer failed";
                    // If custom authentication reports false, it falls back to guest device
                    // authentication. Neither path restarts the check chain.
                    CustomAuthentication.Instance.Authenticate((result) =>
                    {
                        if (!result)
                        {
                            // guest authentication
                            ServerCodeWrapper.Instance.DeviceAuthentication("guest");
                        }
                    });
                }

            });
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnGUI()
    {
        GUILayout.Label(strMsg);
        GUILayout.Label(" ");
        if (connectionError)
        {
            if (GUILayout.Button("Try Again"))
            {
                // Cleared before retrying so the button disappears while the retry is pending. Any
                // new failure sets it again.
                connectionError = false;
                Init();
            }
        }
    }
}
