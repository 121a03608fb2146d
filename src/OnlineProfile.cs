/*
 * Keeps the player's saved progress in one lazily created instance: per-level records keyed by
 * level id, unlocked and selected cars and skins, upgrade steps, missions, ghost counters, and
 * social, offer and ad counters. Nearly every setter changes a field and then calls
 * writeClientData, so each change is persisted at once; unlockLevel, unlockCar and setUpgradeIndex
 * let the caller put off that write. The "newly" lists and flags hold unlocks and awards a screen
 * still has to show, and the matching "as shown" call clears them. postGhost chains an upload
 * through SMGhostLoader with a time post through LeaderboardController, and two unsaved fields
 * track the level in flight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelnoRo;

/// <summary>
/// The player's profile: progress, garage, ghosts and the offer, ad and like counters. Every field
/// not marked DontSave is saved by Saveable under its own name, like OnlineProfileBase's fields.
/// </summary>
public class OnlineProfile : OnlineProfileBase
{
    /// <summary>
    /// Version number handed to OnlineProfileBase through the constructor.
    /// </summary>
    const int VERSION = 1;

    static OnlineProfile _INSTANCE;

    /// <summary>
    /// getLevelSaveData also writes here whenever it looks up an unknown id, so read calls such as
    /// isLevelUnlocked add empty records.
    /// </summary>
    Dictionary<string, LevelSaveData> _LevelSaveDatas = new Dictionary<string, LevelSaveData>();
    /// <summary>
    /// unlockLevel stores areaIndex + 1, so a newly opened area with index 2 is kept here as 3.
    /// </summary>
    int _AreaNewlyUnlocked;                                 // 1-based, 0 = none
    /// <summary>
    /// Zero-based area indices whose completion has not been shown yet; getNewlyCompleteAreaIndex
    /// hands out the oldest first.
    /// </summary>
    List<int> _AreasNewlyComplete = new List<int>();

    List<string> _CarsUnlocked = new List<string>();
    /// <summary>
    /// Cars unlocked without a purchase that still wait for their ceremony;
    /// setNewlyUnlockedCarAsShown removes them one at a time.
    /// </summary>
    List<string> _NewlyUnlockedCars = new List<string>();
    string _SelectedCarId;
    /// <summary>
    /// Only cars whose skin has been chosen have an entry here; getSkinId falls back to
    /// SkinIds.None.
    /// </summary>
    Dictionary<string, CarConfig.SkinIds> _SelectedSkinIds = new Dictionary<string, CarConfig.SkinIds>();
    List<CarConfig.SkinIds> _SkinsUnlocked = new List<CarConfig.SkinIds>();
    /// <summary>
    /// Keyed by upgrade id, not by car id; a missing key counts as zero steps.
    /// </summary>
    Dictionary<string, int> _UpgradeIndices = new Dictionary<string, int>();

    /// <summary>
    /// _MissionsComplete holds every completed mission id, and _MissionsNewlyComplete holds those
    /// not yet shown.
    /// </summary>
    List<string> _MissionsComplete = new List<string>();
    List<string> _MissionsNewlyComplete = new List<string>();

    /// <summary>
    /// A total checked against Config.NUM_RETARDED_GHOSTS_TO_SAVE; the dictionary below counts the
    /// same uploads per level/car key.
    /// </summary>
    int _NumRetardedGhostsSaved;
    Dictionary<string, int> _NumRetardedGhostsSavedPerCarLevel = new Dictionary<string, int>();

    bool _LikedPubFB;
    bool _LikedWelnoRoFB;
    bool _LikedGameFB;
    int _FBLikeShowAtLevelIndex;
    /// <summary>
    /// Filled by setFBLikeShownPlayTime and setFBLikeShownNumSessions; the latter copies
    /// getNumSessions.
    /// </summary>
    double _FBLikeShownPlayTime;
    int _FBLikeShownNumSessions;

    int _NumLossesInARow;
    int _NumVideoAdsWatched;
    /// <summary>
    /// Epoch seconds from SMUtils.getTimeSinceEpochSecs, and 0 until first set; the two fields
    /// after the next one hold getPlayTime values instead.
    /// </summary>
    double _AgentOfferShownTimestamp;
    double _ShopAdShownTimestamp;
    double _SpecialOfferShownPlayTime;
    double _RemoveAdsOfferShownPlayTime;
    /// <summary>
    /// Keyed "carTier/type"; for example, tier 2 gives "2/" followed by the enum name of the reward
    /// type.
    /// </summary>
    Dictionary<string, int> _NumAdRewardsWon = new Dictionary<string, int>();
    bool _RetryWarningShown;

    /// <summary>
    /// Not persisted. Each names the level whose ghost upload or leaderboard post is in flight, and
    /// is null otherwise.
    /// </summary>
    [DontSave]
    string _CurrUploadingGhostLevelId;
    [DontSave]
    string _CurrPostingLeaderboardLevelId;

    /// <summary>
    /// Private, so the object getInstance creates is the only instance.
    /// </summary>
    OnlineProfile() : base(VERSION)
    {
    }

    public static OnlineProfile getInstance()
    {
        if (_INSTANCE == null)
        {
            _INSTANCE = new OnlineProfile();
        }
        return _INSTANCE;
    }

    /// <summary>
    /// Runs once (wipeData clears _Inited to run it again). The first-launch values are set before
    /// base.init, so stored values replace them.
    /// </summary>
    public override void init()
    {
        if (_Inited)
            return;

        // Replaces any earlier records, so before base.init the state is just the first level
        // unlocked and the first car unlocked and selected.
        _LevelSaveDatas = new Dictionary<string, LevelSaveData>();
        getLevelSaveData(Config.FIRST_LEVEL_ID)._IsUnlocked = true;
        _CarsUnlocked = new List<string> { Config.FIRST_CAR_ID };
        _SelectedCarId = Config.FIRST_CAR_ID;
        _FBLikeShowAtLevelIndex = Config.FACEBOOK_LIKE_INIT_LEVEL_INDEX;

        base.init();

        _Inited = true;
    }

    /// <summary>
    /// The cloud dataset is read only after init, while signed in (a sign-in sync calls
    /// refreshFromCloud), and only when it holds a profile (a new account's dataset is empty); at
    /// start-up the local values stand.
    /// </summary>
    protected override bool shouldReadFromCloud()
    {
        // The dataset must hold a non-empty value under _LevelSaveDatas; nameof keeps that key the
        // same as the field name it is saved under.
        return _Inited && SocialHelper.getInstance().IsLoggedIn() && getDataset() != null
            && !string.IsNullOrEmpty(getDataset().Get(nameof(_LevelSaveDatas)));
    }

    #region Levels
    LevelSaveData getLevelSaveData(string levelId)
    {
        LevelSaveData data;
        // A missing id gets a default record stored at once, so later changes to the returned
        // object stay in the dictionary.
        if (!_LevelSaveDatas.TryGetValue(levelId, out data))
        {
            data = new LevelSaveData();
            _LevelSaveDatas[levelId] = data;
        }
        return data;
    }

    /// <summary>
    /// With the filter, only levels this build's LevelsConfig holds (a cloud profile may name
    /// others).
    /// </summary>
    public List<string> getLevelIdsUnlocked(bool doDownloadableFilter)
    {
        List<string> levelIds = new List<string>();
        foreach (KeyValuePair<string, LevelSaveData> kv in _LevelSaveDatas)
        {
            // Without the filter, ids that LevelsConfig does not know are returned too.
            if (kv.Value._IsUnlocked && (!doDownloadableFilter || LevelsConfig.getInstance().levelExists(kv.Key)))
                levelIds.Add(kv.Key);
        }
        return levelIds;
    }

    public int getNumLevelsUnlocked(bool doDownloadableFilter)
    {
        return getLevelIdsUnlocked(doDownloadableFilter).Count;
    }

    public bool isLevelUnlocked(string levelId)
    {
        return getLevelSaveData(levelId)._IsUnlocked;
    }

    /// <summary>
    /// A level in an area past the open ones opens that area and marks it for its ceremony.
    /// </summary>
    public void unlockLevel(string levelId, bool markNewlyUnlocked, bool save)
    {
        LevelSaveData data = getLevelSaveData(levelId);
        // A level that is already unlocked keeps its newly-unlocked flag; only the save still
        // applies.
        if (!data._IsUnlocked)
        {
            // Counted before this level is marked, so the check below can tell whether its area
            // was already open.
            int numAreasBefore = getNumAreasUnlocked();
            data._IsUnlocked = true;
            data._NewlyUnlocked = markNewlyUnlocked;

            int areaIndex = LevelsConfig.getInstance().getAreaIndexFromLevelId(levelId);
            // Area 0 is never marked. With areas 0 and 1 open (numAreasBefore 2), a first level in
            // area 2 passes 2 >= 2 and stores 3, while a level in area 1 stores nothing.
            if (areaIndex > 0 && areaIndex >= numAreasBefore)
                _AreaNewlyUnlocked = areaIndex + 1;
        }
        if (save)
            writeClientData();
    }

    public bool isNewlyUnlockedLevel(string levelId)
    {
        return getLevelSaveData(levelId)._NewlyUnlocked;
    }

    public void setNewlyUnlockedLevelAsShown(string levelId)
    {
        getLevelSaveData(levelId)._NewlyUnlocked = false;
        writeClientData();
    }

    /// <summary>
    /// advanced: the hard ghost beaten (trophy); else the basic ghost (medal).
    /// </summary>
    public bool hasCompletedLevel(bool advanced, string levelId)
    {
        LevelSaveData data = getLevelSaveData(levelId);
        return advanced ? data._AdvancedLevelComplete : data._BasicLevelComplete;
    }

    public void setLevelComplete(bool advanced, string levelId)
    {
        LevelSaveData data = getLevelSaveData(levelId);
        if (advanced)
        {
            // Only the first advanced completion raises the newly-awarded flag.
            if (!data._AdvancedLevelComplete)
                data._NewlyAwardedAdvanced = true;
            data._AdvancedLevelComplete = true;
        }
        else if (!data._BasicLevelComplete)
        {
            int areaIndex = LevelsConfig.getInstance().getAreaIndexFromLevelId(levelId);
            // Completion is read before and after the level is marked, so the area is queued only
            // by the completion that finishes it, and only once.
            bool areaWasComplete = isAreaComplete(areaIndex);
            data._BasicLevelComplete = true;
            data._NewlyAwardedBasic = true;
            if (!areaWasComplete && isAreaComplete(areaIndex))
                _AreasNewlyComplete.Add(areaIndex);
        }
        // Writes even when nothing changed, as on a repeat basic completion.
        writeClientData();
    }

    public bool isNewlyAwardedLevel(bool advanced, string levelId)
    {
        LevelSaveData data = getLevelSaveData(levelId);
        return advanced ? data._NewlyAwardedAdvanced : data._NewlyAwardedBasic;
    }

    public void setNewlyAwardedLevelAsShown(bool advanced, string levelId)
    {
        LevelSaveData data = getLevelSaveData(levelId);
        if (advanced)
            data._NewlyAwardedAdvanced = false;
        else
            data._NewlyAwardedBasic = false;
        writeClientData();
    }

    public int getNumLevelStarts(string levelId)
    {
        return getLevelSaveData(levelId)._NumLevelStarts;
    }

    public void incNumLevelStarts(string levelId)
    {
        getLevelSaveData(levelId)._NumLevelStarts++;
        writeClientData();
    }

    public int getNumLevelFinishes(string levelId)
    {
        return getLevelSaveData(levelId)._NumLevelFinishes;
    }

    public void incNumLevelFinishes(string levelId)
    {
        getLevelSaveData(levelId)._NumLevelFinishes++;
        writeClientData();
    }

    /// <summary>
    /// 0 means no time yet.
    /// </summary>
    public float getBestTime(string levelId, int carTier)
    {
        return getLevelSaveData(levelId).getBestTime(carTier);
    }

    /// <summary>
    /// A lower time (or the first) is kept with its ghost, which then waits to be posted again.
    /// </summary>
    public void checkAndSetBestTime(string levelId, float time, Ghost ghost, int carTier)
    {
        LevelSaveData data = getLevelSaveData(levelId);
        float bestTime = data.getBestTime(carTier);
        // 0 means no time, so the first finish always counts. With a best of 42.5, a new 41.9
        // replaces it, but a new 42.5 does not.
        if (bestTime == 0 || time < bestTime)
        {
            data.setBestTime(carTier, time);
            // The new best has not been posted, so postGhost will upload it instead of returning
            // early.
            data.setPrevPostGhost(carTier, false);
            // The time is stamped on the ghost before the ghost is saved, so the copy on the
            // device and a later postGhost both carry it in _GhostTime.
            ghost._GhostTime = time;
            // Saved under the me/ path from getLocalGhostPath, which is the path getLocalGhost
            // loads from.
            SMFileLoader.saveObject(SMGhostLoader.GhostName(getLocalGhostPath(levelId, carTier)), ghost);
            writeClientData();
        }
    }
    #endregion

    #region Areas
    /// <summary>
    /// Areas open in order: one past the highest area of an unlocked level.
    /// </summary>
    public int getNumAreasUnlocked()
    {
        int numAreas = 0;
        // Only levels that LevelsConfig knows count. Unlocked levels in areas 0 and 2 give 3, even
        // if area 1 has none unlocked.
        foreach (string levelId in getLevelIdsUnlocked(true))
        {
            numAreas = Mathf.Max(numAreas, LevelsConfig.getInstance().getAreaIndexFromLevelId(levelId) + 1);
        }
        return numAreas;
    }

    public int getAreaNewlyUnlocked()
    {
        return _AreaNewlyUnlocked;
    }

    public void setAreaNewlyUnlockedShown()
    {
        _AreaNewlyUnlocked = 0;
        writeClientData();
    }

    /// <summary>
    /// Every normal level of the area has its basic completion.
    /// </summary>
    public bool isAreaComplete(int areaIndex)
    {
        // The area index is cast to LevelsConfig.LevelType, so area numbers must line up with that
        // enum's values.
        List<LevelData> levels = LevelsConfig.getInstance().getLevelDatasOfType((LevelsConfig.LevelType)areaIndex, true, false, false);
        // An area with no matching levels never counts as complete.
        return levels.Count > 0 && levels.TrueForAll(levelData => hasCompletedLevel(false, levelData._LevelSceneId));
    }

    public bool isAreaNewlyComplete(int areaIndex)
    {
        return _AreasNewlyComplete.Contains(areaIndex);
    }

    public int getNewlyCompleteAreaIndex()
    {
        // Returns -1 when none are waiting; otherwise returns the earliest queued area.
        return _AreasNewlyComplete.Count > 0 ? _AreasNewlyComplete[0] : -1;
    }

    public void setAreaNewlyCompleteAsShown(int areaIndex)
    {
        // Remove drops one match; setLevelComplete queues an area only once, so one call clears
        // it.
        _AreasNewlyComplete.Remove(areaIndex);
        writeClientData();
    }
    #endregion

    #region Cars, skins and upgrades
    public bool isCarUnlocked(string carId)
    {
        return _CarsUnlocked.Contains(carId);
    }

    /// <summary>
    /// A bought car plays its purchase ceremony at once; any other unlock waits as newly unlocked
    /// for the car select ceremony. carTier is not kept: tiers come from CarConfig.
    /// </summary>
    public void unlockCar(string carId, int carTier, bool purchased, bool select, bool save)
    {
        // Unlocking an owned car again changes neither list, but select and save still apply.
        if (!isCarUnlocked(carId))
        {
            _CarsUnlocked.Add(carId);
            if (!purchased)
                _NewlyUnlockedCars.Add(carId);
        }
        if (select)
            _SelectedCarId = carId;
        if (save)
            writeClientData();
    }

    public List<string> getNewlyUnlockedCars()
    {
        // Returns the field itself rather than a copy, so a caller that changes the list changes
        // the profile.
        return _NewlyUnlockedCars;
    }

    public bool isCarNewlyUnlocked(string carId)
    {
        return _NewlyUnlockedCars.Contains(carId);
    }

    public void setNewlyUnlockedCarAsShown(string carId)
    {
        _NewlyUnlockedCars.Remove(carId);
        writeClientData();
    }

    public string getSelectedCarId()
    {
        return _SelectedCarId;
    }

    public void setSelectedCarId(string carId)
    {
        _SelectedCarId = carId;
        writeClientData();
    }

    public int getMaxCarTierUnlocked()
    {
        // Starts at 0, so with no unlocked cars the result is 0.
        int maxTier = 0;
        foreach (string carId in _CarsUnlocked)
        {
            maxTier = Mathf.Max(maxTier, CarConfig.getInstance().getCarData(carId)._TierNum);
        }
        return maxTier;
    }

    /// <summary>
    /// A tier is open once a car of that tier is unlocked.
    /// </summary>
    public bool isTierUnlocked(int carTier)
    {
        return _CarsUnlocked.Exists(carId => CarConfig.getInstance().getCarData(carId)._TierNum == carTier);
    }

    /// <summary>
    /// None until a skin is chosen; callers then show the car's first skin.
    /// </summary>
    public CarConfig.SkinIds getSkinId(string carId)
    {
        CarConfig.SkinIds skinId;
        return _SelectedSkinIds.TryGetValue(carId, out skinId) ? skinId : CarConfig.SkinIds.None;
    }

    public CarConfig.SkinIds getSelectedSkinId()
    {
        // Follows _SelectedCarId, so the result changes whenever the selected car changes.
        return getSkinId(_SelectedCarId);
    }

    public void setSelectedSkinId(string carId, CarConfig.SkinIds skinId)
    {
        _SelectedSkinIds[carId] = skinId;
        writeClientData();
    }

    /// <summary>
    /// Each car's first skin is owned from the start.
    /// </summary>
    public bool isSkinUnlocked(CarConfig.SkinIds skinId)
    {
        // Checks only the first entry of each car's _SkinIds and skips cars that have no skins.
        return _SkinsUnlocked.Contains(skinId)
            || CarConfig.getInstance().CARS_DATA.Exists(carData => carData._SkinIds.Count > 0 && carData._SkinIds[0] == skinId);
    }

    /// <summary>
    /// With select, the skin becomes carId's selected skin.
    /// </summary>
    public void unlockSkin(CarConfig.SkinIds skinId, string carId = null, bool select = false)
    {
        // The list never gets duplicates, and the write happens even when the skin was already
        // owned.
        if (!_SkinsUnlocked.Contains(skinId))
            _SkinsUnlocked.Add(skinId);
        // select without a carId only unlocks the skin.
        if (select && carId != null)
            _SelectedSkinIds[carId] = skinId;
        writeClientData();
    }

    /// <summary>
    /// Steps bought so far: 0 = none, _Values.Length = fully upgraded.
    /// </summary>
    public int getUpgradeIndex(string upgradeId)
    {
        int index;
        return _UpgradeIndices.TryGetValue(upgradeId, out index) ? index : 0;
    }

    public void incUpgradeIndex(string upgradeId)
    {
        // Always saves, since it is a batch of one.
        setUpgradeIndex(upgradeId, getUpgradeIndex(upgradeId) + 1, true);
    }

    /// <summary>
    /// A batch is written once, with its last call.
    /// </summary>
    public void setUpgradeIndex(string upgradeId, int index, bool isLastOfBatch)
    {
        _UpgradeIndices[upgradeId] = index;
        if (isLastOfBatch)
            writeClientData();
    }

    public bool isFullyUpgraded(Upgrade upgrade)
    {
        // With three _Values, indices 0, 1 and 2 leave steps to buy, and 3 means fully upgraded.
        return getUpgradeIndex(upgrade._Id) >= upgrade._Values.Length;
    }

    /// <summary>
    /// Coins for the next step.
    /// </summary>
    public int getUpgradeCost(Upgrade upgrade)
    {
        // Indexes _Costs by the steps bought, so after one step it returns _Costs[1], the price of
        // the second step; the cast drops any fraction.
        return (int)upgrade._Costs[getUpgradeIndex(upgrade._Id)];
    }

    public float GetCostToMaxCar(CarData carData)
    {
        float cost = 0;
        foreach (Upgrade upgrade in carData._CarUpgrades)
        {
            // Adds up the prices of the steps still to buy. With one of three bought and costs
            // 100, 200 and 400, the result is 600.
            for (int i = getUpgradeIndex(upgrade._Id); i < upgrade._Values.Length; i++)
                cost += upgrade._Costs[i];
        }
        return cost;
    }
    #endregion

    #region Missions
    public bool isMissionComplete(MissionData mission)
    {
        return _MissionsComplete.Contains(mission._MissionId);
    }

    public bool isMissionNewlyComplete(string missionId)
    {
        return _MissionsNewlyComplete.Contains(missionId);
    }

    public void setMissionComplete(string missionId)
    {
        // Completing a mission twice neither duplicates it nor flags it again, and skips the
        // write.
        if (!_MissionsComplete.Contains(missionId))
        {
            _MissionsComplete.Add(missionId);
            _MissionsNewlyComplete.Add(missionId);
            writeClientData();
        }
    }

    public void setNewlyCompleteMissionAsShown(string missionId)
    {
        _MissionsNewlyComplete.Remove(missionId);
        writeClientData();
    }
    #endregion

    #region Ghosts
    string getLocalGhostPath(string levelId, int carTier)
    {
        // For example, level "L1" and tier 2 give "me/L1.tier.2".
        return string.Format("me/{0}.tier.{1}", levelId, carTier);
    }

    /// <summary>
    /// The player's best ghost for the level and tier, or null, from the device.
    /// </summary>
    public void getLocalGhost(string levelId, int carTier, Action<Ghost> callback)
    {
        string path = getLocalGhostPath(levelId, carTier);
        // With no local file, callback runs at once with null. Otherwise it runs when the loader
        // calls back, with the loaded object cast by as (null if it is not a Ghost).
        if (SMGhostLoader.HaveGhostLocally(path))
            Singleton<SMFileLoader>.Instance.loadFile(SMGhostLoader.GhostName(path), ghost => callback(ghost as Ghost), false);
        else
            callback(null);
    }

    /// <summary>
    /// Whether the current best ghost of that tier is on the leaderboard.
    /// </summary>
    public bool havePrevPostedGhostTier(string levelId, int carTier)
    {
        return getLevelSaveData(levelId).havePrevPostedGhost(carTier);
    }

    public string getCurrUploadingGhostLevelId()
    {
        return _CurrUploadingGhostLevelId;
    }

    public string getCurrPostingLeaderboardLevelId()
    {
        return _CurrPostingLeaderboardLevelId;
    }

    /// <summary>
    /// Uploads the ghost (to the path others load it from), then posts its time; a ghost already
    /// posted reports success at once.
    /// </summary>
    public void postGhost(string levelId, int carTier, Ghost ghost, Action<bool> onFinished)
    {
        // A posted best needs no new upload; checkAndSetBestTime clears this flag for every new
        // best.
        if (havePrevPostedGhostTier(levelId, carTier))
        {
            onFinished(true);
            return;
        }

        // Converted once and used for both the ghost meta and the leaderboard post, so both carry
        // the same value.
        long lbTime = Singleton<LeaderboardController>.Instance.convertTimeToLBTime(ghost._GhostTime);
        GhostMeta ghostMeta = new GhostMeta { _UserId = AWSBridge.userId(), _Time = lbTime };
        // Set before the upload starts and cleared first in its callback, whatever the result.
        _CurrUploadingGhostLevelId = levelId;
        Singleton<SMGhostLoader>.Instance.SaveGhost(levelId, carTier, ghost, ghostMeta, true, (uploaded) =>
        {
            _CurrUploadingGhostLevelId = null;
            // A failed upload stops here without posting, and the tier stays unposted, so a later
            // call tries again.
            if (!uploaded)
            {
                onFinished(false);
                return;
            }

            _CurrPostingLeaderboardLevelId = levelId;
            Singleton<LeaderboardController>.Instance.PostTime(levelId, carTier, lbTime, (posted) =>
            {
                _CurrPostingLeaderboardLevelId = null;
                if (posted)
                {
                    // Only a successful post marks the tier posted and saves it.
                    getLevelSaveData(levelId).setPrevPostGhost(carTier, true);
                    writeClientData();
                }
                onFinished(posted);
            });
        });
    }

    string getRetardedGhostKey(string levelId, string carId)
    {
        return levelId + "/" + carId;
    }

    public bool shouldSaveRetardedGhost(string levelId, string carId)
    {
        int numSavedPerCarLevel;
        _NumRetardedGhostsSavedPerCarLevel.TryGetValue(getRetardedGhostKey(levelId, carId), out numSavedPerCarLevel);
        // Both limits must have room; a key never saved reads as 0 through TryGetValue.
        return _NumRetardedGhostsSaved < Config.NUM_RETARDED_GHOSTS_TO_SAVE
            && numSavedPerCarLevel < Config.NUM_RETARDED_GHOSTS_TO_SAVE_PER_CAR_LEVEL;
    }

    /// <summary>
    /// Counts the ghost against the limits and uploads it under retarded/level.tier/car/state/.
    /// </summary>
    public void postRetardedGhost(string levelId, int carTier, string carId, Ghost ghost, string levelState)
    {
        string key = getRetardedGhostKey(levelId, carId);
        int numSavedPerCarLevel;
        _NumRetardedGhostsSavedPerCarLevel.TryGetValue(key, out numSavedPerCarLevel);
        // Counted and saved before the upload, so an upload that fails still uses up a slot.
        _NumRetardedGhostsSavedPerCarLevel[key] = numSavedPerCarLevel + 1;
        _NumRetardedGhostsSaved++;
        writeClientData();

        // Level L1, tier 2, car C and state S give "retarded/L1.tier.2/C/S/", then the user id or
        // "anon", a dash and the epoch seconds.
        string path = string.Format("retarded/{0}.tier.{1}/{2}/{3}/{4}-{5}", levelId, carTier, carId, levelState,
                                    AWSBridge.userId() ?? "anon", SMUtils.getTimeSinceEpochSecs());
        Singleton<SMGhostLoader>.Instance.SaveGhost(path, ghost, (uploaded) =>
        {
            // The result is only logged; nothing retries.
            Debug.Log("retarded ghost " + path + " uploaded: " + uploaded);
        });
    }
    #endregion

    #region Social
    public bool haveLikedPubFB()
    {
        return _LikedPubFB;
    }

    public void setLikedPublisherFB(bool liked)
    {
        _LikedPubFB = liked;
        writeClientData();
    }

    public bool haveLikedWelnoRoFB()
    {
        return _LikedWelnoRoFB;
    }

    public void setLikedWelnoRoFB(bool liked)
    {
        _LikedWelnoRoFB = liked;
        writeClientData();
    }

    public bool haveLikedGameFB()
    {
        return _LikedGameFB;
    }

    public void setLikedGameFB(bool liked)
    {
        _LikedGameFB = liked;
        writeClientData();
    }

    public bool haveLikedAllFB()
    {
        return _LikedPubFB && _LikedWelnoRoFB && _LikedGameFB;
    }

    public int GetFBLikeShowAtLevelIndex()
    {
        return _FBLikeShowAtLevelIndex;
    }

    public void SetFBLikeShowAtLevelIndex(int levelIndex)
    {
        _FBLikeShowAtLevelIndex = levelIndex;
        writeClientData();
    }

    public int getFBLikeShownNumSessions()
    {
        return _FBLikeShownNumSessions;
    }

    public void setFBLikeShownNumSessions()
    {
        // Stores the current session count from the base class rather than a value passed in.
        _FBLikeShownNumSessions = getNumSessions();
        writeClientData();
    }

    public double getFBLikeShownPlayTime()
    {
        return _FBLikeShownPlayTime;
    }

    public void setFBLikeShownPlayTime(double playTime)
    {
        _FBLikeShownPlayTime = playTime;
        writeClientData();
    }

    /// <summary>
    /// No achievements service is wired here: logs the achievement of each unlocked car.
    /// </summary>
    public void checkForAndShowAchievements()
    {
        foreach (string carId in _CarsUnlocked)
        {
            CarData carData = CarConfig.getInstance().getCarData(carId);
            if (carData != null && !string.IsNullOrEmpty(carData._GooglePlayAchievementName))
                Debug.Log("achievement earned: " + carData._GooglePlayAchievementName);
        }
    }
    #endregion

    #region Offers, ads and counters
    public int GetNumberOfLossesInARow()
    {
        return _NumLossesInARow;
    }

    public void IncNumberOfLossesInARow()
    {
        _NumLossesInARow++;
        writeClientData();
    }

    public void ResetNumberOfLossesInARow()
    {
        _NumLossesInARow = 0;
        writeClientData();
    }

    public int getNumVideoAdsWatched()
    {
        return _NumVideoAdsWatched;
    }

    public void incNumVideoAdsWatched()
    {
        _NumVideoAdsWatched++;
        writeClientData();
    }

    public double getAgentOfferShownTimestamp()
    {
        return _AgentOfferShownTimestamp;
    }

    public void setAgentOfferShownTimestamp()
    {
        _AgentOfferShownTimestamp = SMUtils.getTimeSinceEpochSecs();
        writeClientData();
    }

    public double getShopAdShownTimestamp()
    {
        return _ShopAdShownTimestamp;
    }

    public void setShopAdShownTimestamp()
    {
        _ShopAdShownTimestamp = SMUtils.getTimeSinceEpochSecs();
        writeClientData();
    }

    public double getSpecialOfferShownPlayTime()
    {
        return _SpecialOfferShownPlayTime;
    }

    public void setSpecialOfferShownPlayTime()
    {
        // Play time, not wall time, unlike the two timestamps above.
        _SpecialOfferShownPlayTime = getPlayTime();
        writeClientData();
    }

    public void SetRemoveAdsOfferShown()
    {
        _RemoveAdsOfferShownPlayTime = getPlayTime();
        writeClientData();
    }

    public int getNumAdRewardWinsOfType(int carTier, EconomyConfig.RewardType type)
    {
        int numWins;
        // A missing key leaves numWins at 0.
        _NumAdRewardsWon.TryGetValue(carTier + "/" + type, out numWins);
        return numWins;
    }

    public void incNumAdRewardsWon(int carTier, EconomyConfig.RewardType type)
    {
        // The first win for a tier and type stores 1 under its key.
        _NumAdRewardsWon[carTier + "/" + type] = getNumAdRewardWinsOfType(carTier, type) + 1;
        writeClientData();
    }

    /// <summary>
    /// True until the warning has been shown once.
    /// </summary>
    public bool showRetryWarning()
    {
        return !_RetryWarningShown;
    }

    public void setRetryWarningShown()
    {
        _RetryWarningShown = true;
        writeClientData();
    }
    #endregion
}
