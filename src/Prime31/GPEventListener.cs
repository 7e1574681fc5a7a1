/*
 * Connects the events raised by GPGManager to game code. While the component is enabled it
 * subscribes one private handler per event, and when it is disabled it removes exactly the same
 * set. Authentication results and snapshot load results are passed on to
 * CustomAuthentication.Instance. A loaded snapshot's bytes are deserialized into
 * FileSystem.Instance.GameDataList before the load is reported as a success. A successful save
 * clears Globals.IsSessionPlayedOffline, a failed save posts a "GPSaveSnapShotFailed"
 * notification, and most other handlers only log their payload or do nothing.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Prime31
{
	public class GPEventListener : MonoBehaviour
	{
		void OnEnable()
		{
			// The events are reached through the GPGManager type, so they are static, and each
			// subscription keeps this component referenced until it is removed. Unity calls
			// OnEnable on every enable, and OnDisable undoes each addition, so every enable and
			// disable cycle leaves at most one subscription per handler.
			GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
			GPGManager.authenticationFailedEvent += authenticationFailedEvent;
			GPGManager.licenseCheckFailedEvent += licenseCheckFailedEvent;
			GPGManager.profileImageLoadedAtPathEvent += profileImageLoadedAtPathEvent;
			GPGManager.finishedSharingEvent += finishedSharingEvent;
			GPGManager.loadPlayerCompletedEvent += loadPlayerCompletedEvent;
			GPGManager.userSignedOutEvent += userSignedOutEvent;
			GPGManager.reloadDataForKeyFailedEvent += reloadDataForKeyFailedEvent;
			GPGManager.reloadDataForKeySucceededEvent += reloadDataForKeySucceededEvent;
			GPGManager.unlockAchievementFailedEvent += unlockAchievementFailedEvent;
			GPGManager.unlockAchievementSucceededEvent += unlockAchievementSucceededEvent;
			GPGManager.incrementAchievementFailedEvent += incrementAchievementFailedEvent;
			GPGManager.incrementAchievementSucceededEvent += incrementAchievementSucceededEvent;
			GPGManager.revealAchievementFailedEvent += revealAchievementFailedEvent;
			GPGManager.revealAchievementSucceededEvent += revealAchievementSucceededEvent;
			GPGManager.submitScoreFailedEvent += submitScoreFailedEvent;
			GPGManager.submitScoreSucceededEvent += submitScoreSucceededEvent;
			GPGManager.loadScoresFailedEvent += loadScoresFailedEvent;
			GPGManager.loadScoresSucceededEvent += loadScoresSucceededEvent;
			GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent += loadCurrentPlayerLeaderboardScoreSucceededEvent;
			GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent += loadCurrentPlayerLeaderboardScoreFailedEvent;
			GPGManager.allEventsLoadedEvent += allEventsLoadedEvent;
			GPGManager.questListLauncherAcceptedQuestEvent += questListLauncherAcceptedQuestEvent;
			GPGManager.questClaimedRewardsForQuestMilestoneEvent += questClaimedRewardsForQuestMilestoneEvent;
			GPGManager.questCompletedEvent += questCompletedEvent;
			GPGManager.allQuestsLoadedEvent += allQuestsLoadedEvent;
			GPGManager.snapshotListUserSelectedSnapshotEvent += snapshotListUserSelectedSnapshotEvent;
			GPGManager.snapshotListUserRequestedNewSnapshotEvent += snapshotListUserRequestedNewSnapshotEvent;
			GPGManager.snapshotListCanceledEvent += snapshotListCanceledEvent;
			GPGManager.loadSnapshotSucceededEvent += loadSnapshotSucceededEvent;
			GPGManager.loadSnapshotFailedEvent += loadSnapshotFailedEvent;
			GPGManager.saveSnapshotSucceededEvent += saveSnapshotSucceededEvent;
			GPGManager.saveSnapshotFailedEvent += saveSnapshotFailedEvent;
		}
		
		/// <summary>
		/// Each += in OnEnable needs a matching -= here. A handler left attached would keep firing
		/// after the component is disabled or destroyed, and re-enabling would attach it a second
		/// time, so it would run twice per event.
		/// </summary>
		void OnDisable()
		{
			// Remove all the event handlers
			GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
			GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
			GPGManager.licenseCheckFailedEvent -= licenseCheckFailedEvent;
			GPGManager.profileImageLoadedAtPathEvent -= profileImageLoadedAtPathEvent;
			GPGManager.finishedSharingEvent -= finishedSharingEvent;
			GPGManager.loadPlayerCompletedEvent -= loadPlayerCompletedEvent;
			GPGManager.userSignedOutEvent -= userSignedOutEvent;
			GPGManager.reloadDataForKeyFailedEvent -= reloadDataForKeyFailedEvent;
			GPGManager.reloadDataForKeySucceededEvent -= reloadDataForKeySucceededEvent;
			GPGManager.unlockAchievementFailedEvent -= unlockAchievementFailedEvent;
			GPGManager.unlockAchievementSucceededEvent -= unlockAchievementSucceededEvent;
			GPGManager.incrementAchievementFailedEvent -= incrementAchievementFailedEvent;
			GPGManager.incrementAchievementSucceededEvent -= incrementAchievementSucceededEvent;
			GPGManager.revealAchievementFailedEvent -= revealAchievementFailedEvent;
			GPGManager.revealAchievementSucceededEvent -= revealAchievementSucceededEvent;
			GPGManager.submitScoreFailedEvent -= submitScoreFailedEvent;
			GPGManager.submitScoreSucceededEvent -= submitScoreSucceededEvent;
			GPGManager.loadScoresFailedEvent -= loadScoresFailedEvent;
			GPGManager.loadScoresSucceededEvent -= loadScoresSucceededEvent;
			GPGManager.loadCurrentPlayerLeaderboardScoreSucceededEvent -= loadCurrentPlayerLeaderboardScoreSucceededEvent;
			GPGManager.loadCurrentPlayerLeaderboardScoreFailedEvent -= loadCurrentPlayerLeaderboardScoreFailedEvent;
			GPGManager.allEventsLoadedEvent -= allEventsLoadedEvent;
			GPGManager.questListLauncherAcceptedQuestEvent -= questListLauncherAcceptedQuestEvent;
			GPGManager.questClaimedRewardsForQuestMilestoneEvent -= questClaimedRewardsForQuestMilestoneEvent;
			GPGManager.questCompletedEvent -= questCompletedEvent;
			GPGManager.allQuestsLoadedEvent -= allQuestsLoadedEvent;
			GPGManager.snapshotListUserSelectedSnapshotEvent -= snapshotListUserSelectedSnapshotEvent;
			GPGManager.snapshotListUserRequestedNewSnapshotEvent -= snapshotListUserRequestedNewSnapshotEvent;
			GPGManager.snapshotListCanceledEvent -= snapshotListCanceledEvent;
			GPGManager.loadSnapshotSucceededEvent -= loadSnapshotSucceededEvent;
			GPGManager.loadSnapshotFailedEvent -= loadSnapshotFailedEvent;
			GPGManager.saveSnapshotSucceededEvent -= saveSnapshotSucceededEvent;
			GPGManager.saveSnapshotFailedEvent -= saveSnapshotFailedEvent;
		}
		
		#region event handlers
		
		/// <summary>
		/// The string payload is only logged. Success is reported to CustomAuthentication with no
		/// arguments, so nothing from the payload reaches it.
		/// </summary>
		void authenticationSucceededEvent(string param)
		{
			Debug.Log("authenticationSucceededEvent: " + param);
			CustomAuthentication.Instance.AuthenticateSuccess();
		}
		
		
		/// <summary>
		/// The failure text is logged and then dropped, because AuthenticateFail receives no
		/// arguments.
		/// </summary>
		void authenticationFailedEvent(string error)
		{
			Debug.Log("authenticationFailedEvent: " + error);
			CustomAuthentication.Instance.AuthenticateFail();
		}
		
		
		/// <summary>
		/// This and the other empty handlers are still subscribed and unsubscribed like the rest.
		/// To give one behaviour, only its body needs filling in, because the wiring in OnEnable
		/// and OnDisable already exists.
		/// </summary>
		void licenseCheckFailedEvent()
		{
		}
		
		
		void profileImageLoadedAtPathEvent(string path)
		{
		}
		
		
		void finishedSharingEvent(string errorOrNull)
		{
		}
		
		
		/// <summary>
		/// The two arguments work as alternatives. When playerInfo is present its contents are
		/// dumped, and when it is null only the error string is logged.
		/// </summary>
		void loadPlayerCompletedEvent(GPGPlayerInfo playerInfo, string error)
		{
			if (playerInfo != null)
				Utils.logObject(playerInfo);
			else
				Debug.Log(error);
		}
		
		
		void userSignedOutEvent()
		{
		}
		
		
		void reloadDataForKeyFailedEvent(string error)
		{
		}
		
		
		void reloadDataForKeySucceededEvent(string param)
		{
		}
		
		
		void unlockAchievementFailedEvent(string achievementId, string error)
		{
		}
		
		
		void unlockAchievementSucceededEvent(string achievementId, bool newlyUnlocked)
		{
		}
		
		
		void incrementAchievementFailedEvent(string achievementId, string error)
		{
		}
		
		
		void incrementAchievementSucceededEvent(string achievementId, bool newlyUnlocked)
		{
		}
		
		
		void revealAchievementFailedEvent(string achievementId, string error)
		{
		}
		
		
		void revealAchievementSucceededEvent(string achievementId)
		{
		}
		
		
		void submitScoreFailedEvent(string leaderboardId, string error)
		{
		}
		
		
		/// <summary>
		/// Only the score report dictionary is dumped, and the leaderboardId is ignored.
		/// </summary>
		void submitScoreSucceededEvent(string leaderboardId, Dictionary<string, object> scoreReport)
		{
			Utils.logObject(scoreReport);
		}
		
		
		void loadScoresFailedEvent(string leaderboardId, string error)
		{
		}
		
		
		void loadScoresSucceededEvent(List<GPGScore> scores)
		{
			Utils.logObject(scores);
		}
		
		
		void loadCurrentPlayerLeaderboardScoreSucceededEvent(GPGScore score)
		{
			Utils.logObject(score);
		}
	   
	   
		void loadCurrentPlayerLeaderboardScoreFailedEvent(string leaderboardId, string error)
		{
		}
		
		
		void allEventsLoadedEvent(List<GPGEvent> events)
		{
			Utils.logObject(events);
		}
        
        
		void questListLauncherAcceptedQuestEvent(GPGQuest quest)
		{
			Utils.logObject(quest);
		}
		

		void questClaimedRewardsForQuestMilestoneEvent(GPGQuestMilestone milestone)
		{
			Utils.logObject(milestone);
		}
		
		
		void questCompletedEvent(GPGQuest quest)
		{
			Utils.logObject(quest);
		}


		void allQuestsLoadedEvent(List<GPGQuest> quests)
		{
			Utils.logObject(quests);
		}
        

		void snapshotListUserSelectedSnapshotEvent(GPGSnapshotMetadata metadata)
		{
			Utils.logObject(metadata);
		}


		void snapshotListUserRequestedNewSnapshotEvent()
		{
		}


		void snapshotListCanceledEvent()
		{
		}


		/// <summary>
		/// The try block covers reading snapshot.snapshotData as well as deserializing it. A null
		/// snapshot, null data or unreadable bytes are therefore logged as errors rather than
		/// thrown to GPGManager.
		/// </summary>
		void loadSnapshotSucceededEvent(GPGSnapshot snapshot)
		{
			Debug.Log("loadSnapshotSucceededEvent");
			try
			{
				// Grab the bytes and use it
				if (snapshot.snapshotData.Length>0)
				{
					// Deserialization only happens when there is at least one byte, so an empty
					// snapshot leaves the current GameDataList untouched. The result is cast with
					// "as", so bytes that deserialize to some type other than List<GameData> set
					// GameDataList to null instead of throwing.
					FileSystem.Instance.GameDataList = Convertor.ByteArrayToObject(snapshot.snapshotData) as List<GameData>;
				}
			}
			catch (System.Exception e)
			{
				Debug.LogError("loadSnapshotSucceededEvent: could not read snapshot data: " + e.Message);
			}
            // This call comes after the try/catch, so the success callback runs whether the data
            // was applied, skipped because it was empty, or failed to parse.
            CustomAuthentication.Instance.LoadSnapshotSuccess();
		}
        

		void loadSnapshotFailedEvent(string error)
		{
			Debug.Log("loadSnapshotFailedEvent: " + error);
            // The error text is only logged, because LoadSnapshotFail receives no arguments.
            CustomAuthentication.Instance.LoadSnapshotFail();
		}
        

		void saveSnapshotSucceededEvent()
		{
			
			// The offline-session flag is cleared only after a save succeeds. After a failed save
			// the flag is left as it was.
			Globals.IsSessionPlayedOffline = false;
		}
        

		void saveSnapshotFailedEvent(string error)
		{
			// The failure text is not passed on. Observers are matched by the exact notification
			// name string, and this component is given as the sender.
			NotificationCenter.Instance.PostNotification(this, "GPSaveSnapShotFailed");
		}
		
		#endregion
	}
}
