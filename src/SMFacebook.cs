/*
 * Adapts the Facebook SDK to the SMLoggerInner login interface: init, login, logout and status
 * pass straight to FB, and the access token serves both Cognito and a GameSparks Facebook connect
 * request.
 */
#pragma warning disable 649
using System;
using UnityEngine;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class SMFacebook : SMLoggerInner<SMFacebook> {

	private SMFacebook()
	{
	}

	protected override void _Init()
	{
		FB.Init(OnInit);
	}

	protected override void _Login()
	{
		FB.Login("public_profile,email,user_friends", (FBResult result) => {
			Debug.Log(result);
			// OnLoginCallback runs whatever the login result; the result is only logged.
			OnLoginCallback();
		});
	}

	protected override void _Logout()
	{
		FB.Logout();
	}

	protected override bool _IsLoggedIn()
	{
		return FB.IsLoggedIn;
	}

	public override string SMUserId()
	{
		return FB.UserId;
	}

	public override string CognitoToken()
	{
		return AccessToken();
	}

	public override string CognitoProviderName()
	{
		return "graph.facebook.com";
	}

	public override Action<Action<AuthenticationResponse>> GSAuthCall(bool doNotLink)
	{
		return GSAuthCall(AccessToken(), doNotLink);
	}

	public static Action<Action<AuthenticationResponse>> GSAuthCall(string accessToken, bool doNotLink) {
		
		FacebookConnectRequest req = new FacebookConnectRequest()
			.SetDoNotLinkToCurrentPlayer(doNotLink)
			.SetSwitchIfPossible(doNotLink)
			.SetAccessToken(accessToken);

		// Returns the request's Send method unsent, so the caller chooses when to send and
		// supplies the response handler; doNotLink also turns on switching to an existing player.
		return req.Send;
	}

	public override string DebugLoginStatus()
	{
		return String.Format("FBID: '{0}'\nFB Access Token: '{1}'", FB.UserId, FB.AccessToken);
	}

	public override bool IsAvailable()
	{
		return true;
	}

	public string AccessToken()
	{
		return FB.AccessToken;
	}
}
