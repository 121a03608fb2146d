using System;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

/// <summary>
/// Google Play Games sign-in. There is no Google Play SDK in this build: it signs in the local user
/// (SMLocalLoggerInner; GAME_GOOGLE_PLAY_USER names the user), who has no profile picture.
/// </summary>
public class SMGooglePlay : SMLocalLoggerInner<SMGooglePlay> {

	protected override string USER_ENV_VAR { get { return "GAME_GOOGLE_PLAY_USER"; } }

	public override string CognitoProviderName()
	{
		return "accounts.google.com";
	}

	public override Action<Action<AuthenticationResponse>> GSAuthCall(bool doNotLink)
	{
		GooglePlayConnectRequest req = new GooglePlayConnectRequest()
			.SetDoNotLinkToCurrentPlayer(doNotLink)
			.SetSwitchIfPossible(doNotLink)
			.SetAccessToken(CognitoToken());

		return req.Send;
	}

	/// <summary>The local user has no picture, so there is no URL (the picture loader skips an empty one).</summary>
	public string ProfileImageURL(int size)
	{
		return null;
	}

	/// <summary>Without the SDK there is no achievements UI; the request is logged.</summary>
	public void ShowAchievements()
	{
		Debug.Log("Google Play achievements requested");
	}
}
