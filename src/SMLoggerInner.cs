using System;
using UnityEngine;
using GameSparks.Api.Responses;

/// <summary>
/// Template for a sign-in provider: the public calls run the provider's _Init/_Login/_Logout and the
/// provider reports back through OnInit and OnLoginCallback, which raise the events.
/// </summary>
public abstract class SMLoggerInner<T> : Singleton<T>, ISMLoggerInner where T : MonoBehaviour {

	public event Action<ISMLoggerInner> OnInited;
	public event Action<ISMLoggerInner> OnLogin;
	public event Action<ISMLoggerInner> OnLogout;

	protected abstract void _Init();
	protected abstract void _Login();
	protected abstract void _Logout();
	protected abstract bool _IsLoggedIn();

	public abstract string SMUserId();
	public abstract string CognitoToken();
	public abstract string CognitoProviderName();
	public abstract Action<Action<AuthenticationResponse>> GSAuthCall(bool doNotLink);
	public abstract string DebugLoginStatus();
	public abstract bool IsAvailable();

	public void Init()
	{
		_Init();
	}

	public void Login()
	{
		_Login();
	}

	/// <summary>OnLogout is raised only when a signed-in user signs out.</summary>
	public void Logout()
	{
		bool wasLoggedIn = IsLoggedIn();
		_Logout();
		if (wasLoggedIn && OnLogout != null) {
			OnLogout(this);
		}
	}

	public bool IsLoggedIn()
	{
		return _IsLoggedIn();
	}

	public bool NotLoggedIn()
	{
		return !IsLoggedIn();
	}

	/// <summary>The provider's name: its class name without the SM prefix ("Facebook", "Twitter", "GooglePlay").</summary>
	public string Name()
	{
		return GetType().Name.Substring(2);
	}

	protected void OnInit()
	{
		if (OnInited != null) {
			OnInited(this);
		}
	}

	/// <summary>Called when the provider answers a login, whether or not it signed the user in.</summary>
	protected void OnLoginCallback()
	{
		if (OnLogin != null) {
			OnLogin(this);
		}
	}
}
