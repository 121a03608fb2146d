using System;
using GameSparks.Api.Responses;

/// <summary>
/// One social sign-in provider (Facebook, Twitter, Google Play, test): init/login/logout with their
/// events, its state, the user id, the login (provider name and token) the cloud identity is linked
/// with, and the backend authentication request.
/// </summary>
public interface ISMLoggerInner {
	event Action<ISMLoggerInner> OnInited;
	event Action<ISMLoggerInner> OnLogin;
	event Action<ISMLoggerInner> OnLogout;

	void Init();
	void Login();
	void Logout();
	bool IsLoggedIn();
	bool NotLoggedIn();
	bool IsAvailable();
	string Name();
	string SMUserId();
	string CognitoProviderName();
	string CognitoToken();
	string DebugLoginStatus();
	Action<Action<AuthenticationResponse>> GSAuthCall(bool doNotLink);
}
