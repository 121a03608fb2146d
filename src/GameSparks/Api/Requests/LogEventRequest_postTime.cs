/*
 * Builds a GameSparks LogEventRequest with the event key "postTime". Each Set_ method adds one
 * attribute and returns the request, so a whole post is one chain: text values go through
 * AddString, and car tier and time go through AddNumber. BuildResponse gives back the plain
 * LogEventResponse.
 */
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
	/// <summary>
	/// Cloud-code event "postTime": posts a race time with the attributes its leaderboards are
	/// partitioned by.
	/// </summary>
	public class LogEventRequest_postTime : GSTypedRequest<LogEventRequest_postTime, LogEventResponse>
	{
		public LogEventRequest_postTime() : 
				base("LogEventRequest")
		{
			request.AddString("eventKey", "postTime");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse(response);
		}
		
		public LogEventRequest_postTime Set_cognitoId(string value)
		{
			request.AddString("cognitoId", value);
			return this;
		}
		public LogEventRequest_postTime Set_game(string value)
		{
			request.AddString("game", value);
			return this;
		}
		public LogEventRequest_postTime Set_country(string value)
		{
			request.AddString("country", value);
			return this;
		}
		public LogEventRequest_postTime Set_level(string value)
		{
			request.AddString("level", value);
			return this;
		}
		/// <summary>
		/// Sent as a number, unlike level and country, which are sent as strings.
		/// </summary>
		public LogEventRequest_postTime Set_carTier(long value)
		{
			request.AddNumber("carTier", value);
			return this;
		}
		/// <summary>
		/// Integer only, so a fractional race time must be converted to leaderboard units before it
		/// is set.
		/// </summary>
		public LogEventRequest_postTime Set_time(long value)
		{
			request.AddNumber("time", value);
			return this;
		}
		public LogEventRequest_postTime Set_gpImgUrl(string value)
		{
			request.AddString("gpImgUrl", value);
			return this;
		}
	}
}
