// Stand-in for the Prime31 Google Play Game Services plugin (Prime31.PlayGameServices, GPGManager and data types): no Google account is signed in on this device, so sign-in and every signed-in request report failure through the GPGManager events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GPGPlayerInfo
	{
		public string name;
	}

	public class GPGScore
	{
	}

	public class GPGEvent
	{
	}

	public class GPGQuest
	{
	}

	public class GPGQuestMilestone
	{
	}

	public class GPGSnapshotMetadata
	{
	}

	public class GPGSnapshot
	{
		public byte[] snapshotData;
	}

	public class GPGManager : MonoBehaviour
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;
		public static event Action licenseCheckFailedEvent;
		public static event Action<string> profileImageLoadedAtPathEvent;
		public static event Action<string> finishedSharingEvent;
		public static event Action<GPGPlayerInfo, string> loadPlayerCompletedEvent;
		public static event Action userSignedOutEvent;
		public static event Action<string> reloadDataForKeyFailedEvent;
		public static event Action<string> reloadDataForKeySucceededEvent;
		public static event Action<string, string> unlockAchievementFailedEvent;
		public static event Action<string, bool> unlockAchievementSucceededEvent;
		public static event Action<string, string> incrementAchievementFailedEvent;
		public static event Action<string, bool> incrementAchievementSucceededEvent;
		public static event Action<string, string> revealAchievementFailedEvent;
		public static event Action<string> revealAchievementSucceededEvent;
		public static event Action<string, string> submitScoreFailedEvent;
		public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
		public static event Action<string, string> loadScoresFailedEvent;
		public static event Action<List<GPGScore>> loadScoresSucceededEvent;
		public static event Action<GPGScore> loadCurrentPlayerLeaderboardScoreSucceededEvent;
		public static event Action<string, string> loadCurrentPlayerLeaderboardScoreFailedEvent;
		public static event Action<List<GPGEvent>> allEventsLoadedEvent;
		public static event Action<GPGQuest> questListLauncherAcceptedQuestEvent;
		public static event Action<GPGQuestMilestone> questClaimedRewardsForQuestMilestoneEvent;
		public static event Action<GPGQuest> questCompletedEvent;
		public static event Action<List<GPGQuest>> allQuestsLoadedEvent;
		public static event Action<GPGSnapshotMetadata> snapshotListUserSelectedSnapshotEvent;
		public static event Action snapshotListUserRequestedNewSnapshotEvent;
		public static event Action snapshotListCanceledEvent;
		public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;
		public static event Action<string> loadSnapshotFailedEvent;
		public static event Action saveSnapshotSucceededEvent;
		public static event Action<string> saveSnapshotFailedEvent;

		internal static void RaiseAuthenticationFailed(string error)
		{
			if (authenticationFailedEvent != null)
				authenticationFailedEvent(error);
		}

		internal static void RaiseUserSignedOut()
		{
			if (userSignedOutEvent != null)
				userSignedOutEvent();
		}

		internal static void RaiseLoadSnapshotFailed(string error)
		{
			if (loadSnapshotFailedEvent != null)
				loadSnapshotFailedEvent(error);
		}

		internal static void RaiseUnlockAchievementFailed(string achievementId, string error)
		{
			if (unlockAchievementFailedEvent != null)
				unlockAchievementFailedEvent(achievementId, error);
		}

		internal static void RaiseSnapshotListCanceled()
		{
			if (snapshotListCanceledEvent != null)
				snapshotListCanceledEvent();
		}
	}

	public class PlayGameServices
	{
		public const string NotSignedIn = "no Google account is signed in on this device";

		public static bool isSignedIn()
		{
			// Always false here, where the Prime31 plugin reports whether a player is signed in to
			// Google Play Game Services.
			return false;
		}

		public static GPGPlayerInfo getLocalPlayerInfo()
		{
			return null;
		}

		public static string getAuthToken(string scope)
		{
			return null;
		}

		// The sign-in finds no account, so it fails at once.
		public static void authenticate()
		{
			GPGManager.RaiseAuthenticationFailed(NotSignedIn);
		}

		public static void signOut()
		{
			GPGManager.RaiseUserSignedOut();
		}

		public static void loadSnapshot(string name)
		{
			// The failure is raised at once, inside this call, whereas the plugin loads the saved
			// game asynchronously and raises its event later.
			GPGManager.RaiseLoadSnapshotFailed(NotSignedIn);
		}

		/// <summary>
		/// Empty in this stub, unlike the plugin, which deletes the named saved game.
		/// </summary>
		public static void deleteSnapshot(string name)
		{
		}

		/// <summary>
		/// Empty in this stub; the plugin opens the Play Games achievements screen.
		/// </summary>
		public static void showAchievements()
		{
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			GPGManager.RaiseUnlockAchievementFailed(achievementId, NotSignedIn);
		}

		// No list can be shown without an account: the player leaves it at once.
		public static void showSnapshotList(int maxSavedGamesToShow, string title, bool allowAddButton, bool allowDelete)
		{
			GPGManager.RaiseSnapshotListCanceled();
		}
	}
}
