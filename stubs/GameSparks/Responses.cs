// Stand-in for the GameSparks client SDK (GameSparks.Api.Responses, GameSparks.Api.Messages): the typed
// responses the game reads; each field reads the server stand-in's answer document by the SDK's field name.
using System;
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class AuthenticationResponse : GSTypedResponse
	{
		public AuthenticationResponse(GSData data) : base(data) { }
		public string UserId { get { return m_response.GetString("userId"); } }
	}

	public class RegistrationResponse : GSTypedResponse
	{
		public RegistrationResponse(GSData data) : base(data) { }
		public string UserId { get { return m_response.GetString("userId"); } }
	}

	public class AccountDetailsResponse : GSTypedResponse
	{
		public AccountDetailsResponse(GSData data) : base(data) { }
		public string UserId { get { return m_response.GetString("userId"); } }
		public long? Currency1 { get { return m_response.GetLong("currency1"); } }
		public long? Currency2 { get { return m_response.GetLong("currency2"); } }

		public _Location Location
		{
			get
			{
				GSData location = m_response.GetGSData("location");
				return location != null ? new _Location(location) : null;
			}
		}

		public class _Location
		{
			readonly GSData m_data;
			public _Location(GSData data) { m_data = data; }
			public string Country { get { return m_data.GetString("country"); } }
		}
	}

	public class ChangeUserDetailsResponse : GSTypedResponse
	{
		public ChangeUserDetailsResponse(GSData data) : base(data) { }
	}

	public class PushRegistrationResponse : GSTypedResponse
	{
		public PushRegistrationResponse(GSData data) : base(data) { }
	}

	public class LogEventResponse : GSTypedResponse
	{
		public LogEventResponse(GSData data) : base(data) { }
	}

	public class BuyVirtualGoodResponse : GSTypedResponse
	{
		public BuyVirtualGoodResponse(GSData data) : base(data) { }
	}

	public class GetLeaderboardEntriesResponse : GSTypedResponse
	{
		public GetLeaderboardEntriesResponse(GSData data) : base(data) { }
	}

	public class GetPropertyResponse : GSTypedResponse
	{
		public GetPropertyResponse(GSData data) : base(data) { }
		public GSData Property { get { return m_response.GetGSData("property"); } }
	}

	public class LeaderboardDataResponse : GSTypedResponse
	{
		public LeaderboardDataResponse(GSData data) : base(data) { }

		public GSEnumerable<_LeaderboardData> Data
		{
			get
			{
				List<_LeaderboardData> rows = new List<_LeaderboardData>();
				List<GSData> list = m_response.GetGSDataList("data");
				if (list != null)
				{
					foreach (GSData row in list)
					{
						rows.Add(new _LeaderboardData(row));
					}
				}
				return new GSEnumerable<_LeaderboardData>(rows);
			}
		}

		public class _LeaderboardData
		{
			readonly GSData m_data;
			public _LeaderboardData(GSData data) { m_data = data; }
			public string UserId { get { return m_data.GetString("userId"); } }
			public string UserName { get { return m_data.GetString("userName"); } }
			public long? Rank { get { return m_data.GetLong("rank"); } }
			public object GetNumberValue(string name) { return m_data.GetNumber(name); }
		}
	}
}

namespace GameSparks.Api.Messages
{
	// The game imports this namespace only; the SDK's pushed messages are not used.
	internal static class MessagesNamespace
	{
	}
}
