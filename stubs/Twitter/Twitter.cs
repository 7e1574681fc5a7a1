// Stand-in for the Prime31 Twitter plugin (Prime31.TwitterAndroid): no Twitter account is on this device, so the
// log-in opens no session and nothing is tweeted. A test's own call or the host's setting (GAME_TWITTER) may put an
// account on the device (DeviceAccount); the log-in then signs it in, and each tweet it is sent is kept (Tweets).
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class TwitterAndroid
	{
		// The screen name of a Twitter account on the device (null or empty: none).
		public static string DeviceAccount;
		// The tweets sent while signed in, newest last; one with an image ends in " [image]".
		public static readonly List<string> Tweets = new List<string>();
		private static bool s_loggedIn;

		public static bool isLoggedIn()
		{
			return s_loggedIn && !string.IsNullOrEmpty(DeviceAccount);
		}

		// Without an account on the device the log-in signs nobody in.
		public static void showLoginDialog()
		{
			s_loggedIn = !string.IsNullOrEmpty(DeviceAccount);
			if (!s_loggedIn)
				Debug.Log("Twitter: no account on this device");
		}

		public static void logout()
		{
			s_loggedIn = false;
		}

		public static void postStatusUpdate(string status)
		{
			postStatusUpdate(status, null);
		}

		public static void postStatusUpdate(string status, byte[] image)
		{
			if (isLoggedIn())
				Tweets.Add(image == null ? status : status + " [image]");
			else
				Debug.Log("Twitter: not logged in, tweet not sent");
		}
	}
}
