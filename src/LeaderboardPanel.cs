/*
 * Shows a track's leaderboard in one of three categories and first makes sure the player's own
 * ghost has been posted. Init stores the category and level, sets up the view, then starts a
 * coroutine. The coroutine waits out any upload already running for this level, posts the local
 * ghost if there is one, and then runs the category query. Every query goes through
 * NetworkController.RunUnderTimeout. Results land in onLeaderboardDataLoaded, which updates the
 * static player-row snapshot and the stored total count before handing the rows to the view.
 * Picking a row loads its ghost, either locally or remotely, and passes it to
 * onLBEntryGhostDataLoadedCallback.
 */
using UnityEngine;
using WelnoRo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LeaderboardPanel : MonoBehaviour
{
    /// <summary>
    /// None is never queried directly: loadLeaderboardCategory treats it, like any unmatched value,
    /// as World.
    /// </summary>
    public enum LeaderboardCategory
    {
        None,
        World,
        Country,
        Friends
    }

    private LeaderboardCategory _LeaderboardCategory;
    private string _LevelId;
    private bool _Loading;
    /// <summary>
    /// True from Init until the first setLoading(false); only onLeaderboardDataLoaded reads it, to
    /// decide whether a first Friends load should fall back to World.
    /// </summary>
    private bool _Initialising;
    private string _UserName = string.Empty;

    public LeaderboardPanelView _LeaderboardPanelView;

    /// <summary>
    /// These statics are shared by every panel and outlive it. Each time a row of the player's own
    /// arrives, the current pair shifts into the previous pair, so callers can compare the latest
    /// known rank with the one before it.
    /// </summary>
    public static LeaderboardRow _PreviousPlayerRow;
    public static string _PreviousPlayerRowLevelId;
	public static LeaderboardRow _CurrentPlayerRow;
	public static string _CurrentPlayerRowLevelId;

    /// <summary>
    /// Receives the ghost and row chosen in onLBEntrySelected; if it is null, a loaded ghost is
    /// dropped.
    /// </summary>
    public Action<Ghost, LeaderboardRow> onLBEntryGhostDataLoadedCallback;
    /// <summary>
    /// Runs after the login screen returns, whether or not the login succeeded.
    /// </summary>
    public Action _AfterLoginCallback;
    /// <summary>
    /// The view must be initialised before the coroutine starts, because setLoading(true) inside
    /// the coroutine calls straight into the view.
    /// </summary>
    public void Init(LeaderboardCategory leaderboardCategory, string levelId, Action afterLoginCallback)
    {
        _Initialising = true;
        _LeaderboardCategory = leaderboardCategory;
        _LevelId = levelId;
        _AfterLoginCallback = afterLoginCallback;

        _LeaderboardPanelView.Init(this);

        StartCoroutine(checkForLocalGhostsToPost(_LevelId));
    }

    /// <summary>
    /// Also restarted by afterLogin; storing the id keeps later calls to getLevelId on the same
    /// level.
    /// </summary>
    public System.Collections.IEnumerator checkForLocalGhostsToPost(string id)
    {
        _LevelId = id;

        // check if any ghosts are being posted currently
        // and wait until it is posted and then display the leaderboard panel
        setLoading(true);
        // A logged-out player has no account to post a ghost under, so the leaderboard loads at
        // once.
        if (SocialHelper.getInstance().IsLoggedIn())
        {
            string levelId = getLevelId();
            // Polls every half second while another upload or leaderboard post for this same level
            // is in flight, so the query sees the finished post; there is no upper bound on the
            // wait.
            while (OnlineProfile.getInstance().getCurrUploadingGhostLevelId() == levelId || OnlineProfile.getInstance().getCurrPostingLeaderboardLevelId() == levelId)
            {
                yield return new WaitForSeconds(0.5f);
            }

            getLocalGhost(getLevelId(), onLocalGhostCheckComplete);
        }
        else
        {
            // don't need to post
            loadLeaderboardCategory();
        }
    }

    /// <summary>
    /// Posts the local ghost under its car's tier. Success, failure and timeout all continue into
    /// loadLeaderboardCategory, so the board always appears; the bool result is ignored.
    /// </summary>
    public void onLocalGhostCheckComplete(Ghost ghost)
    {
        if (ghost != null)
        {
            int ghostTier = CarConfig.getInstance().getCarData(ghost._CarId)._TierNum;
            Singleton<NetworkController>.Instance.RunUnderTimeout<bool>(
                ConfigFramework.GLOBAL_TIMEOUT_SECS,
                (Action<bool> onFinishedWrapper) => OnlineProfile.getInstance().postGhost(getLevelId(), ghostTier, ghost, onFinishedWrapper),
                (bool success) => loadLeaderboardCategory(),
                () => { loadLeaderboardCategory(); },
                true);
        }
        else
        {
            // no need to post
            loadLeaderboardCategory();
        }
    }

    /// <summary>
    /// Dispatches the stored category to its selection handler, which also updates the view's
    /// selected tab.
    /// </summary>
    public void loadLeaderboardCategory()
    {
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

    /// <summary>
    /// Only rows that match the logged-in social account change the snapshot. If two rows match,
    /// the second one pushes the first into the previous slot.
    /// </summary>
    void updateLeaderboardDataStats(IEnumerable<LeaderboardRow> data)
    {
            foreach (LeaderboardRow rowData in data)
            {
                if (isMe(rowData))
                {
					_PreviousPlayerRow = _CurrentPlayerRow;
					_PreviousPlayerRowLevelId = _CurrentPlayerRowLevelId;
    				_CurrentPlayerRow = rowData;
					_CurrentPlayerRowLevelId = getLevelId();
                }
            }
    }

    /// <summary>
    /// A row is the player's when the Facebook id or the Twitter id matches a logged-in account; a
    /// row with neither match is someone else's.
    /// </summary>
    public bool isMe(LeaderboardRow data)
    {
        return (FacebookUser.IsLoggedIn() && FacebookUser.me.id == data._FbId) ||
            (TwitterUser.IsLoggedIn() && TwitterUser.me.id == data._TwId);
    }

    void onLeaderboardDataLoaded(IEnumerable<LeaderboardRow> data)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so
        // replies that arrive after the panel is gone are dropped.
        if (this == null)
            return;

        // Only the first Friends load after Init is checked. A list holding nothing but the
        // player's own rows switches the panel to World.
        if (_Initialising && _LeaderboardCategory == LeaderboardCategory.Friends)
        {
            // Starts true, so an empty result also counts as "only me" and switches to World.
            bool isInFriendLeaderboardAlready = true;
            for (int i = 0; i < data.Count(); i++)
            {
                LeaderboardRow row = data.ElementAt(i);
                // if we aren't on our own friend leaderboard, don't set to true and we can transition to world
                if (!SocialHelper.getInstance().isMyLeaderboardRow(row))
                {
                    isInFriendLeaderboardAlready = false;
                    break;
                }
            }

            if (isInFriendLeaderboardAlready)
            {
                // Clearing loading here also clears _Initialising, so the World load that follows
                // cannot trigger this check again.
                setLoading(false);
                onWorldSelected();
                return;
            }
        }

        // The last row's rank is stored as the category's total: rows ranked 41 to 57 store 57. An
        // empty result leaves the stored count unchanged.
        if (data.Any())
        {
            updateLeaderboardDataStats(data);

            // set the total amount of entries on the loaded leaderboard            
            Singleton<LeaderboardController>.Instance.SetCount(
                getLevelId(),
                data.Last()._Rank,
                _LeaderboardCategory == LeaderboardCategory.Country,
                _LeaderboardCategory == LeaderboardCategory.Friends);
        }

        // Every non-empty or empty result ends the spinner, and the view gets the rows even when
        // there are none.
        setLoading(false);
        _LeaderboardPanelView.onLeaderboardDataLoaded(data);
    }

    /// <summary>
    /// Converts the locally saved best time into the leaderboard's time units.
    /// </summary>
    public long getBestTimeLB()
    {
        return Singleton<LeaderboardController>.Instance.convertTimeToLBTime(OnlineProfile.getInstance().getBestTime(getLevelId()));
    }

    public String getLevelId()
    {
        return _LevelId;
    }

    public String getLevelName()
    {
        return LevelsConfig.getInstance().getLevelNameFromId(getLevelId());
    }

    public String getUserName()
    {
        return _UserName;
    }

    /// <summary>
    /// Runs on timeout; the this == null check guards against the panel having been destroyed
    /// meanwhile.
    /// </summary>
    public void onFetchLeaderboardNoNetwork()
    {
        if (this == null)
            return;

        setLoading(false);
        _LeaderboardPanelView.setNoConnection(true);
    }

    /// <summary>
    /// A player with a ghost already posted for this level gets the page around their own entry;
    /// otherwise the list starts from the top. Both paths share the same result and timeout
    /// handlers.
    /// </summary>
    void straightOrAroundMe(LeaderboardController.StraightUp straight, LeaderboardController.AroundMe around)
    {
        string levelId = getLevelId();
        //  if user has a ghost, use 'around me' leaderboard, otherwise, use straight up leaderboard
        if (havePrevPostedGhost())
        {
            Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(
                ConfigFramework.GLOBAL_TIMEOUT_SECS,
                (Action<IEnumerable<LeaderboardRow>> onFinishedWrapper) => around(levelId, onFinishedWrapper),
                (IEnumerable<LeaderboardRow> data) => onLeaderboardDataLoaded(data),
                () => onFetchLeaderboardNoNetwork());
        }
        else
        {
            Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(
                ConfigFramework.GLOBAL_TIMEOUT_SECS,
                (Action<IEnumerable<LeaderboardRow>> onFinishedWrapper) => straight(levelId, onFinishedWrapper),
                (IEnumerable<LeaderboardRow> data) => onLeaderboardDataLoaded(data),
                () => onFetchLeaderboardNoNetwork());
        }
    }

    public void onWorldSelected()
    {
        _LeaderboardCategory = LeaderboardCategory.World;
        setLoading(true);
        _LeaderboardPanelView.onWorldSelected();
        // Logged-out players have no posted entry, so the world board is centred on their local
        // best time instead.
        if (SocialHelper.getInstance().IsLoggedIn())
        {
            straightOrAroundMe(Singleton<LeaderboardController>.Instance.WorldLeaderboardQuery, Singleton<LeaderboardController>.Instance.AroundMeLeaderboardQuery);
        }
        else
        {
            string levelId = getLevelId();
            float time = OnlineProfile.getInstance().getBestTime(levelId);
            Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(
                ConfigFramework.GLOBAL_TIMEOUT_SECS,
                (Action<IEnumerable<LeaderboardRow>> onFinishedWrapper) => Singleton<LeaderboardController>.Instance.AroundTimeLeaderboardQuery(levelId, time, onFinishedWrapper),
                (IEnumerable<LeaderboardRow> data) => onLeaderboardDataLoaded(data),
                () => onFetchLeaderboardNoNetwork());
        }
    }

    public void onCountrySelected()
    {
        _LeaderboardCategory = LeaderboardCategory.Country;
        setLoading(true);
        _LeaderboardPanelView.onCountrySelected();
        // Same split as World, using the country queries.
        if (SocialHelper.getInstance().IsLoggedIn())
        {
            straightOrAroundMe(Singleton<LeaderboardController>.Instance.CountryLeaderboardQuery, Singleton<LeaderboardController>.Instance.AroundMeCountryLeaderboardQuery);
        }
        else
        { 
            // fetch number of users in this level LB
            string levelId = getLevelId();
            float time = OnlineProfile.getInstance().getBestTime(levelId);
            Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(
                ConfigFramework.GLOBAL_TIMEOUT_SECS,
                (Action<IEnumerable<LeaderboardRow>> onFinishedWrapper) => Singleton<LeaderboardController>.Instance.AroundTimeCountryLeaderboardQuery(levelId, time, onFinishedWrapper),
                (IEnumerable<LeaderboardRow> data) => onLeaderboardDataLoaded(data),
                () => onFetchLeaderboardNoNetwork());
        }
    }

    public void onFriendsSelected()
    {
        _LeaderboardCategory = LeaderboardCategory.Friends;
        setLoading(true);
        _LeaderboardPanelView.onFriendsSelected();

        // Friends needs the network before anything else, so no-connection is shown without
        // starting a query.
        if (!SMUtils.hasInternetConnection())
        {
            setLoading(false);
            _LeaderboardPanelView.setNoConnection(true);
            return;
        }

        // Without a social login there are no friends to list, so the login prompt replaces the
        // query and the spinner is cleared.
        if (!SocialHelper.getInstance().IsLoggedIn())
        {
            setLoading(false);
            _LeaderboardPanelView.ShowSocialLogin(true);
        }
        else
        {
            straightOrAroundMe(Singleton<LeaderboardController>.Instance.FriendLeaderboardQuery, Singleton<LeaderboardController>.Instance.AroundMeFriendLeaderboardQuery);
        }
    }

    /// <summary>
    /// A fake row stands for the player's local, unposted result, so its ghost is read from local
    /// storage; a real row's ghost is fetched from the network under the timeout.
    /// </summary>
    public void onLBEntrySelected(LeaderboardRow row, bool isFakeLBRow)
    {
        Action onNoNetwork = () => 
        {
            setLoading(false);
            ScreenManager.GetInstance().createNetworkErrorPopupScreen(null);
        };

        setLoading(true);

        if (isFakeLBRow)
        {
            // A missing local ghost ends loading and shows an error popup whose OK button pops
            // that popup.
            Action<Ghost> NoNetworkWrapper = (ghost)=>
            {
                if (ghost != null)
                {
                    onLBEntryGhostDataLoaded(ghost, row);
                }
                else
                {
                    setLoading(false);
                    ScreenManager.GetInstance().createErrorPopupScreen(
                        MasterText.GetText(TextId.NO_GHOST), // no ghost
                        MasterText.GetText(TextId.NO_GHOST_DESC_2), // ghost is present in your replays so why not share!
                        MasterText.GetText(TextId.OK_CAPS),
                        () => { ScreenManager.GetInstance().PopScreen();});
                }
            };

            OnlineProfile.getInstance().getLocalGhost(getLevelId(), NoNetworkWrapper);
        }
        else
        {
            setLoading(true);
            Singleton<NetworkController>.Instance.RunUnderTimeout<Ghost>(
                ConfigFramework.GLOBAL_TIMEOUT_SECS,
                (Action<Ghost> onFinishedWrapper) => { Singleton<SMGhostLoader>.Instance.loadGhost(row, false, onFinishedWrapper);  },
                (Ghost ghost) => onLBEntryGhostDataLoaded(ghost, row),
                () => onNoNetwork(),
                false);
        }
    }

    /// <summary>
    /// Only forwards the ghost and row; loading is not cleared here, so the callback's owner
    /// decides what happens next.
    /// </summary>
    public void onLBEntryGhostDataLoaded(Ghost ghost, LeaderboardRow row)
    {
        if (onLBEntryGhostDataLoadedCallback != null)
        {
            onLBEntryGhostDataLoadedCallback(ghost, row);
        }
    }

    public void getLocalGhost(String levelId, Action<Ghost> callback)
    {
        OnlineProfile.getInstance().getLocalGhost(levelId, callback);

    }

    public bool havePrevPostedGhost()
    {
        return OnlineProfile.getInstance().havePrevPostedGhost(getLevelId());
    }

    /// <summary>
    /// Pages further into the current category by rank offset and count. A timeout here only clears
    /// the spinner and shows no no-connection state. Category None requests nothing.
    /// </summary>
    public void requestMoreEntries(int rankOffset, int entryCount)
    {
        string levelId = getLevelId();
        if (_LeaderboardCategory == LeaderboardCategory.World)
        {
            setLoading(true);
            Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(
                ConfigFramework.GLOBAL_TIMEOUT_SECS,
                (Action<IEnumerable<LeaderboardRow>> onFinishedWrapper) => Singleton<LeaderboardController>.Instance.WorldLeaderboardQuery(levelId, onFinishedWrapper, rankOffset, entryCount),
                (IEnumerable<LeaderboardRow> data) => onLeaderboardDataLoaded(data),
                () => setLoading(false));
        }
        else if (_LeaderboardCategory == LeaderboardCategory.Country)
        {
            setLoading(true);
            Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(
                ConfigFramework.GLOBAL_TIMEOUT_SECS,
                (Action<IEnumerable<LeaderboardRow>> onFinishedWrapper) => Singleton<LeaderboardController>.Instance.CountryLeaderboardQuery(levelId, onFinishedWrapper, rankOffset, entryCount),
                (IEnumerable<LeaderboardRow> data) => onLeaderboardDataLoaded(data),
                () => setLoading(false));
        }
        else if (_LeaderboardCategory == LeaderboardCategory.Friends)
        {
            setLoading(true);
            Singleton<NetworkController>.Instance.RunUnderTimeout<IEnumerable<LeaderboardRow>>(
                ConfigFramework.GLOBAL_TIMEOUT_SECS,
                (Action<IEnumerable<LeaderboardRow>> onFinishedWrapper) => Singleton<LeaderboardController>.Instance.FriendLeaderboardQuery(levelId, onFinishedWrapper, rankOffset, entryCount),
                (IEnumerable<LeaderboardRow> data) => onLeaderboardDataLoaded(data),
                () => setLoading(false));
        }
    }

    /// <summary>
    /// Reads the total stored by onLeaderboardDataLoaded for this level and category, keyed by the
    /// country and friends flags.
    /// </summary>
    public int getNumLeaderboardEntriesTotal()
    {
        return Singleton<LeaderboardController>.Instance.GetCount(getLevelId(), _LeaderboardCategory == LeaderboardCategory.Country, _LeaderboardCategory == LeaderboardCategory.Friends);
    }

    public LeaderboardCategory getLeaderboardCategory()
    {
        return _LeaderboardCategory;
    }

    /// <summary>
    /// Any call with false ends the initial phase for good, until Init runs again.
    /// </summary>
    public void setLoading(bool loading)
    {
        if (_Initialising && loading != true)
        {
            _Initialising = false;
        }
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
    /// The login screen gets a callback, through the info table, that brings control back to
    /// afterLogin.
    /// </summary>
    public void OnSocialConnectClicked()
    {
            Hashtable info = new Hashtable();
            Action loginCallback = () => afterLogin();
            info.Add("loginCallback", loginCallback);
            info.Add("screenOrigin", "ID_NONE");
            ScreenManager.GetInstance().PushScreen("ID_LOGIN_OPTIONS", info);
    }

    /// <summary>
    /// On a successful login, the ghost check and load start over. The coroutine starts only on an
    /// active component, because Unity cannot start one on an inactive object.
    /// </summary>
    void afterLogin()
    {
        if (SocialHelper.getInstance().IsLoggedIn())
        {
            _LeaderboardPanelView.ShowSocialLogin(false);
            if (isActiveAndEnabled)
            {
                StartCoroutine(checkForLocalGhostsToPost(_LevelId));
            }
        }

        if (_AfterLoginCallback != null)
        {
            _AfterLoginCallback();
        }
    }

    public void OnNewPanelShown(bool shown)
    {
    }

    /// <summary>
    /// Records the click in analytics, then shares the localized invite text with the invite link
    /// appended.
    /// </summary>
    public void OnInviteClicked()
    {
        Analytics.getInstance().inviteClicked();

        string title = "Free Racing";
        string bodyShort = "Free Racing";
        string bodyMessage = MasterText.GetText(TextId.INVITE_LINK_MESSAGE) + " " + Config.INVITE_FRIENDS_LINK;
        SharingSingleton.ShareText(title, bodyShort, bodyMessage);
    }
}
