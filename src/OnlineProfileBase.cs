/*
 * Keeps a player's persistent profile: currencies, rating-prompt state, purchase counts, launch
 * and session counts, timestamps and play time. It extends Saveable, so its instance fields are
 * written to and read back from PlayerPrefs, and setters that change lasting state call
 * writeClientData to persist at once. init loads defaults, lets the base read stored values over
 * them, then records the launch. onAppSuspend and onAppResume must be called in pairs from the app
 * lifecycle to keep session and play-time figures right. wipeData deletes all local storage and
 * rebuilds the profile.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using GameSparks.Core;
using Amazon.CognitoSync;

public class OnlineProfileBase : Saveable
{
    /// <summary>
    /// Static, so every profile instance shares the version handed to the most recent constructor;
    /// as a static field it is also left out of the saved instance fields.
    /// </summary>
    static int VERSION;

    private int _Version;
    private bool _Initialised;

    private int? _SoftCurrency;
    private int? _HardCurrency;

    private bool _RatedGame;
    private int _RateGameShowAtLevelIndex;
    private double _RateGameShownPlayTime;
    private int _RateGameShownNumSessions;

    double _FirstLaunchTimestamp;
    double _CurrentLaunchTimestamp;
    double _LastLaunchTimestamp;
    double _CurrentSessionTimestamp;

    int _NumLaunches;
    int _NumSessions;
    double _PlayTime;
    bool _AdsEnabled;

    Dictionary<string, int> _Purchases;

    protected OnlineProfileBase (int version)
    {
        VERSION = version;
    }

    public override void init ()
    {
        _Version = VERSION;
    
        _NumLaunches = 0;
        _NumSessions = 0;
    
        // These values act as fallbacks: base.init reads stored values and passes each field's
        // current value as the default when no key is stored.
        _SoftCurrency = ConfigFramework.STARTING_SOFT_CURRENCY;
        _HardCurrency = ConfigFramework.STARTING_HARD_CURRENCY;
        _RatedGame = false;
        _RateGameShowAtLevelIndex = ConfigFramework.RATE_GAME_INIT_LEVEL_INDEX;
        _RateGameShownPlayTime = 0.0;
        _RateGameShownNumSessions = 0;
        _AdsEnabled = ConfigFramework.ADS_ENABLED;
    
        _Purchases = new Dictionary<string, int>();
    
        base.init ();
    
        // Runs after the read, so a zero count means no stored launches, which marks a first
        // launch.
        setupLaunch (_NumLaunches == 0);
    
        _Initialised = true;
    }

    public bool isInitialised()
    {
        return _Initialised;
    }

    protected virtual void setupLaunch(bool isFirstLaunch)
    {
        var currentLaunchTimestamp = AppManager.getInstance().GetCurrentLaunchTimestamp();
      
        if (isFirstLaunch)
        {
            _FirstLaunchTimestamp = currentLaunchTimestamp;
        }
        
        ensureLaunchTimestamps();
    }
    
    /// <summary>
    /// Moves the session timestamp only forward and seeds the last-launch stamp with the current
    /// session when unset, so getSecondsSinceLastClose returns zero on the first run; it also
    /// counts one launch and one session.
    /// </summary>
    protected void ensureLaunchTimestamps()
    {
        _CurrentLaunchTimestamp   = AppManager.getInstance().GetCurrentLaunchTimestamp();
        
        var currentSessionTimestamp = AppManager.getInstance().GetCurrentSessionTimestamp();
        
        if(_CurrentSessionTimestamp < currentSessionTimestamp)
        {
            _CurrentSessionTimestamp = currentSessionTimestamp;
        }
        
        if(_LastLaunchTimestamp == 0d)
        {
            _LastLaunchTimestamp = currentSessionTimestamp;
        }
        
        incNumLaunches();
        incNumSessions();
    }
    
    public double getSecondsSinceLastClose()
    {
        // Example: suspended at 1000 and resumed at 1300 gives 300; an unset stamp, or a suspend
        // stamp later than the session start, gives 0.
        if(_LastLaunchTimestamp == 0 || _LastLaunchTimestamp > _CurrentSessionTimestamp)
            return 0;
        else 
            return _CurrentSessionTimestamp - _LastLaunchTimestamp;
    }
    
    public int getNumSessions()
    {
        return _NumSessions;
    }

    public void incNumSessions()
    {
        ++_NumSessions;
    }
    
    public void incNumLaunches()
    {
        ++_NumLaunches;
    }
    
    public bool IsFirstLaunchPostInit()
    {
        // init counts the launch, so on a first run the count is 1 here; 0 also passes when called
        // before init.
        return _NumLaunches <= 1;
    }
    
    public bool IsFirstLaunch()
    {
        return _NumLaunches == 1;
    }
    
    protected override void afterReadFromCloud ()
    {
        incNumLaunches ();
        incNumSessions ();
    }
    
    public int getSoftCurrency ()
    {
        // Throws if called before init has set the nullable value.
        return _SoftCurrency.Value;
    }

    public void setSoftCurrency (int value)
    {
        _SoftCurrency = value;
        writeClientData ();
    }
    
    public int getHardCurrency ()
    {
        return _HardCurrency.Value;
    }
    
    public void setHardCurrency (int value)
    {
        _HardCurrency = value;
        writeClientData ();
    }
    
    
    public bool GetAdsEnabled ()
    {
        return _AdsEnabled;
    }
    
    public bool SetAdsEnabled (bool enabled)
    {
        return enabled;
    }
    
    
    public bool haveRatedGame ()
    {
        return _RatedGame;
    }

    public void setRatedGame (bool rated)
    {
        _RatedGame = rated;
        writeClientData ();
    }

    public int GetRateGameShowAtLevelIndex ()
    {
        return _RateGameShowAtLevelIndex;
    }
    
    public void SetRateGameShowAtLevelIndex (int levelIndex)
    {
        _RateGameShowAtLevelIndex = levelIndex;
        writeClientData ();
    }
    
    public void setRateGameShownPlayTime(double playTime)
    {
        _RateGameShownPlayTime = playTime;
        writeClientData ();
    }
    
    public double getRateGameShownPlayTime()
    {
        return _RateGameShownPlayTime;
    }
    
    public void setRateGameShownNumSessions()
    {
        _RateGameShownNumSessions = _NumSessions;
        writeClientData ();
    }
    
    public int getRateGameShownNumSessions()
    {
        return _RateGameShownNumSessions;
    }

    public void incPlayTime()
    {
        // Adds the time since the session start without moving that start, so onAppResume must
        // reset it before the next call or the same span is counted twice.
        _PlayTime += SMUtils.getTimeSinceEpochSecs() - _CurrentSessionTimestamp;
    }
    
    public double getFirstLaunchTimestamp()
    {
        return _FirstLaunchTimestamp;
    }
    
    public double getCurrentLaunchTimestamp()
    {
        return _CurrentLaunchTimestamp;
    }
    
    public double getLastLaunchTimestamp()
    {
        return _LastLaunchTimestamp;
    }
    
    public double getPlayTime()
    {
        // Reports the running total without changing the stored play time.
        return _PlayTime + (SMUtils.getTimeSinceEpochSecs() - _CurrentSessionTimestamp);
    }
    
    public int getDaysSinceInstall()
    {
        double currentTime = SMUtils.getTimeSinceEpochSecs ();
        double firstPlayed = getFirstLaunchTimestamp ();
        double timeDiff = currentTime - firstPlayed;
        // Uses 86400 seconds per day and truncates: 200000 seconds since first launch gives 2.
        return (int)(timeDiff / 86400.0);
    }
    
    public void purchaseItem(string itemId)
    {
        // The first purchase of an id stores 1; later ones add 1.
        if (_Purchases.ContainsKey(itemId))
        {
            _Purchases [itemId]++;
        }
        else
        {
            _Purchases.Add(itemId, 1);
        }

        writeClientData ();
    }
    
    public int getNumPurchases(string itemId)
    {
        if (_Purchases.ContainsKey(itemId))
        {
            return _Purchases [itemId];
        }

        return 0;
    }
    
    public void onAppSuspend()
    {
        // Records the suspend time as the last-launch stamp, which getSecondsSinceLastClose later
        // compares with the resume time.
        _LastLaunchTimestamp = SMUtils.getTimeSinceEpochSecs ();
        incPlayTime ();
        incNumSessions ();
        writeClientData ();
    }
    
    public void onAppResume()
    {
        _CurrentSessionTimestamp = SMUtils.getTimeSinceEpochSecs ();
    }
    
    public int getVersion ()
    {
        return _Version;
    }

    protected override void writeClientData ()
    {
        // Stamps the current code version before every write so the saved version matches it.
        _Version = VERSION;
        base.writeClientData ();
    }
    
    public void wipeData (bool shouldInit = true)
    {
        //wipe all PlayerPrefs
        PlayerPrefs.DeleteAll ();
        
        //wipe all files in the persistent data path
        var dpdir = new DirectoryInfo(Application.persistentDataPath);
        foreach (FileInfo file in dpdir.GetFiles()) 
        {
            file.Delete();
        }
        foreach (DirectoryInfo subDirectory in dpdir.GetDirectories())
        {
            subDirectory.Delete(true);
        }
        
        // Also resets the GameSparks client state after the local files are gone.
        GS.Reset();

        // Clears every saved field to its type default; with shouldInit, init then sets the
        // starting values again and records a fresh launch.
        wipeFields ();
        
        if(shouldInit)
        {
            _Inited = false;
            this.init ();
        }
    }
}
