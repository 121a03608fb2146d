/*
 * Connects the game to AWS through one shared instance. It builds Cognito credentials for the
 * identity pool mapped to the app's bundle identifier, then lazily creates S3, Cognito Sync,
 * Lambda and SNS clients that all sign with those credentials. refreshCredentials copies logins
 * from the social login helpers into the credentials and fetches credentials asynchronously,
 * retrying once if the first attempt fails. It then synchronizes the requested datasets before
 * reporting a state through the stored callback. The unlink methods detach a login from a
 * conflicting Cognito identity so addLogin can retry, and Logout drops the credentials and every
 * client so they are rebuilt on next use.
 */
using System;
using Amazon.CognitoIdentity;
using Amazon;
using System.Collections.Generic;
using UnityEngine;
using Amazon.CognitoSync.SyncManager;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.Lambda;
using Amazon.Lambda.Model;
using Amazon.Util;
using Amazon.Runtime;
using System.IO;
using System.Linq;
using Amazon.SimpleNotificationService;
using Amazon.SimpleNotificationService.Model;
using WelnoRo;

public class AWSBridge : Singleton<AWSBridge>
{
	protected AWSBridge() : base() {}

	#region Fields

	/// <summary>
	/// Per-app AWS settings: the Cognito identity pool, the SNS platform application ARNs for
	/// Android and iOS, and the sender id passed to the Android push registration plugin.
	/// </summary>
	class AWSDeets {
		public string identityPoolId;
		public string androidPlatformApplicationArn;
		public string iOSPlatformApplicationArn;
		public string googleConsoleProjectId;
	}

	public static readonly string BUCKET_NAME = "freeracing-us";
	public static readonly RegionEndpoint COGNITO_REGION = RegionEndpoint.USEast1;
	public static readonly RegionEndpoint S3_REGION = RegionEndpoint.USEast1;
	public static readonly RegionEndpoint SNS_REGION = RegionEndpoint.USEast1;

	private AWSDeets _appDeets;
	private TimeSpan _timeout;
	private CognitoAWSCredentials _credentials;
	private AmazonS3Client _s3Client;
	private CognitoSyncManager _syncManager;
	private AmazonLambdaClient _lambdaClient;
	private IAmazonSimpleNotificationService _snsClient;
	private string _userId;

	/// <summary>
	/// Resolved once from APP_POOL_MAP by bundle identifier and then cached; a bundle identifier
	/// missing from the map makes the dictionary indexer throw KeyNotFoundException.
	/// </summary>
	AWSDeets appDeets { get {
		return this._appDeets = this._appDeets ?? this.APP_POOL_MAP[SMApplicationHelper.BundleIdentifier()];
	} }
	/// <summary>
	/// Request timeout shared by every client below, built from ConfigFramework.GLOBAL_TIMEOUT_SECS
	/// read as whole seconds.
	/// </summary>
	TimeSpan timeout { get {
		return SMUtils.IfNull(ref this._timeout, () => TimeSpan.FromSeconds((int)ConfigFramework.GLOBAL_TIMEOUT_SECS), true, false);
	} }

	/// <summary>
	/// Keyed by bundle identifier, so the regular build and the test build get separate identity
	/// pools and SNS applications; the test entry's iOS ARN targets the APNS sandbox.
	/// </summary>
	Dictionary<string, AWSDeets> APP_POOL_MAP = new Dictionary<string, AWSDeets> {
		{ "com.welnoro.freeracing", new AWSDeets {
			identityPoolId = "YOUR_IDENTITY_POOL_ID",
			androidPlatformApplicationArn = "arn:aws:sns:us-east-1:YOUR_ACCOUNT_ID:app/GCM/com.welnoro.freeracing",
			iOSPlatformApplicationArn = "arn:aws:sns:us-east-1:YOUR_ACCOUNT_ID:app/APNS/com.welnoro.freeracing",
			googleConsoleProjectId = "YOUR_GCM_SENDER_ID",
		} },
		{ "com.welnoro.freeracing.test", new AWSDeets {
			identityPoolId = "YOUR_TEST_IDENTITY_POOL_ID",
			androidPlatformApplicationArn = "arn:aws:sns:us-east-1:YOUR_ACCOUNT_ID:app/GCM/com.welnoro.freeracing.test",
			iOSPlatformApplicationArn = "arn:aws:sns:us-east-1:YOUR_ACCOUNT_ID:app/APNS_SANDBOX/com.welnoro.freeracing.test",
			googleConsoleProjectId = "YOUR_TEST_GCM_SENDER_ID",
		} },
	};

