using System.Collections.Generic;

/// <summary>
/// The app's "scores" graph answer: one entry per friend playing the game, with the friend and the
/// score (the friend's league level) as text.
/// </summary>
public class FacebookFriendsScoreResult
{
	public List<Prime31.FriendData> data = new List<Prime31.FriendData>();
}
