/*
 * Keeps one shared SocialHelper that registers the available social logins (Facebook, Twitter and
 * Google Play). It initialises them and turns their login state into GameSparks and AWS sessions.
 * Init hooks each logger inner's init, login and logout events, and each finished init or login
 * runs refreshCredentials. That refreshes AWS credentials and GameSparks authentication side by
 * side, reports once both succeed or either fails, and logs out on failure. GameSparks auth falls
 * back to device authentication when no social login is active, and social logins are sent one at
 * a time. Profile pictures are fetched by URL in coroutines and kept in a per-URL texture cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using GameSparks.Core;


public class SocialHelper {
    /// <summary>
    /// Lists every SocialPlatform value, including GAME_CENTER, which SMLoggerInners never
    /// registers.
    /// </summary>
    public static IEnumerable<SocialPlatform> AllSocialPlatforms() {
        return SMUtils.GetEnumValues<SocialPlatform>();
    }

    //
    // Singleton STUFF
    //

    private const string DEVAUTH_KEY = "SM::SocialHelper::DevAuth";

    private System.Action _OnTwitterLogin;

    private static SocialHelper _INSTANCE;

    Sprite _MyProfilePicCached;

    /// <summary>
    /// Created lazily by SMLoggerInners and holds only platforms whose logger inner reported itself
    /// available.
    /// </summary>
    private Dictionary<SocialPlatform, ISMLoggerInner> _SMLoggerInners;

    private bool _Inited;
    private bool _Initing;
    /// <summary>
    /// Static and cleared right after its single call in OnSMLogInnerInit, so it fires at most once
    /// per Init.
    /// </summary>
    private static Action _InitCallback;

    private bool _IsDevAuthed;
    private bool _IsSocialAuthed;

    /// <summary>
    /// Last token sent to GameSparks for each Cognito provider name. refreshGSCredentials
    /// re-authenticates only providers whose token is new or changed, and logout clears the map so
    /// every token is sent again.
    /// </summary>
    private Dictionary<string, string> GSLogins = new Dictionary<string, string>();

    /// <summary>
    /// Texture cache keyed by URL, filled and pruned by LoadPicture and _LoadPicture.
    /// </summary>
    private Dictionary<string,Texture2D> _CachedProfileTextures = new Dictionary<string, Texture2D>();


    #region Singleton stuff
    private SocialHelper() 
    {
    }

    private static string TWITTER_API_KEY = "YOUR_TWITTER_API_KEY";
    private static string TWITTER_API_SECRET = "YOUR_TWITTER_API_SECRET";

    static System.Object _lock = new System.Object();

    public event Action<ISMLoggerInner> OnLogin;

    /// <summary>
    /// Compares by delegate equality. A lambda written twice counts as a different callback, while
    /// the same method group on the same target matches.
    /// </summary>
    public bool OnLoginContainsCallback(Action<ISMLoggerInner> callback) {
        if(OnLogin != null) {
            foreach(Delegate del in OnLogin.GetInvocationList()) {
                if(del == (Delegate)callback) {
                    return true;
                }
            }
        }
        return false;
    }

    // Defaults to clearing previous set delegated.
    public void setLoginCallback(Action<ISMLoggerInner> callback, bool clearDelegate = true) {
        if (clearDelegate) {
            clearLoginCallback();
        }
        OnLogin += callback;
    }

    // Probably do not call this unless you know what you doing.
    public void clearLoginCallback() {
        OnLogin = null;
    }

    /// <summary>
    /// The lock makes the lazy creation happen once even if the first calls come from several
    /// threads.
    /// </summary>
    public static SocialHelper getInstance() 
    {
        lock (_lock)
        {
            if (_INSTANCE == null)
            {
                _INSTANCE = new SocialHelper();
            }
            return _INSTANCE;
        }
    }
    #endregion

    #region Live server

    public AccountDetailsResponse _GSAccountDetails { get; private set; }

    /// <summary>
    /// Falls back to Config.COUNTRY until refreshGSCredentials has stored a GameSparks
    /// account-details response.
    /// </summary>
    public string Country{ 
        get {
            return (_GSAccountDetails == null ) ? Config.COUNTRY : _GSAccountDetails.Location.Country;
        } 
    }
    /// <summary>
    /// Null until account details are loaded.
    /// </summary>
    public string GSUserId{ 
        get {
            return (_GSAccountDetails == null ) ? null : _GSAccountDetails.UserId;
        } 
    }

    #endregion

    /// <summary>
    /// First access sets the Twitter keys on SMTwitter and TwitterUser, then registers platforms.
    /// Both Twitter entries use the same key, so an available SMTwitter replaces SMTestLoggerInner,
    /// and the test inner stays only when SMTwitter is unavailable.
    /// </summary>
    private Dictionary<SocialPlatform, ISMLoggerInner> SMLoggerInners {
        get {
            if (_SMLoggerInners == null) {
                _SMLoggerInners = new Dictionary<SocialPlatform, ISMLoggerInner>();
                Singleton<SMTwitter>.Instance.CONSUMER_KEY = TWITTER_API_KEY;
                Singleton<SMTwitter>.Instance.CONSUMER_SECRET = TWITTER_API_SECRET;

                TwitterUser.TWITTER_API_KEY = TWITTER_API_KEY;
                TwitterUser.TWITTER_API_SECRET = TWITTER_API_SECRET;

                addPlatform(SocialPlatform.FACEBOOK, Singleton<SMFacebook>.Instance);

                addPlatform(SocialPlatform.TWITTER, Singleton<SMTestLoggerInner>.Instance);
                addPlatform(SocialPlatform.TWITTER, Singleton<SMTwitter>.Instance);

                addPlatform(SocialPlatform.GOOGLE_PLAY, Singleton<SMGooglePlay>.Instance);
            }
            return _SMLoggerInners;
        }
    }

    /// <summary>
    /// Stops at the first logger inner for which the callback returns true, in the order of the
    /// dictionary's values.
    /// </summary>
    public void iterLoggerInners(SuccessCallback callback) {
        foreach (ISMLoggerInner loggerInner in SMLoggerInners.Values) {
            bool success = callback(loggerInner);
            if (success) {
                break;
            }
        }
    }

    public void iterLoggerInners(Action<ISMLoggerInner> callback) {
        foreach (ISMLoggerInner loggerInner in SMLoggerInners.Values) {
            callback(loggerInner);
        }
    }

    public bool isMyLeaderboardRow(LeaderboardRow row) {
        return row._GameSparksId == GSUserId;
    }

    /// <summary>
    /// Returns null for any platform that was not registered, including one whose logger inner was
    /// unavailable.
    /// </summary>
    public ISMLoggerInner getLoggerInner(SocialPlatform platform) {
        if (SMLoggerInners.ContainsKey(platform)) {
            return SMLoggerInners[platform];
        } else {
            return null;
        }
    }

    /// <summary>
    /// Runs once: calls made while initialising or after init return without storing their
    /// callback. All event hooks are attached in the first loop before any Init call, so _ToInit is
    /// already final if an inner raises OnInited synchronously from Init.
    /// </summary>
    public void Init(Action callback) {
        if (_Inited || _Initing) {
            return;
        }

        _Initing = true;
        _InitCallback = callback;

        iterLoggerInners((loggerInner) =>
        {
            _ToInit++;
            loggerInner.OnInited += OnSMLogInnerInit;
            loggerInner.OnLogin += OnSMLogInnerLogin;
            loggerInner.OnLogout += OnSMLogInnerLogout;
        });

        iterLoggerInners((loggerInner) =>
        {
            loggerInner.Init();
        });
    }

    private void addPlatform(SocialPlatform platform, ISMLoggerInner smLoggerInner) {
        if (smLoggerInner.IsAvailable()) {
            SMLoggerInners[platform] = smLoggerInner;
        }
    }

    /// <summary>
    /// True when no platform is registered, since All over no items is true.
    /// </summary>
    public bool AllLoggedIn() {
        return SMLoggerInners.Values.All(smLoggerInner => smLoggerInner.IsLoggedIn());
    }

    /// <summary>
    /// False when no platform is registered.
    /// </summary>
    public bool IsLoggedIn() {
        return SMLoggerInners.Values.Any(smLoggerInner => smLoggerInner.IsLoggedIn());
    }

    // IF NOT INITIALIZED NOTHING WILL HAPPEN
    public void refreshCredentials(Action<bool> callback = null) {
        if (!_Inited) {
            return;
        }

        FacebookUser.Refresh();
        // TwitterUser.Refresh sets or clears TwitterUser.me from SMTwitter's login state.
        TwitterUser.Refresh();

        // One count per refresh below. Example: AWS succeeds (count 1, nothing happens), then
        // GameSparks succeeds (count 0), so the callback gets true and achievements are checked.
        // If AWS had failed first, completed is set and Logout runs, and the later GameSparks
        // result only decrements count.
        int count = 2;
        bool completed = false;

        Action<bool> afterRefreshes = (success) =>
        {
            count--;
            if (!completed) {
                if (count == 0 || !success) {
                    completed = true;
                    count = 0;

                    Action called = () =>
                    {
                        SMUtils.CallCallback(ref callback, success);
                    };

                    if (success) {
                        called();

                        OnlineProfile.getInstance().checkForAndShowAchievements();
                    } else {
                        Logout(called);
                    }
                }
            }
        };

        try {
            refreshAWSCredentials((state) =>
            {
                // FAIL, or no AWS login, counts as failure. The cloud profile is reloaded only
                // when the state is REFRESHED.
                bool success = state != AWSBridge.AWSBridgeState.FAIL && AWSBridge.IsLoggedIn();
                if ( success && state == AWSBridge.AWSBridgeState.REFRESHED) {
                    OnlineProfile.getInstance().refreshFromCloud();
                }
                afterRefreshes(success);
            });
        } catch (Exception ex) {
            Debug.LogException(ex);
            afterRefreshes(false);
        }

        try {
            refreshGSCredentials((success) =>
            {
                afterRefreshes(success);
            });
        } catch (Exception ex) {
            Debug.LogException(ex);
            afterRefreshes(false);
        }
    }

    /// <summary>
    /// The timeout handler passes FAIL to after, so a hanging AWS refresh still reports a state.
    /// </summary>
    private void refreshAWSCredentials(Action<AWSBridge.AWSBridgeState> after) {
        Singleton<NetworkController>.Instance.RunUnderTimeout(
            ConfigFramework.AWS_TIMEOUT_SECS,
            (Action<AWSBridge.AWSBridgeState> onFinishedWrapper) => {
            // Callback call within Timeout wrapper.
            Singleton<AWSBridge>.Instance.refreshCredentials(
                onFinishedWrapper, new List<Type>{typeof(OnlineProfile)});
        }, after, () => {
            after(AWSBridge.AWSBridgeState.FAIL);
        }, false,
            null, false, "refreshAWSCredentials");
    }

    /// <summary>
    /// Chooses between doing nothing, one device authentication, or one social login per provider
    /// whose token changed. Once those succeed, it loads the account details.
    /// </summary>
    private void refreshGSCredentials(Action<bool> after) {

        List<ISMLoggerInner> toAdd = new List<ISMLoggerInner>();
        bool isAuthed = false;

        iterLoggerInners((smLoggerInner)=>
            {
                // Logged-out inners are skipped. Any logged-in inner marks the user as socially
                // authenticated, even when its token is unchanged.
                if (smLoggerInner.NotLoggedIn()) {
                    return;
                }
                isAuthed = true;
                string providerName = smLoggerInner.CognitoProviderName();
                string token = smLoggerInner.CognitoToken();

                if (!GSLogins.ContainsKey(providerName) 
                    || GSLogins[providerName] != token )
                {
                    GSLogins[providerName] = token;
                    toAdd.Add(smLoggerInner);
                }
            });

        int count = toAdd.Count;

        // Device auth is used only when no social login is active and the GameSparks session is
        // not already device-authed. Example: with nobody logged in and no dev session, doDevAuth
        // is true. With a logged-in user whose tokens are unchanged, count is 0 and doDevAuth is
        // false, so after(true) runs at once.
        bool doDevAuth = !isAuthed && count == 0 && !GSIsDevAuthed();

        bool doRest = doDevAuth || 0 < count;
        if (!doRest) {
            after(true);
            return;
        }

        bool totalSuccess = true;



        // Called once per login attempt. It finishes after the device auth, after the last social
        // login, or on the first failure; that failure sets totalSuccess false, so later calls
        // return early.
        Action<bool> afterConnectRequest = (indSuccess)=>
        {
            if (!totalSuccess) {
                return;
            }
            count--;

            totalSuccess = totalSuccess && indSuccess;

            if (doDevAuth || count == 0 || !totalSuccess) {
                count = 0;

                if (!totalSuccess) {
                    after(false);
                } else {
                    try {
                        
                        Singleton<NetworkController>.Instance.RunUnderTimeout<AccountDetailsResponse>(
                            ConfigFramework.GLOBAL_TIMEOUT_SECS, (onFinishedWrapper)=>{
                            new AccountDetailsRequest().Send(onFinishedWrapper);
                        }, (AccountDetailsResponse response) =>
                        {
                            // Account details are stored only on success; on errors the earlier
                            // stored value stays.
                            bool success = !response.HasErrors;
                            if (response.HasErrors) {
                                
                                
                            } else {
                                _GSAccountDetails = response;
                            }
                            after(success);
                        }, () => { after(false); }, true, 
                            null, false, "GSAccountDetailsRequest");
                    } catch (Exception ex) {
                        Debug.LogException(ex);
                        after(false);
                    }
                }
            }
        };

        if (doDevAuth) {
            GSDevAuth(afterConnectRequest);
        } else {
            GSNextSocialLogin(toAdd.GetEnumerator(), afterConnectRequest);
        }
    }

    /// <summary>
    /// Logins run one after another, and the next starts only after the previous one succeeded. A
    /// failure therefore ends the chain, and afterConnectRequest sees it as the final call.
    /// </summary>
    private void GSNextSocialLogin(List<ISMLoggerInner>.Enumerator enumerator, Action<bool> afterConnectRequest) {
        if (enumerator.MoveNext()) {
            GSSocialLogin(enumerator.Current, (success) =>
                {
                    afterConnectRequest(success);
                    if (success) {
                        _IsSocialAuthed = true;

                        GSNextSocialLogin(enumerator, afterConnectRequest);
                    }
                });
        }
    }

    /// <summary>
    /// Success persists the dev-auth flag. Errors, a timeout and a throw all report false.
    /// </summary>
    private void GSDevAuth(Action<bool> afterConnectRequest) {
        try {
            Singleton<NetworkController>.Instance.RunUnderTimeout(ConfigFramework.GLOBAL_TIMEOUT_SECS,
                (onFinishedWrapper)=>{
                new DeviceAuthenticationRequest().Send(onFinishedWrapper);
            }, (AuthenticationResponse response) =>
            {
                if (response.HasErrors) {
                    
                } else {
                    GSSetDevAuthed(true);
                }
                afterConnectRequest(!response.HasErrors);
            }, () => {
                afterConnectRequest(false);
            }, false, 
            null, false, "GSDeviceAuthenticationRequest");
        } catch (Exception ex) {
            Debug.LogException(ex);
            afterConnectRequest(false);
        }
    }

    /// <summary>
    /// Ending the session clears both auth flags, then device authentication runs again so a
    /// GameSparks session remains. The callback runs whether that succeeds or not.
    /// </summary>
    private void GSLogout(Action callback) {
        new EndSessionRequest().Send((response) =>
            {
                GSSetDevAuthed(false);
                _IsSocialAuthed = false;
                Debug.Log(response.JSONString);

                GSDevAuth( (success) =>
                    {
                        SMUtils.CallCallback(ref callback);
                    });
            });
    }

    private void GSSocialLogin(ISMLoggerInner smLoggerInner, Action<bool> afterConnectRequest) {
        try {
            
            // doNotLink is true when the device was device-authed in an earlier run, when there is
            // no GameSparks session, or when the session has no user id.
            bool doNotLink = GSWasDevAuthed() || !GameSparks.Core.GS.Authenticated || string.IsNullOrEmpty(GameSparks.Core.GS.GSPlatform.UserId);
            Singleton<NetworkController>.Instance.RunUnderTimeout(ConfigFramework.GLOBAL_TIMEOUT_SECS,
                (onFinishedWrapper)=>{
                // Callback call within Timeout wrapper.
                smLoggerInner.GSAuthCall (doNotLink) (onFinishedWrapper);
            }, (AuthenticationResponse response) =>
                {
                    if (response.HasErrors) {
                        
                    } else {
                        // A successful social login replaces any device-auth state, in memory and
                        // in PlayerPrefs.
                        GSSetDevAuthed(false);
                    }

                    afterConnectRequest(!response.HasErrors);
                }, () => {
                    afterConnectRequest(false);
                }, false, 
                null, false, "GS" + smLoggerInner.Name() + "AuthRequest");
        } catch (Exception ex) {
            Debug.LogException(ex);
            afterConnectRequest(false);
        }
    }

    private bool GSIsDevAuthed() {
        // Needs both the in-memory flag and a live GameSparks session.
        return _IsDevAuthed && GS.Authenticated;
    }

    private bool GSWasDevAuthed() {
        // Reads the persisted flag, which outlives the process.
        return PlayerPrefs.GetInt(DEVAUTH_KEY) == 1;
    }

    private void GSSetDevAuthed(bool devAuthed) {
        _IsDevAuthed = devAuthed;
        if (devAuthed) {
            PlayerPrefs.SetInt(DEVAUTH_KEY, 1);
        } else {
            PlayerPrefs.DeleteKey(DEVAUTH_KEY);
        }
        PlayerPrefs.Save();
    }
    
    /// <summary>
    /// Number of logger inners hooked by Init.
    /// </summary>
    static int _ToInit = 0;
    /// <summary>
    /// Type names of logger inners that finished init. As a HashSet, it counts a repeated OnInited
    /// from one type only once.
    /// </summary>
    static HashSet<string> _LoggerInnersInited = new HashSet<string>();

    /// <summary>
    /// Init handler: unhooks itself, runs the login path for an inner that is already logged in,
    /// and marks the inner as done. When the set reaches _ToInit, init is marked finished and the
    /// stored callback fires once.
    /// </summary>
    void OnSMLogInnerInit(ISMLoggerInner loggerInner) {
        
        Debug.Log(string.Format("OnSMLogInnerInit after {0}, {1}", loggerInner.GetType().Name, loggerInner.DebugLoginStatus()));
        loggerInner.OnInited -= OnSMLogInnerInit;

        OnSMLogInnerLogin(loggerInner);

        // A logged-out Facebook inner may be auto-logged in. A one-shot OnLogin hook re-enters
        // this method after that login, and it is removed again when tryAutoLogin returns false,
        // so the type is counted now.
        if (loggerInner.NotLoggedIn()) {
            if (loggerInner.GetType() == typeof(SMFacebook)) {
                Action<ISMLoggerInner> loginCallback = null;
                loginCallback = (_loggerInner) => { 
                    Singleton<SMFacebook>.Instance.OnLogin -= loginCallback;
                    OnSMLogInnerInit(Singleton<SMFacebook>.Instance); 
                };
                Singleton<SMFacebook>.Instance.OnLogin += loginCallback;

                if (tryAutoLogin()) {
                    return;
                } else {
                    Singleton<SMFacebook>.Instance.OnLogin -= loginCallback;
                }
            }
        }

        string loggerInnerName = loggerInner.GetType().Name;
        _LoggerInnersInited.Add(loggerInnerName);

        if (_LoggerInnersInited.Count() >= _ToInit) {
            _Initing = false;
            _Inited = true;

            if(_InitCallback != null) {
                _InitCallback();
                _InitCallback = null;
            }
        }
    }

    /// <summary>
    /// Only a logged-in inner triggers refreshCredentials. OnLogin subscribers and the
    /// profile-picture load run after it, whatever its result.
    /// </summary>
    void OnSMLogInnerLogin(ISMLoggerInner loggerInner) {
        if (loggerInner.IsLoggedIn())
        {
            refreshCredentials((success)=>
                {
                    if (OnLogin != null) {
                        OnLogin(loggerInner);
                    }
                    GetMyPicture();
                });
            
        }

    }

    /// <summary>
    /// Clearing GSLogins makes every provider still logged in authenticate with GameSparks again on
    /// this refresh.
    /// </summary>
    void OnSMLogInnerLogout(ISMLoggerInner loggerInner) {
        if (loggerInner.NotLoggedIn()) {
            GSLogins.Clear();
            refreshCredentials(null);
        }
    }

    /// <summary>
    /// Logs out every platform, the Facebook and Twitter users and AWS, then ends the GameSparks
    /// session. The callback runs after the new device-auth attempt.
    /// </summary>
    public void Logout(Action callback = null) {
        try
        {
            Debug.Log("[SocialHelper Logout]");


            iterLoggerInners((smLoggerInner)=>{
                smLoggerInner.Logout();
            });

            FacebookUser.Logout();
            TwitterUser.Logout();

            Singleton<AWSBridge>.Instance.Logout();

            GSLogins.Clear();

            GSLogout(()=>{
                SMUtils.CallCallback(ref callback);
            });
        }
        catch (Exception) {}
    }


    /// <summary>
    /// A null or empty url returns without calling callback. A cached URL answers at once;
    /// otherwise a download coroutine stores the texture. Two requests for the same uncached URL
    /// therefore both download.
    /// </summary>
    public static void LoadPicture(string url, Action<Texture2D> callback) {
        if (string.IsNullOrEmpty(url)) {
            return;
        }

        if (getInstance()._CachedProfileTextures.ContainsKey(url)) {
            if (callback != null) {
                callback(getInstance()._CachedProfileTextures[url]);
            }
        } else {
            Action<Texture2D> cb = (texture) =>
            {
                if (getInstance()._CachedProfileTextures.ContainsKey(url)) {
                    getInstance()._CachedProfileTextures[url] = texture;
                } else {
                    getInstance()._CachedProfileTextures.Add(url, texture);
                }
                if (callback != null) {
                    callback(texture);
                }
            };
            SMUtils.StartCoroutine(_LoadPicture(url, cb));
        }
    }

    private static IEnumerator _LoadPicture( string url, Action<Texture2D> callback ) {
        using (WWW www = new WWW(url)) {
            yield return www;
            try {
                // On a failed download the texture from WWW is still passed on, but not kept cached.
                callback(www.texture);
            } catch (Exception ex) {
                Debug.LogException(ex);
            }
            // The callback has already cached the texture by this point, so a failed download is
            // removed from the cache here.
            if (!string.IsNullOrEmpty(www.error)) {
                getInstance()._CachedProfileTextures.Remove(url);
            }
        }
    }

    /// <summary>
    /// Returns null until the first load completes, because the sprite is built asynchronously from
    /// the whole texture with a centred pivot. Later calls return that cached sprite.
    /// </summary>
    public Sprite GetMyPicture() {
        if (_MyProfilePicCached == null) {
            Action<Texture2D> cb = (texture) =>
            {
                _MyProfilePicCached = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            };
            LoadMyPicture(cb);
        }
        return _MyProfilePicCached;
    }

    private void LoadMyPicture(Action<Texture2D> callback) {
        
        // Returns true for the first logged-in inner, which stops iterLoggerInners, so only one
        // platform's picture loads. A logged-in inner of some other type also stops the search
        // without loading anything.
        SuccessCallback loadMe = (loggerInner) =>
        {
            if (loggerInner.NotLoggedIn()) {
                return false;
            }
            Type loggerType = loggerInner.GetType();
            if (typeof(SMFacebook) == loggerType) {
                LoadPictureFromIds(loggerInner.SMUserId(), null, callback);
            } else if (typeof(SMTwitter) == loggerType) {
                LoadPictureFromIds(null, loggerInner.SMUserId(), callback);
            } else if (typeof(SMGooglePlay) == loggerType) {
                LoadPicture(((SMGooglePlay)loggerInner).ProfileImageURL(200), callback);
            }

            return true;
        };

        iterLoggerInners(loadMe);
    }

    /// <summary>
    /// A Facebook id wins over a Twitter id, and the result is false only when both are empty. A
    /// throw is logged and still returns true.
    /// </summary>
    public static bool LoadPictureFromIds(string fbId, string twId, Action<Texture2D> callback) {
        bool success = true;
        try {
            if (!string.IsNullOrEmpty(fbId)) {
                LoadFBPicture(fbId, callback);
            } else if (!string.IsNullOrEmpty(twId)) {
                LoadTWPicture(twId, callback);
            } else {
                success = false;
            }
        } catch (Exception ex) {
            Debug.LogException(ex);
        }

        return success;
    }

    public static bool LoadPictureFromRow(LeaderboardRow row, Action<Texture2D> callback) {
        // When an id is non-null but both are empty, this returns false without trying the Google
        // Play URL.
        if (row._FbId != null || row._TwId != null) {
            return LoadPictureFromIds(row._FbId, row._TwId, callback);
        } else if (!string.IsNullOrEmpty(row._GpImgUrl)) {
            LoadPicture(row._GpImgUrl, callback);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds the Graph picture URL for the id and loads it through the shared cache.
    /// </summary>
    public static void LoadFBPicture(string id, Action<Texture2D> callback) {
        string url = string.Format("https://graph.facebook.com/{0}/picture?type=normal", id);
        LoadPicture(url, callback);
    }

    public delegate bool SuccessCallback(ISMLoggerInner loggerInner);

    public enum SocialPlatform {
        FACEBOOK,
        TWITTER,
        GOOGLE_PLAY,
        GAME_CENTER,
    }

    /// <summary>
    /// When Facebook is already logged in, only FacebookUser is brought up to date. Otherwise the
    /// interactive login runs unless tryAutoLogin reports that it handled the login.
    /// </summary>
    public void FBLogin() {
        if (Singleton<SMFacebook>.Instance.IsLoggedIn()) {
            if (!FacebookUser.IsLoggedIn()) {
                FacebookUser.Login();
            }
            UnityEngine.Debug.Log("Facebook is logged in returning");
        } else {
            if (!tryAutoLogin()) {
                Singleton<SMFacebook>.Instance.Login();
            }
        }
    }

    private bool tryAutoLogin() {
        return false;
    }


    /// <summary>
    /// Resolves the profile image URL through TwitterUser, then loads it through the picture cache.
    /// </summary>
    public static void LoadTWPicture(string id, Action<Texture2D> callback) {
        TwitterUser.getImageUrl(id, (url) =>
            {
                LoadPicture(url, callback);
            });
    }

    public void TwitterPostTweet(string tweet) {
        Singleton<SMTwitter>.Instance.Tweet(tweet);
    }

    public void GooglePlayLogin() {
        Singleton<SMGooglePlay>.Instance.Login();
    }


}
