using UnityEngine.StandIn;
using Xunit;

public class StartUpTests
{
    /// <summary>
    /// The first scene wakes and AppManager's start-up starts each service (ads,
    /// analytics, the sign-ins, the cloud identity, the server config, notifications, billing)
    /// with no exception; the splash shows.
    /// </summary>
    [Fact]
    public void FirstSceneStartsTheServicesAndShowsTheSplash()
    {
        Fresh.Run(() =>
        {
            string output = Logged.Start("wait 3\nscreens");
            Assert.Contains("Ads: initialized", output);
            Assert.Contains("Analytics: splashScreenAwake", output);
            Assert.Contains("SocialHelper Inited", output);
            Assert.Contains("In CredentialsCallback", output);
            Assert.Contains("AND OFFLINE FLAG False", output);
            Assert.EndsWith("screens: ID_PREGAME_BG ID_SPLASH_SCREEN\n", output);
            Assert.NotNull(AppManager.getInstance());
            Assert.True(Singleton<ServerConfig>.Instance.isLoaded());
            Assert.True(OnlineProfile.getInstance().isInitialised());
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<NotificationsService>());
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<SMOpenIAB>());
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }
}
