using System;
using Xunit;

/// <summary>The typed commands as the touch screen: a tap reaches what a finger can.</summary>
public class TouchTests
{
    /// <summary>
    /// A tap reaches a handler only through a button on offer (shown, enabled, interactable) on the top screen: in
    /// single player a locked area, the quickplay (its button destroyed) and a track by its handler (its buttons are
    /// wired in code) are refused; on a locked car, its upgrades (hidden), the skins (hidden) and the max-car offer
    /// (no button calls it); the screen and the profile stay as they were.
    /// </summary>
    [Fact]
    public void TapsReachOnlyTheButtonsOnOffer()
    {
        Fresh.Run(Logged.LaunchedDataDir(), () =>
        {
            Play.Start(Logged.PLAY + "tap onSinglePlayPressed\nwait 2");
            Assert.Throws<ArgumentException>(() => Play.Do("tap onAreaSelected 1"));
            Assert.Throws<ArgumentException>(() => Play.Do("tap onQuickplayPressed"));
            Play.Do("tap onAreaSelected 0\nwait 2");
            Assert.Throws<ArgumentException>(() => Play.Do("tap onTrackSelected 2-0"));
            Play.Do("tap _Btn 0\nwait 8\ntap ButtonScrollToNextCar true\nwait 2");
            foreach (string tap in new[] { "EngineUpgradeBtn", "UpgradeCar TOP_SPEED", "OnCardSelectPressed", "ShowMaxCarSpecialOfferScreen true" })
            {
                Assert.Throws<ArgumentException>(() => Play.Do("tap " + tap));
            }
            Assert.Equal("screens: ID_HUD ID_CAR_SELECT\n", Play.Do("wait 1\nscreens"));
            Assert.Equal(0, OnlineProfile.getInstance().getUpgradeIndex("car7_top_speed"));
            Assert.Equal(ConfigFramework.STARTING_SOFT_CURRENCY, OnlineProfile.getInstance().getSoftCurrency());
        });
    }
}
