using UnityEngine.StandIn;
using Xunit;

public class StartUpTests
{
    /// <summary>Job 1: the first scene wakes, AppManager's start-up runs, the splash shows.</summary>
    [Fact]
    public void FirstSceneStartsTheServicesAndShowsTheSplash()
    {
        Fresh.Run(() =>
        {
            string output = Play.Start("wait 3\nscreens");
            Assert.Contains("screens: ID_PREGAME_BG ID_SPLASH_SCREEN", output);
            Assert.NotNull(AppManager.getInstance());
            Assert.True(Singleton<ServerConfig>.Instance.isLoaded());
            Assert.True(OnlineProfile.getInstance().isInitialised());
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }
}