	/// <summary>
	/// Exception messages from a ResourceConflictException that shouldUnlink treats as an identity
	/// conflict it can resolve by unlinking.
	/// </summary>
	List<string> messages = new List<string> {
		"Cannot merge these identities." // occurs when '''AWSBridge.addLogin''' is called with an account that's linked to a different Cognito identity
		,"Cannot link these logins."
	};

	#region credentials

	/// <summary>
	/// Created on first access; the Cognito Identity and STS clients it uses are given anonymous
	/// credentials because they are the clients that obtain the real credentials.
	/// </summary>
	public CognitoAWSCredentials credentials { get {
		return this._credentials = this._credentials ?? new CognitoAWSCredentials((string)null, this.appDeets.identityPoolId, (string)null, (string)null,
			new AmazonCognitoIdentityClient(new AnonymousAWSCredentials(), new AmazonCognitoIdentityConfig {
				Timeout = this.timeout,
				RegionEndpoint = COGNITO_REGION,
			}),
			new Amazon.SecurityToken.AmazonSecurityTokenServiceClient(new AnonymousAWSCredentials(), new Amazon.SecurityToken.AmazonSecurityTokenServiceConfig {
				Timeout = this.timeout,
				RegionEndpoint = COGNITO_REGION,
			}));
	} }
	/// <summary>
	/// Each client getter below creates its client on first use with the shared credentials and
	/// timeout, and Logout clears them all so they are rebuilt against new credentials.
	/// </summary>
	public AmazonS3Client s3Client { get {
		return this._s3Client = this._s3Client ?? new AmazonS3Client(this.credentials, new AmazonS3Config {
			Timeout = this.timeout,
			RegionEndpoint = S3_REGION,
		});
	} }
	public CognitoSyncManager syncManager { get {
		return this._syncManager = this._syncManager ?? new CognitoSyncManager(this.credentials, new Amazon.CognitoSync.AmazonCognitoSyncConfig {
			Timeout = this.timeout,
			RegionEndpoint = COGNITO_REGION,
		});
	} }
	public AmazonLambdaClient lambdaClient { get {
		return this._lambdaClient = this._lambdaClient ?? new AmazonLambdaClient(this.credentials, new Amazon.Lambda.AmazonLambdaConfig {
			Timeout = this.timeout,
			RegionEndpoint = COGNITO_REGION,
		});
	} }
	public IAmazonSimpleNotificationService SnsClient { get {
		return this._snsClient = this._snsClient ?? new AmazonSimpleNotificationServiceClient(this.credentials, SNS_REGION);
	} }

	public static string userId(){
		return Singleton<AWSBridge>.Instance._userId;
	}
		
	bool inited { get {
		return null != this._credentials;
	} }

	/// <summary>
	/// Counts as logged in only in the LOGGED_IN, REFRESHED or DID_NOTHING states with a user id
	/// recorded; INITIAL, INITIAL_RETRY and FAIL all count as logged out.
	/// </summary>
	public static bool IsLoggedIn() {
		return (Singleton<AWSBridge>.Instance.CUR_STATE == AWSBridgeState.LOGGED_IN || Singleton<AWSBridge>.Instance.CUR_STATE == AWSBridgeState.REFRESHED || Singleton<AWSBridge>.Instance.CUR_STATE == AWSBridgeState.DID_NOTHING ) 
			&& null != Singleton<AWSBridge>.Instance.credentials && null != Singleton<AWSBridge>.Instance._userId;
	}
	/// <summary>
	/// Clears the cached Cognito credentials, resets the state to INITIAL and nulls every lazily
	/// built client and the user id; does nothing when not logged in.
	/// </summary>
	public void Logout() {
		if(IsLoggedIn()){
			((RefreshingAWSCredentials)this.credentials).ClearCredentials();
			this.CUR_STATE = AWSBridgeState.INITIAL;
			this._credentials = null;
			this._s3Client = null;
			this._syncManager = null;
			this._lambdaClient = null;
			this._snsClient = null;
			this._userId = null;
		}
	}

