using System;
using UnityEngine;

/// <summary>
/// Sign-in for a provider whose SDK is not in this build (Twitter, Google Play, test): logging in
/// signs in the local user of this device, its id from the environment variable USER_ENV_VAR, else a
/// local test user. The session is kept in PlayerPrefs, so it survives a restart as the SDKs' do.
/// </summary>
public abstract class SMLocalLoggerInner<T> : SMLoggerInner<T> where T : MonoBehaviour {

	protected abstract string USER_ENV_VAR { get; }

	private string UserIdKey { get { return "SM::" + Name() + "::UserId"; } }

	protected override void _Init()
	{
		OnInit();
	}

	protected override void _Login()
	{
		string userId = Environment.GetEnvironmentVariable(USER_ENV_VAR);
		PlayerPrefs.SetString(UserIdKey, string.IsNullOrEmpty(userId) ? "local-player" : userId);
		PlayerPrefs.Save();
		OnLoginCallback();
	}

	protected override void _Logout()
	{
		PlayerPrefs.DeleteKey(UserIdKey);
		PlayerPrefs.Save();
	}

	protected override bool _IsLoggedIn()
	{
		return PlayerPrefs.HasKey(UserIdKey);
	}

	public override string SMUserId()
	{
		return IsLoggedIn() ? PlayerPrefs.GetString(UserIdKey) : null;
	}

	/// <summary>The local user's token: it stands for the user to the cloud identity and the backend.</summary>
	public override string CognitoToken()
	{
		return IsLoggedIn() ? "local-" + Name().ToLower() + "-" + SMUserId() : null;
	}

	public override string DebugLoginStatus()
	{
		return String.Format("{0} ID: '{1}'\n{0} Token: '{2}'", Name(), SMUserId(), CognitoToken());
	}

	public override bool IsAvailable()
	{
		return true;
	}
}
