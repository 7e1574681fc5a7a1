// Stand-in for the GameSparks client SDK (GameSparks.Api.Requests): the request builders the game calls; each
// setter puts its field in the request document under the SDK's field name, Send hands it to the server stand-in.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
	public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
	{
		public DeviceAuthenticationRequest() : base("DeviceAuthenticationRequest", d => new AuthenticationResponse(d)) { }
		public DeviceAuthenticationRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
	}

	public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
	{
		public AuthenticationRequest() : base("AuthenticationRequest", d => new AuthenticationResponse(d)) { }
		public AuthenticationRequest SetUserName(string userName) { return Set("userName", userName); }
		public AuthenticationRequest SetPassword(string password) { return Set("password", password); }
	}

	public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
	{
		public RegistrationRequest() : base("RegistrationRequest", d => new RegistrationResponse(d)) { }
		public RegistrationRequest SetUserName(string userName) { return Set("userName", userName); }
		public RegistrationRequest SetPassword(string password) { return Set("password", password); }
		public RegistrationRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
	}

	public class GooglePlusConnectRequest : GSTypedRequest<GooglePlusConnectRequest, AuthenticationResponse>
	{
		public GooglePlusConnectRequest() : base("GooglePlusConnectRequest", d => new AuthenticationResponse(d)) { }
		public GooglePlusConnectRequest SetAccessToken(string accessToken) { return Set("accessToken", accessToken); }
		public GooglePlusConnectRequest SetErrorOnSwitch(bool errorOnSwitch) { return Set("errorOnSwitch", errorOnSwitch); }
		public GooglePlusConnectRequest SetSwitchIfPossible(bool switchIfPossible) { return Set("switchIfPossible", switchIfPossible); }
		public GooglePlusConnectRequest SetSyncDisplayName(bool syncDisplayName) { return Set("syncDisplayName", syncDisplayName); }
	}

	public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
	{
		public FacebookConnectRequest() : base("FacebookConnectRequest", d => new AuthenticationResponse(d)) { }
		public FacebookConnectRequest SetAccessToken(string accessToken) { return Set("accessToken", accessToken); }
		public FacebookConnectRequest SetSwitchIfPossible(bool switchIfPossible) { return Set("switchIfPossible", switchIfPossible); }
		public FacebookConnectRequest SetSyncDisplayName(bool syncDisplayName) { return Set("syncDisplayName", syncDisplayName); }
	}

	public class GameCenterConnectRequest : GSTypedRequest<GameCenterConnectRequest, AuthenticationResponse>
	{
		public GameCenterConnectRequest() : base("GameCenterConnectRequest", d => new AuthenticationResponse(d)) { }
		public GameCenterConnectRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
		public GameCenterConnectRequest SetErrorOnSwitch(bool errorOnSwitch) { return Set("errorOnSwitch", errorOnSwitch); }
		public GameCenterConnectRequest SetExternalPlayerId(string externalPlayerId) { return Set("externalPlayerId", externalPlayerId); }
		public GameCenterConnectRequest SetPublicKeyUrl(string publicKeyUrl) { return Set("publicKeyUrl", publicKeyUrl); }
		public GameCenterConnectRequest SetSalt(string salt) { return Set("salt", salt); }
		public GameCenterConnectRequest SetSignature(string signature) { return Set("signature", signature); }
		public GameCenterConnectRequest SetSwitchIfPossible(bool switchIfPossible) { return Set("switchIfPossible", switchIfPossible); }
		public GameCenterConnectRequest SetTimestamp(long timestamp) { return Set("timestamp", timestamp); }
	}

	public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
	{
		public AccountDetailsRequest() : base("AccountDetailsRequest", d => new AccountDetailsResponse(d)) { }
	}

	public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
	{
		public ChangeUserDetailsRequest() : base("ChangeUserDetailsRequest", d => new ChangeUserDetailsResponse(d)) { }
		public ChangeUserDetailsRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
	}

	public class PushRegistrationRequest : GSTypedRequest<PushRegistrationRequest, PushRegistrationResponse>
	{
		public PushRegistrationRequest() : base("PushRegistrationRequest", d => new PushRegistrationResponse(d)) { }
		public PushRegistrationRequest SetPushId(string pushId) { return Set("pushId", pushId); }
	}

	public class GetPropertyRequest : GSTypedRequest<GetPropertyRequest, GetPropertyResponse>
	{
		public GetPropertyRequest() : base("GetPropertyRequest", d => new GetPropertyResponse(d)) { }
		public GetPropertyRequest SetPropertyShortCode(string propertyShortCode) { return Set("propertyShortCode", propertyShortCode); }
	}

	public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataRequest, LeaderboardDataResponse>
	{
		public LeaderboardDataRequest() : base("LeaderboardDataRequest", d => new LeaderboardDataResponse(d)) { }
		public LeaderboardDataRequest SetLeaderboardShortCode(string leaderboardShortCode) { return Set("leaderboardShortCode", leaderboardShortCode); }
		public LeaderboardDataRequest SetOffset(long offset) { return Set("offset", offset); }
		public LeaderboardDataRequest SetEntryCount(long entryCount) { return Set("entryCount", entryCount); }
	}

	public class GetLeaderboardEntriesRequest : GSTypedRequest<GetLeaderboardEntriesRequest, GetLeaderboardEntriesResponse>
	{
		public GetLeaderboardEntriesRequest() : base("GetLeaderboardEntriesRequest", d => new GetLeaderboardEntriesResponse(d)) { }
		public GetLeaderboardEntriesRequest SetLeaderboards(List<string> leaderboards) { return Set("leaderboards", leaderboards); }
		public GetLeaderboardEntriesRequest SetPlayer(string player) { return Set("player", player); }
	}

	public class GooglePlayBuyGoodsRequest : GSTypedRequest<GooglePlayBuyGoodsRequest, BuyVirtualGoodResponse>
	{
		public GooglePlayBuyGoodsRequest() : base("GooglePlayBuyGoodsRequest", d => new BuyVirtualGoodResponse(d)) { }
		public GooglePlayBuyGoodsRequest SetSignedData(string signedData) { return Set("signedData", signedData); }
		public GooglePlayBuyGoodsRequest SetSignature(string signature) { return Set("signature", signature); }
	}

	public class IOSBuyGoodsRequest : GSTypedRequest<IOSBuyGoodsRequest, BuyVirtualGoodResponse>
	{
		public IOSBuyGoodsRequest() : base("IOSBuyGoodsRequest", d => new BuyVirtualGoodResponse(d)) { }
		public IOSBuyGoodsRequest SetReceipt(string receipt) { return Set("receipt", receipt); }
	}

	public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
	{
		public LogEventRequest() : base("LogEventRequest", d => new LogEventResponse(d)) { }
		public LogEventRequest SetEventKey(string eventKey) { return Set("eventKey", eventKey); }
		public LogEventRequest SetEventAttribute(string attributeName, string value) { return Set(attributeName, value); }
		public LogEventRequest SetEventAttribute(string attributeName, long value) { return Set(attributeName, value); }
		public LogEventRequest SetEventAttribute(string attributeName, GSData value) { return Set(attributeName, value); }
	}
}