	#endregion credentials

	#endregion Fields

	#region functions

	/// <summary>
	/// Callback and dataset types are stored in fields because CredentialsCallback reads them later
	/// and passes them back in here when it retries.
	/// </summary>
	public void refreshCredentials(Action<AWSBridgeState> callback, List<Type> datasetTypes) {
		this._datasetTypes = datasetTypes;
		this._refreshCredsCallback = callback;
		// Starting from "not logged in" forces a credential fetch even when no social login
		// changed.
		bool hasNewLogin = !AWSBridge.IsLoggedIn();
			
		// Adds the token of every provider that is logged in but not yet on the credentials and
		// removes providers that have logged out; an exception for one provider is logged and the
		// rest are still processed.
		SocialHelper.getInstance().iterLoggerInners(smLoggerInner => {
			try {
				var providerName = smLoggerInner.CognitoProviderName();
				var token = smLoggerInner.CognitoToken();
				if (smLoggerInner.IsLoggedIn() && !this.credentials.HasLogin(providerName, token)) {
					this.credentials.AddLogin(providerName, token);
					hasNewLogin = true;
				} else if (smLoggerInner.NotLoggedIn() && this.credentials.HasLogin(providerName, (string)null)) {
					this.credentials.RemoveLogin(providerName);
					hasNewLogin = true;
				}
			} catch (Exception e) {
				Debug.LogException(e);
			}
		});

		if (hasNewLogin) {
			// might be logging into AWS as a different user, so log out as just in case
			if(AWSBridge.IsLoggedIn()){
				// Dropping back to INITIAL both makes IsLoggedIn false during the fetch and
				// enables the single retry in CredentialsCallback if the fetch fails.
				this.CUR_STATE = AWSBridgeState.INITIAL;
			}
			Debug.Log("Calling GetCredentials");
			this.credentials.GetCredentialsAsync(CredentialsCallback);
		} else {
			// No login changed and the user is already logged in, so the existing credentials are
			// kept and the callback fires at once.
			this.callCredentialsCallback(AWSBridgeState.DID_NOTHING);
		}
	}

	/// <summary>
	/// Receives the result of GetCredentialsAsync started in refreshCredentials.
	/// </summary>
	void CredentialsCallback(AmazonCognitoIdentityResult<ImmutableCredentials> result) {
		Debug.Log("In CredentialsCallback");
		if (null != result.Exception) {
			Debug.LogException(result.Exception);
			// Only one retry happens: the retry runs in INITIAL_RETRY, refreshCredentials leaves
			// that state unchanged because IsLoggedIn is false, so a second failure lands in the
			// else branch and reports FAIL.
			if (AWSBridgeState.INITIAL == this.CUR_STATE) {
				this.CUR_STATE = AWSBridgeState.INITIAL_RETRY;
				this.credentials.Clear(); // HACK: try to ensure that we don't keep getting the "Logins don't match" error
				SocialHelper.getInstance().Logout(); // maybe we have some incorrect logins stored
				this.refreshCredentials(this._refreshCredsCallback, this._datasetTypes);
			} else {
				this.callCredentialsCallback(AWSBridgeState.FAIL);
			}
			return;
		}

		// The state and user id must be set before the dataset loop, because OpenOrCreateDataset
		// returns null unless IsLoggedIn is true.
		this.CUR_STATE = AWSBridgeState.LOGGED_IN;
		this._userId = this.credentials.GetIdentityId();

		var numDatasets = this._datasetTypes.Count();
		// With no dataset types or no provider logins there is nothing to synchronize, so the
		// callback reports LOGGED_IN immediately.
		if (0 == numDatasets || 0 == this.credentials.LoginsCount) {
			callCredentialsCallback(AWSBridgeState.LOGGED_IN);
			return;
		}

		// Declared as null first so the lambdas can refer to themselves when unsubscribing.
		EventHandler<SyncSuccessEvent> afterSync = null;
		EventHandler<SyncFailureEvent> afterSyncFail = null;
		// The handlers remove themselves from each dataset, so a later sync does not decrement the
		// shared counter again. The callback fires only after every dataset has finished syncing.
		Action<Dataset> onSyncDone = dataset => {
			dataset.OnSyncSuccess -= afterSync;
			dataset.OnSyncFailure -= afterSyncFail;
			// multithread safe, because all callbacks are queued and run one at a time
			--numDatasets;
			if (0 == numDatasets) {
				callCredentialsCallback(AWSBridgeState.REFRESHED);
			}
		};
		afterSync = (sender, e) => { // need to be able to refer to this event handler
			onSyncDone(sender as Dataset);
		};
		afterSyncFail = (sender, e) => {
			onSyncDone(sender as Dataset);
		};
		// Example: three dataset types start numDatasets at 3; each success or failure decrements
		// it once, and the third completion reports REFRESHED.
		foreach (var datasetType in this._datasetTypes) {
			var dataset = OpenOrCreateDataset(datasetType);
			dataset.OnSyncSuccess += afterSync;
			dataset.OnSyncFailure += afterSyncFail;
			dataset.Synchronize();
		}
	}

