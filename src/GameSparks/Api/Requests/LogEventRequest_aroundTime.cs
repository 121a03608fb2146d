/*
 * Builds a GameSparks LogEventRequest with the event key "aroundTime". The four Set_ methods each
 * add one event attribute (leaderboard code, time, count, cognito id) and return the request for
 * chaining. The reply stays a plain LogEventResponse, with no typed leaderboard class.
 */
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
	/// <summary>
	/// Cloud-code event "aroundTime": the rows of a leaderboard around a given time, returned in
	/// the reply's scriptData "data".
	/// </summary>
	public class LogEventRequest_aroundTime : GSTypedRequest<LogEventRequest_aroundTime, LogEventResponse>
	{
		public LogEventRequest_aroundTime() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "aroundTime");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse(response);
		}
		
		public LogEventRequest_aroundTime Set_leaderboardShortCode(string value)
		{
			request.AddString("leaderboardShortCode", value);
			return this;
		}
		/// <summary>
		/// Takes a whole number, so a float race time has to be converted to leaderboard units
		/// before it is set.
		/// </summary>
		public LogEventRequest_aroundTime Set_time(long value)
		{
			request.AddNumber("time", value);
			return this;
		}
		public LogEventRequest_aroundTime Set_count(long value)
		{
			request.AddNumber("count", value);
			return this;
		}
		public LogEventRequest_aroundTime Set_cognitoId(string value)
		{
			request.AddString("cognitoId", value);
			return this;
		}
	}
}
