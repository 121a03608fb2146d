using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

/// <summary>
/// Sign-in provider for test builds: signs in the local test user (SMLocalLoggerInner; GAME_TEST_USER
/// names the user) and authenticates with the backend as this device.
/// </summary>
public class SMTestLoggerInner : SMLocalLoggerInner<SMTestLoggerInner> {

	protected override string USER_ENV_VAR { get { return "GAME_TEST_USER"; } }

	public override string CognitoProviderName()
	{
		return "test";
	}

	public override Action<Action<AuthenticationResponse>> GSAuthCall(bool doNotLink)
	{
		return new DeviceAuthenticationRequest().Send;
	}

	public override bool IsAvailable()
	{
		return SMApplicationHelper.IsTestBuild();
	}
}
