using UnityEngine.StandIn;
using Xunit;

public class OptionsTests
{
    /// <summary>
    /// From the menu's options, the music and sound toggles are kept on the device; credits
    /// and back; more games and privacy open their pages.
    /// </summary>
    [Fact]
    public void OptionsToggleTheSoundAndOpenTheirPages()
    {
        Fresh.Run(Logged.LaunchedDataDir(), () =>
        {
            Assert.EndsWith("ID_MAIN_MENU ID_OPTIONS\n", Play.Start(Logged.PLAY + "tap onOptionsPressed\nwait 1\nscreens"));
            Play.Do("tap _MusicCheckbox\ntap _SfxCheckbox");
            Assert.False(DeviceProfileBase.isMusicEnabled());
            Assert.False(DeviceProfileBase.isSfxEnabled());
            Play.Do("tap _SfxCheckbox");
            Assert.True(DeviceProfileBase.isSfxEnabled());
            string output = Logged.Do("tap OnMoreGamesPressed\ntap OnPrivacyPressed");
            Assert.Contains("OpenURL " + Config.MORE_GAMES_URL, output);
            Assert.Contains("OpenURL " + Config.PRIVACY_POLICY_URL, output);
            Assert.EndsWith("ID_MAIN_MENU ID_CREDITS\n", Play.Do("tap OnCreditsPressed\nwait 1\nscreens"));
            Assert.EndsWith("ID_MAIN_MENU ID_OPTIONS\n", Play.Do("key Escape\nwait 1\nscreens"));
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// The hidden debug screen opens only after build number, header, then the top-right,
    /// bottom-left and bottom-right corners, in that order; it shows the cloud identity.
    /// </summary>
    [Fact]
    public void DebugScreenOpensOnlyAfterTheSequenceInOrder()
    {
        Fresh.Run(Logged.LaunchedDataDir(), () =>
        {
            Play.Start(Logged.PLAY + "tap onOptionsPressed\nwait 1");
            // Each click is let go after its frame, so clicks in a row are separate presses.
            const string CORNERS = "click 1910 1070\nclick 10 10\nclick 1910 10\nwait 1\nscreens";
            Assert.EndsWith("ID_MAIN_MENU ID_OPTIONS\n", Play.Do("tap OnHeaderPressed\ntap OnBuildNumPressed\n" + CORNERS));
            Assert.EndsWith("ID_MAIN_MENU ID_OPTIONS\n", Play.Do("tap OnBuildNumPressed\ntap OnHeaderPressed\nclick 10 10\n" + CORNERS));
            Assert.EndsWith("ID_OPTIONS ID_DEBUG\n", Play.Do("tap OnBuildNumPressed\ntap OnHeaderPressed\n" + CORNERS));
            Assert.Contains("\"awsId\": \"" + AWSBridge.userId() + "\"", Play.Do("show"));
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }
}
