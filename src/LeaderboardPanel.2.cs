/*
 * Drives a leaderboard panel: before showing rows it posts any locally stored ghosts for the
 * level, then fetches one category of rows and hands them to the paired view. Init starts the
 * coroutine, which waits for any upload already in progress for the level and then asks for a
 * local ghost at every car tier. Each answer posts that ghost or is skipped, and
 * onLocalGhostPostComplete counts the answers until all tiers are done. It then loads the chosen
 * category, where logged-in players get a top list or a list around their own rank. Loaded rows
 * update static current and previous player rows, shared by every panel, and the cached row count
 * that paging relies on.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;

public class LeaderboardPanel : MonoBehaviour
{
    // Members
    int _LocalGhostCheckTierIndex;
    /// <summary>
    /// Counts tier checks that have finished during one pass of checkForLocalGhostsToPost; it is
    /// pushed one past the tier count once the leaderboard load has started.
    /// </summary>
    int _NumLocalGhostsLoaded;
    /// <summary>
    /// Zero-based tier index; every query and profile lookup uses _TierIndex + 1, so index 0 asks
    /// for tier 1.
    /// </summary>
    public int _TierIndex;
    private string _UserName = string.Empty;
    LeaderboardCategory _LeaderboardCategory;
    string _LevelId;
    /// <summary>
    /// Mirrors the loading state last passed to the view, so IsLoading can report it without asking
    /// the view.
    /// </summary>
    bool _Loading;
    public LeaderboardPanelView _LeaderboardPanelView;
    public Action<Ghost,LeaderboardRow> onLBEntryGhostDataLoadedCallback;

    public Action _AfterLoginCallback;

    /// <summary>
    /// Static so the player's own row survives across panel instances; each row is tagged with the
    /// level it came from, since the previous and current rows may belong to different levels.
    /// </summary>
    public static LeaderboardRow _PreviousPlayerRow;
    public static string _PreviousPlayerRowLevelId;
    public static LeaderboardRow _CurrentPlayerRow;
    public static string _CurrentPlayerRowLevelId;

    // Categories
    public enum LeaderboardCategory
    {
        None,
        World,
        Country,
        Friends
    }

    public void Init(int tierIndex, LeaderboardCategory leaderboardCategory, string levelId, Action afterLoginCallback)
    {
        _TierIndex = tierIndex;
        _LeaderboardCategory = leaderboardCategory;
        _LevelId = levelId;
        _AfterLoginCallback = afterLoginCallback;
        // The view must be set up before the coroutine starts, because the coroutine calls
        // setLoading, which calls straight into the view.
        _LeaderboardPanelView.Init(this);
        StartCoroutine(checkForLocalGhostsToPost(_LevelId));
    }

    public IEnumerator checkForLocalGhostsToPost(string id)
    {
        _LevelId = id;
        setLoading(true);
        // Only a logged-in player can post ghosts, so a guest skips straight to fetching rows.
        if(SocialHelper.getInstance().IsLoggedIn())
        {
            // Don't try to post any ghosts until we've check for a current post in progress
            string levelId = getLevelId();
            // Polls every half second while the profile reports an upload or leaderboard post for
            // this level, so a local ghost is not posted a second time while it is still being
            // sent.
            while (OnlineProfile.getInstance().getCurrUploadingGhostLevelId() == levelId ||
                OnlineProfile.getInstance().getCurrPostingLeaderboardLevelId() == levelId)
            {
                yield return new WaitForSeconds(0.5f);
            }
            // The counter is reset before any requests go out, so completions from this pass count
            // from zero even if an earlier pass ran.
            _NumLocalGhostsLoaded = 0;

            // Checks every car tier, not only the panel's own, so all unposted local ghosts for
            // the level are sent before the list is fetched; tiers are 1-based here, so i = 0 asks
            // for tier 1.
            for (int i = 0; i < Config.NUM_CAR_TIERS; i++)
            {
                getLocalGhost(getLevelId(), i + 1, onLocalGhostCheckComplete);
            }
        }
        else
        {
            loadLeaderboardCategory();
        }
    }

    public void onLocalGhostCheckComplete(Ghost ghost)
    {
        if (ghost != null)
        {
            // The tier to post under comes from the ghost's car data, not from the loop index that
            // requested it.
            int ghostTier = CarConfig.getInstance().getCarData(ghost._CarId)._TierNum;
            // Success and timeout both lead to onLocalGhostPostComplete, so a failed or slow post
            // still counts toward the total and never stops the leaderboard from loading.
            Singleton<NetworkController>.Instance.RunUnderTimeout<bool>(ConfigFramework.GLOBAL_TIMEOUT_SECS, (onFinishedWrapper) =>
            {
                OnlineProfile.getInstance().postGhost(getLevelId(), ghostTier, ghost, onFinishedWrapper);
            }, (success) =>
            {
                onLocalGhostPostComplete();
            }, () =>
            {
                onLocalGhostPostComplete();
            });
        }
        else
        {
            onLocalGhostPostComplete();
        }
    }

    public void onLocalGhostPostComplete()
    {
        // With three tiers, the third completion brings the count to 3, which matches and triggers
        // the load; the extra increment then makes it 4, so no stray later completion can match
        // again and load twice.
        _NumLocalGhostsLoaded++;

        // Wait til done processing local ghosts to load leaderboard
        if (_NumLocalGhostsLoaded == Config.NUM_CAR_TIERS)
        {
            _NumLocalGhostsLoaded++;
            loadLeaderboardCategory();
        }
    }

    /// <summary>
    /// Falls back to World for None or any other value, so a panel always shows some category.
    /// </summary>
    public void loadLeaderboardCategory()
    {
        // Show default category
        if (_LeaderboardCategory == LeaderboardCategory.World)
        {
            onWorldSelected();
        }
        else if (_LeaderboardCategory == LeaderboardCategory.Country)
        {
            onCountrySelected();
        }
        else if (_LeaderboardCategory == LeaderboardCategory.Friends)
        {
            onFriendsSelected();
        }
        else
        {
            onWorldSelected();
        }
    }

    void updateLeaderboardDataStats(IEnumerable<LeaderboardRow> data)
    {
        // A row counts as the player's when isMe matches it; each match shifts the current row
        // into the previous slot, so if two rows match, the last one becomes current.
        foreach (LeaderboardRow row in data)
        {
            if (isMe(row))
            {
                _PreviousPlayerRow = _CurrentPlayerRow;
                _PreviousPlayerRowLevelId = _CurrentPlayerRowLevelId;
                _CurrentPlayerRow = row;
                _CurrentPlayerRowLevelId = getLevelId();
            }
        }
    }

    public bool isMe(LeaderboardRow data)
    {
        // A row is the player's if either the Facebook id or the Twitter id of a logged-in account
        // equals the id stored on the row.
        return (FacebookUser.IsLoggedIn() && FacebookUser.me.id == data._FbId)
            || (TwitterUser.IsLoggedIn() && TwitterUser.me.id == data._TwId);
    }

    void onLeaderboardDataLoaded(IEnumerable<LeaderboardRow> data)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a
        // reply that comes back after the panel is destroyed does nothing.
        if (this == null)
        {
            return;
        }

        // The last row's rank is stored as the entry count for this level, tier and category; both
        // flags false stands for World. An empty reply leaves the stored count and the player rows
        // as they were.
        if (data.Any())
        {
            updateLeaderboardDataStats(data);
            Singleton<LeaderboardController>.Instance.SetCount(getLevelId(), _TierIndex + 1, data.Last()._Rank, _LeaderboardCategory == LeaderboardCategory.Country, _LeaderboardCategory == LeaderboardCategory.Friends);
        }

        setLoading(false);
        _LeaderboardPanelView.onLeaderboardDataLoaded(data);
    }

    public Int64 getBestTimeLB()
    {
        // Converts the profile's best local time for this level and tier into the leaderboard's
        // time format.
        return Singleton<LeaderboardController>.Instance.convertTimeToLBTime(OnlineProfile.getInstance().getBestTime(getLevelId(), getTierIndex() + 1));
    }

    public string getLevelId()
    {
        return _LevelId;
    }

    public string getLevelName()
    {
        return LevelsConfig.getInstance().getLevelNameFromId(getLevelId());
    }

    public string getUserName()
    {
        return _UserName;
    }

    public void onFetchLeaderboardNoNetwork()
    {
        // Early out. View could be destroyed.
        if (this == null)
        {
            return;
        }

        setLoading(false);
        _LeaderboardPanelView.setNoConnection(true);
    }

    /// <summary>
    /// Takes the two query methods for one category, so World, Country and Friends share one
    /// choice: a player who has posted a ghost at this tier gets the rows around their own rank,
    /// anyone else gets the list from the top.
    /// </summary>
    private void straightOrAroundMe(LeaderboardController.StraightUp straight, LeaderboardController.AroundMe around)
    {
        string levelId = getLevelId();
        // Level and tier are read before the request, so the lambdas use the values from when the
        // request was made.
        int tier = _TierIndex + 1;

        if (havePrevPostedGhostTier())
        {
            Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(ConfigFramework.GLOBAL_TIMEOUT_SECS, (onFinishedWrapper) =>
            {
                around(levelId, tier, onFinishedWrapper);
            }, (data) =>
            {
                onLeaderboardDataLoaded(data);
            }, () =>
            {
                onFetchLeaderboardNoNetwork();
            });
        }
        else
        {
            Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(ConfigFramework.GLOBAL_TIMEOUT_SECS, (onFinishedWrapper) =>
            {
                straight(levelId, tier, onFinishedWrapper);
            }, (data) =>
            {
                onLeaderboardDataLoaded(data);
            }, () =>
            {
                onFetchLeaderboardNoNetwork();
            });
        }
    }
    public void onWorldSelected()
    {
        _LeaderboardCategory = LeaderboardCategory.World;
        setLoading(true);
        _LeaderboardPanelView.onWorldSelected();

        // A logged-in player gets the top or around-me list; a guest has no posted rank, so the
        // list is centred on the best local time at this tier.
        if (SocialHelper.getInstance().IsLoggedIn())
        {
            straightOrAroundMe(Singleton<LeaderboardController>.Instance.WorldLeaderboardQuery, Singleton<LeaderboardController>.Instance.AroundMeLeaderboardQuery);
        }
        else
        {
            // If not logged in show the best times at given tier
            string levelId = getLevelId();
            int tier = _TierIndex + 1;
            float time = OnlineProfile.getInstance().getBestTime(levelId, tier);

            Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(ConfigFramework.GLOBAL_TIMEOUT_SECS, (onFinishedWrapper) =>
            {
                Singleton<LeaderboardController>.Instance.AroundTimeLeaderboardQuery(levelId, tier, time, onFinishedWrapper);
            }, (data) =>
            {
                onLeaderboardDataLoaded(data);
            }, () =>
            {
                onFetchLeaderboardNoNetwork();
            }, true);
        }
    }

    public void onCountrySelected()
    {
        _LeaderboardCategory = LeaderboardCategory.Country;
        setLoading(true);
        _LeaderboardPanelView.onCountrySelected();
        // Same split as onWorldSelected, using the country-scoped queries.
        if (SocialHelper.getInstance().IsLoggedIn())
        {
            straightOrAroundMe(Singleton<LeaderboardController>.Instance.CountryLeaderboardQuery, Singleton<LeaderboardController>.Instance.AroundMeCountryLeaderboardQuery);
        }
        else
        {
            // If not logged in show the best times at given tier
            string levelId = getLevelId();
            int tier = _TierIndex + 1;
            float time = OnlineProfile.getInstance().getBestTime(levelId, tier);

            Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(ConfigFramework.GLOBAL_TIMEOUT_SECS, (onFinishedWrapper) =>
            {
                Singleton<LeaderboardController>.Instance.AroundTimeCountryLeaderboardQuery(levelId, tier, time, onFinishedWrapper);
            }, (data) =>
            {
                onLeaderboardDataLoaded(data);
            }, () =>
            {
                onFetchLeaderboardNoNetwork();
            }, true);
        }
    }

    public void onFriendsSelected()
    {
        _LeaderboardCategory = LeaderboardCategory.Friends;
        setLoading(true);
        _LeaderboardPanelView.onFriendsSelected();
        // Friends needs a connection and a social login; the connection is checked first, so an
        // offline guest sees the no-connection state and not the login prompt.
        if (!SMUtils.hasInternetConnection())
        {
            setLoading(false);
            _LeaderboardPanelView.setNoConnection(true);
        }
        else if (!SocialHelper.getInstance().IsLoggedIn())
        {
            setLoading(false);
            // Loading is cleared before the login prompt, and the prompt stays up until afterLogin
            // hides it.
            _LeaderboardPanelView.ShowSocialLogin(true);
        }
        else
        {
            straightOrAroundMe(Singleton<LeaderboardController>.Instance.FriendLeaderboardQuery, Singleton<LeaderboardController>.Instance.AroundMeFriendLeaderboardQuery);
        }
    }

    public void onLBEntrySelected(LeaderboardRow row, bool isFakeLBRow)
    {
        // Used only by the network path; a local ghost lookup that fails shows its own error
        // popup.
        Action onNoNetwork = () =>
        {
            setLoading(false);
            ScreenManager.GetInstance().createNetworkErrorPopupScreen(null);
        };

        setLoading(true);
        // A row flagged as fake gets its ghost from local storage for the panel's current tier and
        // not from the row, and a missing ghost shows an error popup whose OK button pops that
        // popup.
        if (isFakeLBRow)
        {
            Action<Ghost> localGhostFoundCB = (ghost) =>
            {
                if (ghost != null)
                {
                    onLBEntryGhostDataLoaded(ghost, row);
                }
                else
                {
                    setLoading(false);
                    ScreenManager.GetInstance().createErrorPopupScreen(
                    MasterText.GetText(TextId.COULD_NOT_LOAD_GHOST, string.Empty, string.Empty, string.Empty),
                    MasterText.GetText(TextId.ERROR_LOADING_GHOST, string.Empty, string.Empty, string.Empty),
                    MasterText.GetText(TextId.OK, string.Empty, string.Empty, string.Empty),
                    () =>
                    {
                        ScreenManager.GetInstance().PopScreen();
                    },
                    null
                );
                }
            };

            OnlineProfile.getInstance().getLocalGhost(getLevelId(), getTierIndex() + 1, localGhostFoundCB);
        }
        else
        {
            setLoading(true);
            Singleton<NetworkController>.Instance.RunUnderTimeout<Ghost>(ConfigFramework.GLOBAL_TIMEOUT_SECS, (onFinishedWrapper) =>
            {
                // The row is handed to the ghost loader, which fetches the ghost that belongs to
                // it within the shared timeout.
                Singleton<WelnoRo.SMGhostLoader>.Instance.loadGhost(row, false, onFinishedWrapper, false);
            }, (ghost) =>
            {
                onLBEntryGhostDataLoaded(ghost,row);
            }, () =>
            {
                onNoNetwork();
            }, false);
        }
    }

    public void onLBEntryGhostDataLoaded(Ghost ghost, LeaderboardRow row)
    {
        // The callback is optional; with none set the loaded ghost is dropped and loading stays
        // on.
        if (onLBEntryGhostDataLoadedCallback != null)
        {
            onLBEntryGhostDataLoadedCallback(ghost,row);
        }
    }

    public void getLocalGhost(string levelId, int carTier, Action<Ghost> callback)
    {
        OnlineProfile.getInstance().getLocalGhost(levelId, carTier, callback);
    }

    public bool havePrevPostedGhostTier()
    {
        // Decides whether straightOrAroundMe uses the around-me query for this level and tier.
        return OnlineProfile.getInstance().havePrevPostedGhostTier(getLevelId(), _TierIndex + 1);
    }

    /// <summary>
    /// Pages through the current category from rankOffset for entryCount rows; a None category
    /// sends no request. A timeout only clears loading here, with no no-connection state, so rows
    /// already shown stay on screen.
    /// </summary>
    public void requestMoreEntries(int rankOffset, int entryCount)
    {
        string levelId = getLevelId();
        int tier = _TierIndex + 1;
        if (_LeaderboardCategory == LeaderboardCategory.World)
        {
            setLoading(true);
            Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(ConfigFramework.GLOBAL_TIMEOUT_SECS, (onFinishedWrapper) =>
            {
                Singleton<LeaderboardController>.Instance.WorldLeaderboardQuery(levelId, tier, onFinishedWrapper, rankOffset, entryCount);
            }, (data) =>
            {
                onLeaderboardDataLoaded(data);
            }, () =>
            {
                setLoading(false);
            });
        }
        else if (_LeaderboardCategory == LeaderboardCategory.Country)
        {
            setLoading(true);
            Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(ConfigFramework.GLOBAL_TIMEOUT_SECS, (onFinishedWrapper) =>
            {
                Singleton<LeaderboardController>.Instance.CountryLeaderboardQuery(levelId, tier, onFinishedWrapper, rankOffset, entryCount);
            }, (data) =>
            {
                onLeaderboardDataLoaded(data);
            }, () =>
            {
                setLoading(false);
            });
        }
        else if (_LeaderboardCategory == LeaderboardCategory.Friends)
        {
            setLoading(true);
            Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(ConfigFramework.GLOBAL_TIMEOUT_SECS, (onFinishedWrapper) =>
            {
                Singleton<LeaderboardController>.Instance.FriendLeaderboardQuery(levelId, tier, onFinishedWrapper, rankOffset, entryCount);
            }, (data) =>
            {
                onLeaderboardDataLoaded(data);
            }, () =>
            {
                setLoading(false);
            });
        }
    }

    public int getNumLeaderboardEntriesTotal()
    {
        // Returns the count that onLeaderboardDataLoaded stored from the last row's rank, with the
        // same category flags used to store it.
        return Singleton<LeaderboardController>.Instance.GetCount(getLevelId(), _TierIndex + 1, _LeaderboardCategory == LeaderboardCategory.Country, _LeaderboardCategory == LeaderboardCategory.Friends);
    }

    public int getTierIndex()
    {
        return _TierIndex;
    }

    public LeaderboardCategory getLeaderboardCategory()
    {
        return _LeaderboardCategory;
    }

    public void setLoading(bool loading)
    {
        _Loading = loading;
        _LeaderboardPanelView.setLoading(loading);
    }

    public bool IsLoading()
    {
        return _Loading;
    }

    public bool IsLoggedIn()
    {
        return SocialHelper.getInstance().IsLoggedIn();
    }

    /// <summary>
    /// Opens the login options screen, passing afterLogin in the screen data as the callback to run
    /// when login ends.
    /// </summary>
    public void OnSocialConnectClicked()
    {
        Hashtable data = new Hashtable();
        Action callback = () =>
        {
            afterLogin();
        };
        data.Add("loginCallback", callback);
        data.Add("screenOrigin", "ID_NONE");
        ScreenManager.GetInstance().PushScreen("ID_LOGIN_OPTIONS", data);
    }

    private void afterLogin()
    {
        // Reposts ghosts and reloads only if login worked; the isActiveAndEnabled check is there
        // because Unity cannot start a coroutine on an inactive object.
        if(SocialHelper.getInstance().IsLoggedIn())
        {
            _LeaderboardPanelView.ShowSocialLogin(false);

            if (isActiveAndEnabled)
            {
                StartCoroutine(checkForLocalGhostsToPost(_LevelId));
            }
        }

        // The outside callback runs whether or not login succeeded.
        if (_AfterLoginCallback != null)
        {
            _AfterLoginCallback();
        }
    }

    public void OnNewPanelShown(bool shown)
    {

    }

    public void OnInviteClicked()
    {
        Analytics.getInstance().inviteClicked();

        string subject = "Free Racing";
        string title = "Free Racing";
        // The localised invite text is joined to the configured invite link with a space, then
        // passed to the platform share sheet.
        string description = MasterText.GetText(TextId.INVITE_DESCRIPTION, string.Empty, string.Empty, string.Empty) + " " + Config.INVITE_FRIENDS_LINK;

        SharingSingleton.ShareText(subject, title, description);
    }
}
