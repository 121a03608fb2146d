using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Core;
using GameSparks.Server;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The menus: career, leaderboards, racing their ghosts, quickplay, challenges, posting.</summary>
public class MenuTests
{
    private const string MENU = Logged.PLAY;
    private const string FIRST_TRACK = MENU + "tap onSinglePlayPressed\nwait 3\ntap desert1\nwait 3\ntap _Btn 0\nwait 3\n";
    private const string LEADERBOARD = MENU + "tap onMultiplayerPressed\nwait 3\ntap OnTierSelected 1\nwait 3\ntap desert1\nwait 3\ntap _Btn 0\nwait 3\n";
    /// <summary>A signed-out player's Friends tab offers the sign-in.</summary>
    private const string SIGN_IN = "tap _FriendsTabBtn\nwait 2\ntap OnSocialConnectClicked\nwait 2\ntap onFacebookPressed\nwait 5\n";

    /// <summary>... where the first track is won, its best time 09.95 at tier 1.</summary>
    private static string FirstTrackWon()
    {
        string dir = Logged.LaunchedDataDir();
        Fresh.Run(dir, () => Play.Start(FIRST_TRACK + Logged.TUTORIAL_RACE));
        return dir;
    }

    private static string[] Screens(string output)
    {
        return output.Split('\n').Where(line => line.StartsWith("screens: ")).Select(line => line.Substring(9)).ToArray();
    }

    /// <summary>
    /// The career opens on the unlocked area (a locked one ignores the tap, area 5 is hidden, more is
    /// "coming soon") and its unlocked track (a locked one ignores the tap), racing the easy ghost; once that
    /// track is won, it brings the hard ghost.
    /// </summary>
    [Fact]
    public void CareerRacesAnOpenTrackOfAnOpenArea()
    {
        Fresh.Run(Logged.LaunchedDataDir(), () =>
        {
            string output = Play.Start(MENU + "tap onSinglePlayPressed\nwait 3\ntap snow1\ntap forest2\nwait 2\nscreens\n"
                + "tap onComingSoonSelected\nwait 2\nshow\ntap onMiddleButtonPress\nwait 2\n"
                + "tap desert1\nwait 3\ntap _Btn 1\nwait 2\nscreens\ntap _Btn 0\nwait 3\nscreens");
            Assert.Contains("error: nothing to tap: forest2", output);
            Assert.Contains("_HeaderText: COMING SOON", output);
            Assert.Equal(new[] { "ID_PREGAME_BG ID_AREA_SELECT", "ID_PREGAME_BG ID_TRACK_SELECT", "ID_HUD ID_CAR_SELECT" }, Screens(output));
            Assert.Equal("1-0", CoreGameController.getInstance().getLevelMetadata().getLevelId());
            Assert.Equal(CoreGameController.GameType.EasyGhost, CoreGameController.getGameType());

            // (With three tracks open, the car select now offers a rewarded video.)
            output = Play.Do(Logged.TUTORIAL_RACE + "tap OnNextPressed\nwait 2\ntap OnMenuPressed\nwait 5\nscreens\ntap _Btn 0\nwait 3\nscreens");
            Assert.Equal(new[] { "ID_PREGAME_BG ID_TRACK_SELECT", "ID_HUD ID_CAR_SELECT ID_AGENT_OFFER" }, Screens(output));
            Assert.Equal(CoreGameController.GameType.HardGhost, CoreGameController.getGameType());
            Assert.Equal(0, Engine.ExceptionCount);
        });
        // With the hidden area 5 open, the last area's button, one place lower, stays locked.
        Fresh.Run(Logged.LaunchedDataDir(), () =>
        {
            Play.Start(MENU);
            OnlineProfile.getInstance().unlockLevel("5-0", false, true);
            Play.Do("tap onSinglePlayPressed\nwait 3");
            Assert.Throws<System.ArgumentException>(() => Play.Do("tap forest3"));
            Assert.Equal("screens: ID_PREGAME_BG ID_AREA_SELECT\n", Play.Do("wait 2\nscreens"));
        });
    }

