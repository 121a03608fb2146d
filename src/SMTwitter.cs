using System;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

/// <summary>
/// Twitter sign-in. There is no Twitter SDK in this build: it signs in the local user
/// (SMLocalLoggerInner; GAME_TWITTER_USER names the user).
/// </summary>
public class SMTwitter : SMLocalLoggerInner<SMTwitter> {

	public string CONSUMER_KEY;
	public string CONSUMER_SECRET;

	protected override string USER_ENV_VAR { get { return "GAME_TWITTER_USER"; } }

	public override string CognitoProviderName()
	{
		return "api.twitter.com";
	}

	public override Action<Action<AuthenticationResponse>> GSAuthCall(bool doNotLink)
	{
		TwitterConnectRequest req = new TwitterConnectRequest()
			.SetDoNotLinkToCurrentPlayer(doNotLink)
			.SetSwitchIfPossible(doNotLink)
			.SetAccessToken(CognitoToken());

		return req.Send;
	}

	public string UserId()
	{
		return SMUserId();
	}

	/// <summary>Without the SDK the tweet is only logged.</summary>
	public void Tweet(string text)
	{
		Debug.Log("Tweet: " + text);
	}
}
