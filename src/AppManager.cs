using System;
using System.Threading;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
#if UNITY_5_6_OR_NEWER
using UnityEngine.SceneManagement;
#endif
#if UNITY_EDITOR
using UnityEditor;
#endif
using DG.Tweening;
using GameSparks.Core;
using Amazon;
using WelnoRo;

public class AppManager : MonoBehaviour
{
    private static AppManager _INSTANCE;
    private static bool _hasAwoken;
    private static bool _hasStarted;
    private static bool _initAWSBridge;
    private double _CurrentLaunchTimestamp = 0;
    private double _CurrentSessionTimestamp = 0;


    private void Awake()
    {
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
        // get some better serialisation
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        AndroidJNIHelper.debug = false;
        if (! _hasAwoken)
        {
            _hasAwoken = true;
            _INSTANCE = this;
            DontDestroyOnLoad(gameObject);

            GetCurrentLaunchTimestamp();
            GetCurrentSessionTimestamp();

            if (Defines.getInstance()._WipeOnStart)
            {
                OnlineProfile.getInstance().wipeData(false);
            }
            Application.targetFrameRate = 60;
            Screen.fullScreen = true;

            Config.init();
            EconomyConfig.init();
            Singleton<SMFileLoader>.EnsureInstance();
            UnityThreadHelper.EnsureHelper();
            AdService.GetInstance().Init(true);
            AnalyticsService.GetInstance().Init();

            DOTween.Init(true, true).SetCapacity(128, 16);
        }
        else
        {
            Destroy(gameObject);
        }

    }

    private void Start()
    {
        if (!_hasStarted)
        {
            _hasStarted = true;
            Debug.Log ("Initing SocialHelper");
            UnityInitializer._raiseErrors = Defines.getInstance()._RaiseAWSErrors;
            GameSparksSettings.PreviewBuild = SMApplicationHelper.IsTestBuild ();
            SocialHelper.getInstance ().Init (()=>
            {
                Debug.Log ("SocialHelper Inited");
                _initAWSBridge = true;
            });
        }
        AndroidJNIHelper.debug = false;
    }

    void Update()
    {
        if (_initAWSBridge) {
            _initAWSBridge = false;
            Debug.Log ("Initing AWSBridge");
            // pass social helper to AWS bridge as it needs it to log in
            SocialHelper.getInstance ().refreshCredentials((bool success)=>{
                if (success) {
                    Singleton<ServerConfig>.Instance.getOnlineData (onServerConfigSetup);
                }
                else {
                    Singleton<ServerConfig>.Instance.loadOfflineData (onServerConfigSetup);
                }
            });
        }
    }

    void onServerConfigSetup()
    {
        GS.GSPlatform.RequestTimeoutSeconds = (int)ConfigFramework.GAMESPARKS_TIMEOUT_SECS;
        UnityInitializer._raiseErrors = Defines.getInstance()._RaiseAWSErrors;
        OnlineProfile.getInstance().init ();
        Singleton<AdRewardController>.EnsureInstance ();
        Singleton<RateGameController>.EnsureInstance ();
        Singleton<Leaderboard>.EnsureInstance ();
        Singleton<SMGhostLoader>.EnsureInstance ();
        Singleton<NotificationsService>.EnsureInstance ();
        SocialHelper.getInstance ();
        Debug.Log ("is on device: " + SMApplicationHelper.IsOnDevice ());

        if (SMApplicationHelper.IsOnDevice ()) {
            Debug.Log ("Registering device");
            Singleton<AWSBridge>.Instance.RegisterDevice ();
        }
        Singleton<SMOpenIAB>.Instance.Init (EconomyConfig.IAP_IDS);
    }


    public static AppManager getInstance()
    {
        return _INSTANCE;
    }

    // tidier way of init'ing a container for a certain type of objects
    public void initContainer(ref GameObject container, string containerName, Transform parentTrans = null)
    {
        container = GameObject.Find(containerName);
        if (container == null)
        {
            container = new GameObject(containerName);
            if (parentTrans != null)
            {
                container.transform.SetParent(parentTrans);
            }
        }
        else
        {
            for (int i = container.transform.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(container.transform.GetChild(i).gameObject);
            }
        }
    }

    public void OnApplicationPause(bool isSuspended)
    {
        if (isSuspended)
        {
            if (OnlineProfile.getInstance().isInitialised())
            {
                OnlineProfile.getInstance().onAppSuspend();
            }
            Singleton<LocalNotificationController>.Instance.SetLocalNotifications();

            if (!SMApplicationHelper.IsAvailableOn(RuntimePlatform.IPhonePlayer)) {
                OnlineProfile.getInstance().__SaveDataset_ONLY_USE_IF_YOU_KNOW_WHAT_YOURE_DOING(false, true);
            }
        }
        else
        {
            if (OnlineProfile.getInstance().isInitialised())
            {
                SetCurrentSessionTimestamp();
                OnlineProfile.getInstance().onAppResume();
                AdService.GetInstance().Init(true);
            }
            Singleton<LocalNotificationController>.Instance.ClearLocalNotifications();
        }
        ScreenManager.GetInstance().OnApplicationPause(isSuspended);
    }

    public double GetCurrentLaunchTimestamp()
    {
        if (_CurrentLaunchTimestamp == 0)
        {
            _CurrentLaunchTimestamp = SMUtils.getTimeSinceEpochSecs();
        }
        return _CurrentLaunchTimestamp;
    }

    public double GetCurrentSessionTimestamp()
    {
        if (_CurrentSessionTimestamp == 0)
        {
            SetCurrentSessionTimestamp();
        }
        return _CurrentSessionTimestamp;
    }

    public void SetCurrentSessionTimestamp()
    {
        _CurrentSessionTimestamp = SMUtils.getTimeSinceEpochSecs();
    }


}