	// will be called once credentials are synced, even if sync failed
	void callCredentialsCallback(AWSBridgeState state) {
		// Records the reported state before handing it to the stored callback through
		// SMUtils.CallCallback.
		this.CUR_STATE = state;
		SMUtils.CallCallback(ref this._refreshCredsCallback, state);
	}

	/// <summary>
	/// Returns null unless logged in with at least one provider login; the dataset is named by the
	/// type's simple name, without its namespace.
	/// </summary>
	public Dataset OpenOrCreateDataset(System.Type t) {
		Dataset d = null;
		if(IsLoggedIn() && this.credentials.LoginsCount > 0) {
			d = this.syncManager.OpenOrCreateDataset(t.Name);
		}
		return d;
	}

	/// <summary>
	/// Adds the login and asks Cognito for the identity id; on a recognised conflict, shouldUnlink
	/// runs the unlinks and this method calls itself again with the same arguments once they
	/// finish.
	/// </summary>
	public void addLogin(CognitoAWSCredentials creds, string account, string token, System.Action callback) {
		Debug.Log("querying for "+account);
		creds.AddLogin(account, token);
		creds.GetIdentityIdAsync(response => {
			if(!this.shouldUnlink(creds, response, account, token, () => {
				this.addLogin(creds, account, token, callback);
			})) {
				Debug.Log(response.Response);
				callback();
			}
		});
	}

	// unlink and delete a cached identity
	bool shouldUnlink(CognitoAWSCredentials creds, AmazonCognitoIdentityResult<string> identResponse, 
		string account, string token, System.Action callback) {
		// Matches only the exact ResourceConflictException type, not subclasses, and only the
		// messages listed in messages.
		var res = identResponse.Exception != null && identResponse.Exception.GetType() == typeof(Amazon.CognitoIdentity.Model.ResourceConflictException)
			&& 	this.messages.Contains(identResponse.Exception.Message);
		Debug.Log(identResponse.Exception); // To debug exception
		if (res) {
			// both unlinks are async, so use a callback counter
			var count = 2;
			// Counts down the two unlinks started below and calls the retry callback only when
			// both have reported back.
			var callback0 = new Action(() => { 
				--count;
				if (count == 0) {
					callback();
				}
			});

			// Removed first so the login being added does not stay on these credentials while they
			// are unlinked.
			creds.RemoveLogin(account);
			this.unlinkWithCreds(creds, account, token, callback0);

			this.unlink(account, token, callback0);
		}
		return res;
	}

	// unlink an account from a Cognito identity and create a new identity
	void unlinkWithCreds(CognitoAWSCredentials creds, string account, string token, Action callback = null) {
		// UnlinkIdentityRequest needs the logins as a dictionary, so the current logins enumerator
		// is copied into one.
		var logins = new Dictionary<string, string>(); // fake an identResponse param
		var currentLogins = creds.CurrentLogins;
		while (currentLogins.MoveNext()) {
			logins.Add(currentLogins.Current.Key, currentLogins.Current.Value);
		}
		this.unlink(creds, logins, account, callback);
	}

