/*
 * Wraps the Prime31 Facebook plugin for Android behind a lazily created singleton that handles
 * login, profile and friend queries, score posting and share dialogs. SetRequest stores a callback
 * and runs initialization. If a session is already valid, initialization starts four independent
 * asynchronous requests. Only the profile request invokes the stored callback, and only when it
 * succeeds. Results arrive in plugin callbacks and are written to fields and static fields, such
 * as the friend score list, the beaten friend's name and picture URL, and the PvP profile picture
 * URL. Other code reads those fields later and cannot assume they are filled until the matching
 * request completes.
 */
using System;
using UnityEngine;
using Prime31;
using System.Collections.Generic;

public class FacebookScript
{
    /// <summary>
    /// Set to true just before the publish-permission login is requested, so it records that a
    /// request was made, not that permission was granted. FacebookLogOut resets it.
    /// </summary>
    public bool hasPublishPermission = false;
    /// <summary>
    /// InviteFriends sets Energy as the current share type.
    /// </summary>
    public enum ShareType
    {
        None = 0,
        Energy
    }
    private string _userID;
    private bool _hasPublishPermission = false;
    private bool _hasPublishActions = false;
    string _facebookAppID = "YOUR_FACEBOOK_APP_ID";
    string _facebookAppLink = "https://www.facebook.com/games/ironkill";
    string _userFirstName = string.Empty;
    /// <summary>
    /// Filled only by the GetFriendImageURL callback, and empty until that request succeeds.
    /// </summary>
    public static string BeatedFriendURL = string.Empty;
    public static string BeatedFriendFirstName = string.Empty;
    /// <summary>
    /// GetFriendList replaces this whole object when a response arrives.
    /// </summary>
    public FacebookFriendsScoreResult FacebookPlayingGameFriendsList = new FacebookFriendsScoreResult();
    /// <summary>
    /// Created on first access. Because the constructor is private, every caller shares the one
    /// instance.
    /// </summary>
    public static FacebookScript Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new FacebookScript();
            }
            return m_instance;
        }
    }
    private static FacebookScript m_instance = null;
    private Texture2D _myProfilePic;
    public Texture2D MyProfilePic { get { return _myProfilePic; } set { _myProfilePic = value; } }

    FacebookFriendData friendInfo = new FacebookFriendData();
    private FacebookScript()
    {
        // Removing the handler before adding it leaves exactly one subscription on the static
        // event, even if a constructor runs more than once.
        FacebookManager.appInviteSucceededEvent -= FacebookEventListener.appInviteSucceededEvent;
        FacebookManager.appInviteSucceededEvent += FacebookEventListener.appInviteSucceededEvent;
    }

    private ShareType m_shareType = ShareType.None;
    public string UserID
    {
        get
        {
            return _userID;
        }
    }
    public ShareType EShareType
    {
        get { return m_shareType; }
        set { m_shareType = value; }
    }
    /// <summary>
    /// Read live from the plugin on every access, not cached here.
    /// </summary>
    public string AccessToken
    {
        get
        {
            return Facebook.instance.accessToken;
        }
    }

    //Ios image share url
    string ios_image_share_url = "http://app.adjust.io/YOUR_TRACKER_1";
    string ios_invite_for_battery_share_url = "http://app.adjust.io/YOUR_TRACKER_2";
    string ios_level_up_share_url = "http://app.adjust.io/YOUR_TRACKER_3";
    string ios_result_share_url = "http://app.adjust.io/YOUR_TRACKER_4";
    private System.Action m_initCallback;
    public bool isFriendListGet = false;
    
    /// <summary>
    /// The callback must be stored before initialization so the GetMyInformation response can
    /// invoke it.
    /// </summary>
    public void SetRequest(System.Action callback)
    {
        m_initCallback = callback;
        FacebookInitialization();
    }

    public void FacebookInitialization()
    {
        // The plugin is initialised before the session check below relies on it.
        FacebookAndroid.init(true);
        if (IsSessionValid())
        {
            // These four requests are sent back to back without waiting, so their callbacks may
            // finish in any order.
            Instance.GetMyInformation();
            Instance.GetPicture();
            Instance.PostScore();
            Instance.GetFriendList();
        }
        else
        {
            // With no valid session the callback is dropped and never runs, even if a later login
            // succeeds.
            m_initCallback = null;
        }
    }
    public void FacebookLogin()
    {
        string[] readPermissions = new string[] { "public_profile", "user_friends", "user_games_activity", "user_birthday", "email" };
        FacebookAndroid.loginWithReadPermissions(readPermissions);
    }
    public void FacebookLoginWithPublishPermissions()
    {
        // A second call does nothing until FacebookLogOut clears the flag.
        if (!hasPublishPermission)
        {
            hasPublishPermission = true;
            string[] publishPermissions = new string[] { "publish_actions" };
            FacebookAndroid.loginWithPublishPermissions(publishPermissions);
        }
    }
    public void FacebookLogOut()
    {
        hasPublishPermission = false;
        FacebookAndroid.logout();
        // Logging out also resets the stored reauthorization counters and the listener's
        // open-session flag.
        CustomPlayerPref.SetInt("FacebookReautherize", 0);
        CustomPlayerPref.SetInt("FBReAuthCount", 0);
        FacebookEventListener.openSession = false;
    }
    //Get my basic information
    public void GetMyInformation()
    {
        // On an error or a null result, the user id, the first name and the callback are all left
        // untouched.
        Facebook.instance.getMe(delegate(string error, FacebookMeResult result)
        {
            if (error != null)
            {
                return;
            }
            if (result == null)
            {
                return;
            }
            _userID = result.id;
            _userFirstName = result.first_name;
            if (m_initCallback != null)
            {
                m_initCallback();
            }
        });
    }

    /// <summary>
    /// Returns empty whenever the session is invalid, even if a first name was cached earlier.
    /// </summary>
    public string GetPlayerName()
    {
        if (!FacebookAndroid.isSessionValid())
        {
            return string.Empty;
        }

        return _userFirstName;
    }
    //Get my profile picture
    public void GetMyProfilePic()
    {
        // Needs the id set by GetMyInformation. Before that request succeeds, the call does
        // nothing.
        if (!string.IsNullOrEmpty(_userID))
        {
            Facebook.instance.fetchProfileImageForUserId(_userID, (Texture2D tex) =>
             {
                 MyProfilePic = tex;
             });
        }
    }

    public bool IsSessionValid()
    {
        return FacebookAndroid.isSessionValid();
    }
    //Get friend list who are playing the game
    public void GetFriendList()
    {
        // Asks the app's scores endpoint for each player's score plus their name and picture.
        string query = _facebookAppID + "/scores?fields=user.fields(name,picture),score";
        Facebook.instance.graphRequest(query, delegate(string error, object obj)
        {
            if (error != null)
            {
                return;
            }

            if (obj == null)
            {
                return;
            }

            // Clears the old list before replacing the object. Any code still holding the previous
            // object therefore sees it empty.
            FacebookPlayingGameFriendsList.data.Clear();

            FacebookPlayingGameFriendsList = Json.decodeObject<FacebookFriendsScoreResult>(obj);

            // Set to true on the first success and never reset here.
            isFriendListGet = true;
        });
    }

    public void GetFriendImageURL(string id)
    {
        // Requests the friend's first name and a 100 by 100 picture.
        string query = id + "?fields=first_name,picture.width(100).height(100)";
        Facebook.instance.graphRequest(query, HTTPVerb.GET, delegate(string error, object obj)
        {
            if (error != null)
            {
                return;
            }

            if (obj == null)
            {
                return;
            }

            // Overwrites the shared friendInfo field, so the latest response wins when calls
            // overlap.
            friendInfo = Json.decodeObject<FacebookFriendData>(obj);
            BeatedFriendFirstName = friendInfo.first_name;
            BeatedFriendURL = friendInfo.picture.data.url;
        });

    }
    /// <summary>
    /// Gets the picture.
    /// </summary>
    public void GetPicture()
    {
        // Same fields as GetFriendImageURL, but for the logged-in user.
        string query = "me?fields=first_name,picture.width(100).height(100)";
        Facebook.instance.graphRequest(query, HTTPVerb.GET, (error, obj) =>
        {
            if (error != null)
            {
                return;
            }
            if (obj == null)
            {
                return;
            }

           FacebookFriendData friendInfo = Json.decodeObject<FacebookFriendData>(obj);
           string picURL =  string.Empty;
           if (friendInfo != null)
           {
               picURL = friendInfo.picture.data.url;
           }

            // Only a non-empty URL overwrites the PvP profile picture, so a failed lookup keeps
            // the previous one.
            if (!string.IsNullOrEmpty(picURL))
            {
                ServerCodeWrapper.Instance.MyPvPProfile.ProfilePicURL = picURL;
            }
        });
    }

    public void PostScore()
    {
        // Sends the current progression level as a string score. For example, level 7 posts "7".
        Dictionary<string, object> parameters = new Dictionary<string, object>
        {
            { "score", PlayerProgression.Instance.CurrentProgressionLevel.ToString() }
        };

        Facebook.instance.graphRequest("me/scores", HTTPVerb.POST, parameters, completionHandler);
    }

    /// <summary>
    /// Shared by PostScore and PublishImage. It logs the error or dumps the result object.
    /// </summary>
    void completionHandler(string error, object result)
    {
        if (error != null)
        {
            Debug.LogError(error + " on posting");
        }
        else
        {
            Utils.logObject(result);
        }
    }

    public void PublishImage(string filename, string robotMsg)
    {
        // The screenshot is expected in persistentDataPath. A missing file is logged and nothing
        // is posted.
        string pathMain = Application.persistentDataPath + "/" + filename;

        if (!System.IO.File.Exists(pathMain))
        {
            Debug.LogError("there is no screenshot avaialable at path: " + pathMain);
            return;
        }
        else
        {
            Debug.LogError("screenshot avaialable at path: " + pathMain);
        }

        if (pathMain != null)
        {
            byte[] imageData = System.IO.File.ReadAllBytes(pathMain);
            string caption = string.Empty;
            // The image is posted with an empty caption.
            if (imageData != null)
                Facebook.instance.postImage(imageData, caption, completionHandler);
        }
    }
    public void InviteFriends(string msg)
    {
        EShareType = ShareType.Energy;
        // Random.Range with int bounds excludes the upper bound, so this picks 1, 2 or 3 and
        // selects one of three poster images.
        int ranNo = UnityEngine.Random.Range(1, 4);
        string sharePageURL = "https://fb.me/YOUR_APP_LINK_ID";

        string posterPath = "http://www.game-media.example/fb/ironkill_poster" + ranNo + ".jpg";
        FacebookAndroid.showAppInviteDialog(sharePageURL, posterPath);
    }
    
    public void PostResult(string heading, string msg, string playerrobot, string opponentRobot)
    {
        // The shared image is chosen by the opponent robot's name, which must match an image file
        // name on the media host.
        string robotImageURL = "http://www.game-media.example/fb/" + opponentRobot + ".jpg";

        Dictionary<string, object> parameters = new Dictionary<string, object>
        {
            { "contentURL", _facebookAppLink },
            { "imageURL", robotImageURL },
            { "description", msg },
            { "title", heading }

        };

        // The share dialog reads these four keys: the link, the image, the description and the
        // title.
        FacebookAndroid.showFacebookShareDialog(parameters);
        
    }

    public void PostLevelUp(string heading, string msg)
    {
        // Picks a poster from 1 to 3, the same way InviteFriends does.
        int ranNo = UnityEngine.Random.Range(1, 4);
        string posterPath = "http://www.game-media.example/fb/ironkill_poster" + ranNo + ".jpg";
        Dictionary<string, object> parameters = new Dictionary<string, object>
        {
             { "contentURL", _facebookAppLink },
            { "imageURL", posterPath },
            { "description", msg },
            { "title", heading }
        };

        FacebookAndroid.showFacebookShareDialog(parameters);
    }


    public void PostFriendTaunt(string heading, string msg)
    {
        // Always shares the fixed game icon image.
        string iconImageURL = "http://www.game-media.example/fb/ironkill_game_icon.jpg";
        Dictionary<string, object> parameters = new Dictionary<string, object>
        {
             { "contentURL", _facebookAppLink },
            { "imageURL", iconImageURL },
            { "description", msg },
            { "title", heading }
        };

        FacebookAndroid.showFacebookShareDialog(parameters);

    }
}
