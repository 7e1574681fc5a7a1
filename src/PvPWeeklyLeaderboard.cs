/*
 * Parses a weekly PvP tournament response from the nested "response_data" object. It reads the
 * tournament number, season end time, this week's trophies and ranks, and builds two
 * PvPLeaderboard instances from the current and previous week's entry lists. The countdown is not
 * stored: TimeLeft is recomputed from the stored end time on each read.
 */
using System;
using GameSparks.Core;

public class PvPWeeklyLeaderboard
{
	private int m_tournamentNumber;

	private DateTime m_seasonEndOn;

	private int m_currentWeekTrophies;

	private int m_currentWeekRank;

	private int m_previousWeekRank;

	private PvPLeaderboard m_currentWeekLeaderboard;

	private PvPLeaderboard m_previousWeekLeaderboard;

	public int TournamentNumber => m_tournamentNumber;

	/// <summary>
	/// Seconds from local now until the season end. The value goes negative once the end has
	/// passed; for example, 90 seconds after the end it returns -90.
	/// </summary>
	public int TimeLeft => Convert.ToInt32((m_seasonEndOn - DateTime.Now).TotalSeconds);

	public int CurrentWeekTrophies => m_currentWeekTrophies;

	public int CurrentWeekRank => m_currentWeekRank;

	public int PreviousWeekRank => m_previousWeekRank;

	public PvPLeaderboard CurrentWeekLeaderboard => m_currentWeekLeaderboard;

	public PvPLeaderboard PreviousWeekLeaderboard => m_previousWeekLeaderboard;

	public PvPWeeklyLeaderboard(GSData data)
	{
		// If "response_data" holds anything other than a GSData, the "as" cast yields null and the
		// reads below throw NullReferenceException.
		GSData responseData = data.BaseData["response_data"] as GSData;
		m_tournamentNumber = Convert.ToInt32(responseData.GetInt("tournamentNumber"));
		// Parsed with the current culture, like any Convert.ToDateTime call on a string.
		m_seasonEndOn = Convert.ToDateTime(responseData.GetString("seasonEndOn"));
		m_currentWeekTrophies = Convert.ToInt32(responseData.GetInt("currentWeekTrophies"));
		// Missing ranks default to 0 instead of failing the parse.
		if (responseData.ContainsKey("currentWeekRank"))
		{
			m_currentWeekRank = Convert.ToInt32(responseData.GetInt("currentWeekRank"));
		}
		else
		{
			m_currentWeekRank = 0;
		}
		if (responseData.ContainsKey("previousWeekRank"))
		{
			m_previousWeekRank = Convert.ToInt32(responseData.GetInt("previousWeekRank"));
		}
		else
		{
			m_previousWeekRank = 0;
		}
		m_currentWeekLeaderboard = new PvPLeaderboard(responseData.GetGSDataList("currentWeekLBData"));
		m_previousWeekLeaderboard = new PvPLeaderboard(responseData.GetGSDataList("previousWeekLBData"));
	}

	public override string ToString()
	{
		return $"Item TournamentNumber:{TournamentNumber}, CurrentWeekTrophies:{CurrentWeekTrophies},  CurrentWeekRank:{CurrentWeekRank}, PreviousWeekRank:{PreviousWeekRank}";
	}
}