    // unlink an account from a Cognito identity and create a new identity
    public void unlink(string account, string token, Action callback = null) {
		Debug.Log("Running an unlink in AWSBridge from "+account);
		// create new blank credentials
		var creds = new CognitoAWSCredentials(appDeets.identityPoolId, Amazon.RegionEndpoint.USEast1);
		// set the logins we want to unlink
		creds.AddLogin(account, token);
		// After the unlink, the login is added again and the identity id is requested so Cognito
		// attaches the account to a new identity before the callback runs.
		this.unlink(creds, new Dictionary<string, string>{{account,token}}, account, () => {
			creds.AddLogin(account, token);
			// grab the new identity
			creds.GetIdentityIdAsync(identResponse => {
				Debug.Log(string.Format("New identity connected to '{0}' is '{1}'", account, identResponse.Response));
				SMUtils.CallCallback(ref callback);
			});
		});
	}

	// unlink an account from a Cognito identity and create a new identity
	void unlink(CognitoAWSCredentials creds, Dictionary<string, string> logins, string account, Action callback = null) {
		// get the account's cached identity
		creds.GetIdentityIdAsync(identResponse => {
			// The identity id is fetched first because UnlinkIdentityRequest requires it alongside
			// the logins and the provider to remove.
			var identity = identResponse.Response;
			Debug.Log(string.Format("Unlinking '{0}' from '{1}'", account, identity));
			// unlink from Cognito identity
			new AmazonCognitoIdentityClient(creds, Amazon.RegionEndpoint.USEast1).UnlinkIdentityAsync(new Amazon.CognitoIdentity.Model.UnlinkIdentityRequest {
				IdentityId = identity,
				Logins = logins, // required
				LoginsToRemove = new List<string>{ account },
			}, unlinkResponse => {
				// The callback runs whatever the unlink response was, including an error.
				Debug.Log(unlinkResponse);
				SMUtils.CallCallback(ref callback);
			});
		});
	}

	/// convenience function
	public static byte[] ReadAllBytes(BinaryReader reader) {
		// Reads in 4096-byte chunks until Read returns 0; for example, a 10000-byte stream is read
		// as 4096, 4096 and 1808 bytes.
		const int bufferSize = 4096;
		using (var ms = new MemoryStream()) {
			byte[] buffer = new byte[bufferSize];
			int count;
			while ((count = reader.Read(buffer, 0, buffer.Length)) != 0)
				ms.Write(buffer, 0, count);
			return ms.ToArray();
		}
	}

