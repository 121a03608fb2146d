// Stand-in for the GameSparks SDK's request and response classes (GameSparks.Api.Requests,
// GameSparks.Api.Responses) that the game calls: authentication, account details, end of session and the
// leaderboard replies its generated classes build on. Only the members the game uses.
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Api.Requests
{
    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        public DeviceAuthenticationRequest() : base("DeviceAuthenticationRequest")
        {
            // The SDK names the device itself.
            request.AddString("deviceId", SystemInfo.deviceUniqueIdentifier);
        }

        protected override GSTypedResponse BuildResponse(GSObject response) { return new AuthenticationResponse(response); }
    }

    /// <summary>Signs in with a social account's access token (the three providers the game uses).</summary>
    public abstract class GSConnectRequest<T> : GSTypedRequest<T, AuthenticationResponse> where T : GSConnectRequest<T>
    {
        protected GSConnectRequest(string requestType) : base(requestType) { }

        protected override GSTypedResponse BuildResponse(GSObject response) { return new AuthenticationResponse(response); }

        public T SetAccessToken(string accessToken)
        {
            request.AddString("accessToken", accessToken);
            return (T)this;
        }

        public T SetDoNotLinkToCurrentPlayer(bool doNotLinkToCurrentPlayer)
        {
            request.AddBoolean("doNotLinkToCurrentPlayer", doNotLinkToCurrentPlayer);
            return (T)this;
        }

        public T SetSwitchIfPossible(bool switchIfPossible)
        {
            request.AddBoolean("switchIfPossible", switchIfPossible);
            return (T)this;
        }
    }

    public class FacebookConnectRequest : GSConnectRequest<FacebookConnectRequest>
    {
        public FacebookConnectRequest() : base("FacebookConnectRequest") { }
    }

    public class TwitterConnectRequest : GSConnectRequest<TwitterConnectRequest>
    {
        public TwitterConnectRequest() : base("TwitterConnectRequest") { }
    }

    public class GooglePlayConnectRequest : GSConnectRequest<GooglePlayConnectRequest>
    {
        public GooglePlayConnectRequest() : base("GooglePlayConnectRequest") { }
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
        public AccountDetailsRequest() : base("AccountDetailsRequest") { }

        protected override GSTypedResponse BuildResponse(GSObject response) { return new AccountDetailsResponse(response); }
    }

    public class EndSessionRequest : GSTypedRequest<EndSessionRequest, EndSessionResponse>
    {
        public EndSessionRequest() : base("EndSessionRequest") { }

        protected override GSTypedResponse BuildResponse(GSObject response) { return new EndSessionResponse(response); }
    }
}

namespace GameSparks.Api.Responses
{
    public class AuthenticationResponse : GSTypedResponse
    {
        public AuthenticationResponse(GSData data) : base(data) { }
        /// <summary>
        /// Only the player's id is exposed here. The SDK's authentication reply also carries the
        /// display name, the auth token and whether the player is new.
        /// </summary>
        public string UserId { get { return response.GetString("userId"); } }
    }

    public class AccountDetailsResponse : GSTypedResponse
    {
        public AccountDetailsResponse(GSData data) : base(data) { }
        public string UserId { get { return response.GetString("userId"); } }
        public _Location Location { get { return new _Location(response.GetObject("location")); } }

        public class _Location : GSTypedResponse
        {
            public _Location(GSData data) : base(data) { }
            /// <summary>
            /// Only the country is read here. The SDK's location also gives the city and the
            /// coordinates.
            /// </summary>
            public string Country { get { return response.GetString("country"); } }
        }
    }

    public class EndSessionResponse : GSTypedResponse
    {
        public EndSessionResponse(GSData data) : base(data) { }
    }

    public class LogEventResponse : GSTypedResponse
    {
        public LogEventResponse(GSData data) : base(data) { }
    }

    public class LeaderboardDataResponse : GSTypedResponse
    {
        public LeaderboardDataResponse(GSData data) : base(data) { }
        public string LeaderboardShortCode { get { return response.GetString("leaderboardShortCode"); } }
        public GSEnumerable<_LeaderboardData> Data
        {
            get { return new GSEnumerable<_LeaderboardData>(response.GetObjectList("data"), (data) => new _LeaderboardData(data)); }
        }

        /// <summary>One row: the player, the rank and the attributes the time was posted with.</summary>
        public class _LeaderboardData : GSTypedResponse
        {
            public _LeaderboardData(GSData data) : base(data) { }
            public long? Rank { get { return response.GetNumber("rank"); } }
            public string UserId { get { return response.GetString("userId"); } }
            public string UserName { get { return response.GetString("userName"); } }
            public string Country { get { return response.GetString("country"); } }
            public GSData ExternalIds { get { return response.GetObject("externalIds"); } }
        }
    }

    public class AroundMeLeaderboardResponse : GSTypedResponse
    {
        public AroundMeLeaderboardResponse(GSData data) : base(data) { }
        public string LeaderboardShortCode { get { return response.GetString("leaderboardShortCode"); } }
        public GSEnumerable<_LeaderboardData> Data
        {
            get { return new GSEnumerable<_LeaderboardData>(response.GetObjectList("data"), (data) => new _LeaderboardData(data)); }
        }

        public class _LeaderboardData : LeaderboardDataResponse._LeaderboardData
        {
            public _LeaderboardData(GSData data) : base(data) { }
        }
    }
}

// The game's generated classes import these SDK namespaces but use no name from them.
namespace GameSparks.Api.Messages { internal static class NamespaceMarker { } }
namespace GameSparks.Script { internal static class NamespaceMarker { } }
