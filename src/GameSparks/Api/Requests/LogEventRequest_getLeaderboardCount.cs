using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
	/// <summary>
	/// Cloud-code event "getLeaderboardCount": the number of entries of a leaderboard, returned in
	/// the reply's scriptData "entryCount".
	/// </summary>
	public class LogEventRequest_getLeaderboardCount : GSTypedRequest<LogEventRequest_getLeaderboardCount, LogEventResponse>
	{
		public LogEventRequest_getLeaderboardCount() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "getLeaderboardCount");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse(response);
		}
		
		public LogEventRequest_getLeaderboardCount Set_leaderboardShortCode(string value)
		{
			request.AddString("leaderboardShortCode", value);
			return this;
		}
	}
}