	// upload a file stored locally to S3 with the given relative file path
	public void uploadToS3(string srcPath, string uploadPath, Action<bool> callback) {
		try { 
			srcPath = SMFileLoader.GetSaveDataPath(srcPath);
			// The stream stays open for the asynchronous post and is disposed in its completion
			// handler.
			var fileStream = new FileStream(srcPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
			var request = new PostObjectRequest
			{
				Key = uploadPath,
				Bucket = BUCKET_NAME,
				InputStream = fileStream,
			};
			// Success means the response has no exception; if opening the file throws an
			// IOException, the callback instead gets false synchronously before any request is
			// made.
			this.s3Client.PostObjectAsync(request, result =>{
				var wasSuccessful = null == result.Exception;
				fileStream.Dispose();
				callback(wasSuccessful);
				callback = null; // in case someone tries to call the callback again
			});
		} catch (IOException e) {
			Debug.LogException(e);
			callback(false);
		}
	}

	/// <summary>
	/// Sends the serialized payload as a synchronous RequestResponse invocation and deserializes
	/// the returned payload stream into T.
	/// </summary>
	public void InvokeLambda<T>(string functionName, object payload, Action<T> callback) {
		var req = new InvokeRequest {
			FunctionName = functionName,
			InvocationType = InvocationType.RequestResponse,
			PayloadStream = AWSSDKUtils.GenerateMemoryStreamFromString(SMUtils.SerializeToString(payload)),
		};
		Singleton<AWSBridge>.Instance.lambdaClient.InvokeFunction(req, result => {
			if (null != result.Exception) {
				Debug.LogException(result.Exception);
				// On failure the callback gets default(T), which is null for reference types and
				// zero for numbers.
				callback(default(T));
			} else {
				callback(SMUtils.DeserializeJSONStreamToT<T>(result.Response.Payload));
			}
		});
	}

	#endregion functions

	#region callbacks

	private Action<AWSBridgeState> _refreshCredsCallback;
	private List<Type> _datasetTypes; // type parameters for `OpenOrCreateDataset`
	/// <summary>
	/// INITIAL is the start and post-logout state, INITIAL_RETRY marks the single retry, LOGGED_IN,
	/// REFRESHED and DID_NOTHING are the logged-in results, and FAIL follows a failed retry or a
	/// failure outside INITIAL.
	/// </summary>
	public enum AWSBridgeState {
		INITIAL,
		INITIAL_RETRY,
		LOGGED_IN,
		DID_NOTHING,
		REFRESHED,
		FAIL,
	}
	private AWSBridgeState CUR_STATE = AWSBridgeState.INITIAL;

	#endregion callbacks

	#region SNS

	const string CLASS_NAME = "com.amazonaws.unity.AWSUnityGCMWrapper";

	public void RegisterDevice()
	{
		// Without a sender id the device registration plugin cannot be called, so registration
		// stops here.
		if (string.IsNullOrEmpty(this.appDeets.googleConsoleProjectId)) {
			Debug.Log("sender id is null");
			return;
		}
		// Gets a registration id from the Android plugin and registers it as an SNS endpoint under
		// the Android platform application; an empty id stops the process.
		RegisterOnDevice(regId => {
			if (string.IsNullOrEmpty(regId))
				return;

			Debug.Log(string.Format("Your registration Id is = {0}", regId));
			this.CreatePlatformEndpoint(regId, this.appDeets.androidPlatformApplicationArn);
		}, this.appDeets.googleConsoleProjectId);
	}

	void CheckForDeviceToken()
	{
	}

	private string _endpointArn;

	// Create the platform endpoint
	void CreatePlatformEndpoint(string deviceToken, string platformArn)
	{
		// On success the endpoint ARN is kept so UnregisterDevice can delete it; on error the
		// previous value is left unchanged.
		this.SnsClient.CreatePlatformEndpointAsync(new CreatePlatformEndpointRequest { Token = deviceToken, PlatformApplicationArn = platformArn },
			resultObject => {
				if (null != resultObject.Exception) {
					Debug.Log(resultObject.Exception);
					return;
				}
				CreatePlatformEndpointResponse result = resultObject.Response;

				this._endpointArn = result.EndpointArn;
			});
	}

	// On app exit, we may have to clean the endpoint if we don't want to receive any further notifications.
	void UnregisterDevice() {
		// Only deletes an endpoint that CreatePlatformEndpoint recorded.
		if (!string.IsNullOrEmpty(this._endpointArn))
		{
			this.SnsClient.DeleteEndpointAsync(new DeleteEndpointRequest{ EndpointArn = this._endpointArn }, resultObject => {
				if (null == resultObject.Exception) {
					Debug.Log("Deleted the endpoint. You will not get any new notifications");
				}
			});
		}
	}

	/// <summary>
	/// Calls the Java plugin synchronously, so the callback runs before this method returns. Sender
	/// ids are joined with commas, as "a,b" for two ids.
	/// </summary>
	public static void RegisterOnDevice(System.Action<string> OnRegisterCallback, params string[] senderId)
	{
		using (var pluginClass = new AndroidJavaClass(CLASS_NAME))
		{
			var cs = string.Join(",", senderId);
			string regId = pluginClass.CallStatic<string>("register", cs);
			Debug.Log("regId = " + regId);
			if (null != OnRegisterCallback) {
				OnRegisterCallback(regId);
			}
		}
	}

	public static void UnregisterOnDevice() {
		// The Java plugin exists only on Android, so other platforms skip the call.
		if (RuntimePlatform.Android == Application.platform) {
			using (var pluginClass = new AndroidJavaClass(CLASS_NAME))
			{
				pluginClass.CallStatic("unregister");
			}
		}
	}
		
	#endregion SNS
}
