// Stand-in for the Prime31 Facebook plugin (Prime31.Facebook, FacebookAndroid, FacebookManager, FriendData, FacebookMeResult, HTTPVerb): no Facebook account is on this device, so log-in opens no session and graph requests answer with an error. Only a test's own call or the host's setting may put an account on the device (FacebookAndroid.DeviceAccount); log-in then opens its session, getMe answers its first name, an image post and an app invite succeed (the invite reported through FacebookManager) and the app's scores list the friends put there (Facebook.Friends).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public enum HTTPVerb
	{
		GET,
		POST
	}

	public class FacebookMeResult
	{
		public string id;
		public string first_name;
	}

	// One entry of the app's "scores" graph answer: the friend and the score (as text).
	public class FriendData
	{
		public FacebookUser user;
		public string score;
	}

	public class FacebookUser
	{
		public string id;
		public string name;
		public FacebookPicture picture;
	}

	public class FacebookPicture
	{
		public FacebookPictureData data;
	}

	public class FacebookPictureData
	{
		public string url;
	}

	public class Facebook
	{
		public const string NotLoggedIn = "not logged in to Facebook";
		private static Facebook m_instance;

		public static Facebook instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = new Facebook();
				}
				return m_instance;
			}
		}

		public string accessToken
		{
			get { return string.Empty; }
		}

		public void graphRequest(string path, Action<string, object> completionHandler)
		{
			graphRequest(path, HTTPVerb.GET, null, completionHandler);
		}

		public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
		{
			graphRequest(path, verb, null, completionHandler);
		}

		// A test's own call or the host's setting: the device account's friends who play the game, each with its score (league level).
		public static readonly List<FriendData> Friends = new List<FriendData>();

		// With a session open, the app's scores answer the friends; other requests answer the error.
		public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
		{
			if (completionHandler != null && FacebookAndroid.isSessionValid() && path.Contains("/scores?"))
				completionHandler(null, new Dictionary<string, object> { { "data", Friends } });
			else if (completionHandler != null)
				completionHandler(NotLoggedIn, null);
		}

		public void getMe(Action<string, FacebookMeResult> completionHandler)
		{
			if (completionHandler != null && FacebookAndroid.isSessionValid())
				completionHandler(null, new FacebookMeResult { id = "1", first_name = FacebookAndroid.DeviceAccount });
			else if (completionHandler != null)
				completionHandler(NotLoggedIn, null);
		}

		public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
		{
			if (completionHandler != null)
				completionHandler(null);
		}

		public void postImage(byte[] image, string message, Action<string, object> completionHandler)
		{
			if (completionHandler != null)
				completionHandler(FacebookAndroid.isSessionValid() ? null : NotLoggedIn, null);
		}
	}

	public class FacebookManager
	{
		public static event Action appInviteSucceededEvent;

		internal static void OnAppInviteSucceeded()
		{
			if (appInviteSucceededEvent != null)
				appInviteSucceededEvent();
		}
	}

	public class FacebookAndroid
	{
		// A test's own call or the host's setting: the first name of a Facebook account on the device (null or empty: none).
		public static string DeviceAccount;
		private static bool s_session;

		public static void init(bool printDebugLogs)
		{
		}

		public static bool isSessionValid()
		{
			return s_session && !string.IsNullOrEmpty(DeviceAccount);
		}

		// Without an account on the device the log-in opens no session.
		public static void loginWithReadPermissions(string[] permissions)
		{
			s_session = !string.IsNullOrEmpty(DeviceAccount);
		}

		public static void loginWithPublishPermissions(string[] permissions)
		{
		}

		public static void logout()
		{
			s_session = false;
		}

		// With a session the player sends the invite from the dialog.
		public static void showAppInviteDialog(string appLinkUrl, string previewImageUrl)
		{
			if (isSessionValid())
				FacebookManager.OnAppInviteSucceeded();
		}

		public static void showFacebookShareDialog(Dictionary<string, object> parameters)
		{
		}
	}
}