    /// <summary>
    /// Winning the first area's three tracks against the hard ghosts (boosted) completes the area and
    /// unlocks its bonus track: the track select plays the unlock ceremony, and once it ends the bonus track's
    /// button starts it.
    /// </summary>
    [Fact]
    public void WinningAnAreasTracksUnlocksItsBonusTrackWithItsCeremony()
    {
        Fresh.Run(() =>
        {
            Play.Start(Logged.PLAY + Logged.TUTORIAL_RACE);
            for (int track = 0; track < 3; track++)
            {
                Play.Do("tap OnNextPressed\nwait 2\ntap OnMenuPressed\nwait 3\ntap _Btn " + track + "\nwait 8");
                Logged.Race();
                Assert.Contains("_WinPlaceText: 1<sup>ST</sup> PLACE", Play.Do("wait 3\ntap _BoostButton\nwait 25\nshow"));
            }
            Assert.EndsWith("ID_AREA_SELECT ID_AREA_COMPLETE\n", Play.Do("tap OnNextPressed\nwait 2\ntap OnMenuPressed\nwait 6\nscreens"));
            Assert.True(OnlineProfile.getInstance().isLevelUnlocked("1-3"));

            Play.Do("key Escape\nwait 2\ntap desert1\nwait 1");
            TrackSelectScreenView view = Object.FindObjectOfType<TrackSelectScreenView>();
            Assert.True(view.IsCeremonyActive());
            Play.Do("wait 5");
            Assert.False(view.IsCeremonyActive());
            // Opened again (the rate prompt, now due, put off), each bonus button's animator holds its own state: no
            // second ceremony.
            Play.Do("key Escape\nwait 2\ntap desert1\nwait 3\ntap HandleLater\nwait 2");
            Assert.Equal(0, Engine.ExceptionCount);
            Assert.EndsWith("screens: ID_HUD ID_CAR_SELECT\n", Play.Do("tap _Btn 3\nwait 8\nscreens"));
            Assert.Equal("1-3", CoreGameController.getInstance().getLevelId());
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// A locked tier answers with a popup; the unlocked one leads through area and track to the
    /// track's leaderboard, where a signed-out player's best time stands as their own row; the arrows step
    /// through the area's unlocked tracks (wrapping), the tier tabs and the Friends tab (asking to sign in).
    /// </summary>
    [Fact]
    public void LeaderboardsShowTheTracksOfTheOpenTier()
    {
        Fresh.Run(FirstTrackWon(), () =>
        {
            string output = Play.Start(MENU + "tap onMultiplayerPressed\nwait 3\ntap OnTierSelected 2\nwait 2\nshow\n"
                + "tap onMiddleButtonPress\nwait 2\ntap OnTierSelected 1\nwait 3\ntap desert1\nwait 3\ntap _Btn 0\nwait 3\nscreens\nshow");
            Assert.Contains("_HeaderText: TIER LOCKED", output);
            Assert.EndsWith("screens: ID_PREGAME_BG ID_LEADERBOARD\n_RankText: 1\n_NameText: You\n_TimeText: 09.95\n"
                + "_NoConnectionText: \n_NoScoresText: \n_LevelNameText: 1-0\n", output);

            Assert.EndsWith("_LevelNameText: 1-1\n", Play.Do("tap onDirectionPressed true\nwait 3\nshow"));
            Assert.EndsWith("_LevelNameText: 1-2\n", Play.Do("tap onDirectionPressed false\ntap onDirectionPressed false\nwait 3\nshow"));
            Play.Do("tap onDirectionPressed true\nwait 3");
            Assert.Single(Object.FindObjectsOfType<LeaderboardEntry>());
            Play.Do("tap onTierTabPressed 1\nwait 3");
            Assert.Empty(Object.FindObjectsOfType<LeaderboardEntry>());
            Play.Do("tap _FriendsTabBtn\nwait 3");
            LeaderboardPanelView view = Object.FindObjectOfType<LeaderboardPanelView>();
            Assert.True(view._LoginObj.activeSelf);
            Assert.False(view._FriendsTabBtn.interactable);
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// The leaderboard's list: a signed-out player's best time takes its place among the other players' times (before an
    /// equal one), the rows after it one rank down; dragging the list to its end pages in the rest.
    /// </summary>
    [Fact]
    public void LeaderboardRowsKeepTheirOrderAndPageInTheRest()
    {
        Fresh.Run(FirstTrackWon(), () =>
        {
            Play.Start("wait 3");
            // 25 other players have posted times on the first track: 4.95 s to 16.95 s, 9.95 among them.
            for (int i = 0; i < 25; i++)
            {
                GSData auth = LocalGameServer.Handle(new GSData(new Dictionary<string, object> { { "@class", ".DeviceAuthenticationRequest" }, { "deviceId", "other" + i } }), null);
                LocalGameServer.Handle(new GSData(new Dictionary<string, object> { { "@class", ".LogEventRequest" }, { "eventKey", "postTime" },
                    { "game", Config.GAMENAME }, { "level", "1-0" }, { "carTier", 1L }, { "time", 4950L + 500L * i } }), auth.GetString("authToken"));
            }
            Play.Do(LEADERBOARD);
            LeaderboardPanelView view = Object.FindObjectOfType<LeaderboardPanelView>();
            Assert.Equal(21, view._ScrollContentObj.GetComponentsInChildren<LeaderboardEntry>().Length);
            Play.Do("drag end\nwait 3");

            LeaderboardEntry[] rows = view._ScrollContentObj.GetComponentsInChildren<LeaderboardEntry>();
            Assert.Equal(Enumerable.Range(1, 26).Select(rank => rank.ToString()), rows.Select(row => row._RankText.text));
            Assert.Equal(new[] { "09.45", "09.95", "09.95", "10.45" }, rows.Skip(9).Take(4).Select(row => row._TimeText.text));
            Assert.Equal("You", rows[10]._NameText.text);
            Assert.Equal("16.95", rows[25]._TimeText.text);
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// Signing in on the leaderboard posts the best time and uploads its ghost; a Friends
    /// list of the player alone offers the invite, which shares the link; the row's race button downloads that
    /// ghost and races it; from the results, the challenge's race button races the challenger again.
    /// </summary>
    [Fact]
    public void SignedInTimesArePostedWithGhostsThatCanBeRacedAndRematched()
    {
        Fresh.Run(FirstTrackWon(), () =>
        {
            string output = Play.Start(LEADERBOARD + SIGN_IN + "show");
            Assert.Contains("_NameText: Local Player\n_TimeText: 09.95\n", output);
            Assert.True(OnlineProfile.getInstance().havePrevPostedGhostTier("1-0", 1));
            Assert.Single(Directory.GetFiles(Path.Combine(Engine.DataDir, "aws", "s3"), "9950.gst", SearchOption.AllDirectories));
            output = Logged.Do("tap OnInviteClicked\nwait 1");
            Assert.Contains(Config.INVITE_FRIENDS_LINK + ")", output);
            Assert.Contains("startActivity(android.content.Intent)", output);
            // The posted time is in the player's country's list too.
            Assert.Contains("_NameText: Local Player\n_TimeText: 09.95\n", Play.Do("tap _CountryTabBtn\nwait 3\nshow"));
            Assert.Equal(LeaderboardPanel.LeaderboardCategory.Country, Object.FindObjectOfType<LeaderboardPanel>().getLeaderboardCategory());
            Play.Do("tap _WorldTabBtn\nwait 3");

            output = Play.Do("tap _RaceBtn 0\nwait 3\nkey Escape\nwait 2\nscreens");
            Assert.Equal(new[] { "ID_HUD ID_CAR_SELECT" }, Screens(output));
            Assert.Equal(CoreGameController.GameType.Leaderboard, CoreGameController.getGameType());

            output = Play.Do("tap HandleNextClicked\nwait 25\nscreens\ntap ChallengeRaceBtn\nwait 5\nscreens");
            Assert.Equal(new[] { "ID_HUD ID_GAME_OVER", "ID_HUD ID_CAR_SELECT" }, Screens(output));
            Assert.Equal(CoreGameController.GameType.Challenge, CoreGameController.getGameType());
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>The results of a track not yet won offer no challenge.</summary>
    [Fact]
    public void ALostTrackOffersNoChallenge()
    {
        Fresh.Run(Logged.LaunchedDataDir(), () =>
        {
            // Zigzagging across the road, the player finishes behind both ghosts.
            string output = Play.Start(FIRST_TRACK + "tap HandleNextClicked\nwait 4\nhold LeftArrow 2\nhold RightArrow 4\nhold LeftArrow 4\n"
                + "hold RightArrow 4\nhold LeftArrow 2\nwait 30\ntap HandleCloseScreen\nwait 10\nscreens\ntap ChallengeRaceBtn\nwait 2\nscreens");
            Assert.Equal(new[] { "ID_HUD ID_GAME_OVER", "ID_HUD ID_GAME_OVER" }, Screens(output));
            Assert.Contains("error: nothing to tap: ChallengeRaceBtn", output);
            Assert.True(Object.FindObjectOfType<ChallengePanelView>()._LevelIncompleteText.enabled);
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// Quickplay with nobody on the leaderboards races a built-in ghost; once another player (on
    /// another device, the same server) has posted, it races their downloaded ghost.
    /// </summary>
    [Fact]
    public void QuickplayRacesAnotherPlayersGhostElseABuiltInOne()
    {
        string other = FirstTrackWon();
        Fresh.Run(other, () => Play.Start(LEADERBOARD + SIGN_IN));
        string dir = Logged.LaunchedDataDir();
        Fresh.Run(dir, () =>
        {
            Assert.EndsWith("screens: ID_HUD ID_CAR_SELECT\n", Play.Start(MENU + "tap onMultiplayerPressed\nwait 3\ntap OnTierSelected 1\nwait 3\ntap _QuickplayBtn\nwait 5\nscreens"));
            Assert.Equal(CoreGameController.GameType.Quickplay_EasyGhost, CoreGameController.getGameType());
        });

        // The server and its ghost store are shared by every device.
        File.Copy(Path.Combine(other, "gamesparks_server.json"), Path.Combine(dir, "gamesparks_server.json"), true);
        foreach (string file in Directory.GetFiles(Path.Combine(other, "aws", "s3"), "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(dir, Path.GetRelativePath(other, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        Fresh.Run(dir, () =>
        {
            Assert.EndsWith("screens: ID_HUD ID_CAR_SELECT\n", Play.Start(MENU + "tap onMultiplayerPressed\nwait 3\ntap OnTierSelected 1\nwait 3\ntap _QuickplayBtn\nwait 5\nscreens"));
            Assert.Equal(CoreGameController.GameType.Quickplay, CoreGameController.getGameType());
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }
}
