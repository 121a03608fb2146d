/*
 * Adapts the Facebook SDK to the shared login base class, supplying init, login, logout and status
 * calls plus the values other identity services need. The access token doubles as the
 * identity-provider token. GSAuthCall wraps that token in a GameSparks Facebook connect request,
 * which is sent only when the returned action is invoked.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using System;
using GameSparks.Api.Responses;

public class SMFacebook : SMLoggerInner<SMFacebook>
{
    private SMFacebook() { }

    protected override void _Init()
    {
        FB.Init (OnInit, null, null);
    }

    protected override void _Login()
    {
        // Requests profile, email and friends permissions. OnLoginCallback runs after every
        // result, whether success or cancel, and the result itself is only logged.
        FB.Login("public_profile,email,user_friends", (FBResult result) => {
            Debug.Log(result);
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


    public override Action<Action<GameSparks.Api.Responses.AuthenticationResponse>> GSAuthCall(bool doNotLink)
    {
        return GSAuthCall(AccessToken(), doNotLink); 
    }

    /// <summary>
    /// The request is built immediately, so the token is captured at this point. doNotLink drives
    /// both the do-not-link and switch-if-possible flags, so true means authenticate without
    /// linking and switch to an existing player when possible.
    /// </summary>
    public static Action<Action<GameSparks.Api.Responses.AuthenticationResponse>> GSAuthCall(string accessToken, bool doNotLink)
    {
        GameSparks.Api.Requests.FacebookConnectRequest request = new GameSparks.Api.Requests.FacebookConnectRequest();
        request.SetDoNotLinkToCurrentPlayer(doNotLink);
        request.SetSwitchIfPossible(doNotLink);
        request.SetAccessToken(accessToken);
        return (useCustomAuth) => request.Send(useCustomAuth);
    }

    public override string DebugLoginStatus()
    {
        return string.Format ("FBID: '{0}'\nFB Access Token: '{1}'", FB.UserId, FB.AccessToken);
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
