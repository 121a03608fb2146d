using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen prefabs' buttons and what their clicks call (the inspector-set calls), where they stand on the screen
/// itself; the buttons inside a prefab's parts (area and tier panels, car rows, wallet, results, leaderboard panel,
/// shop rows) are made with those parts.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Per screen class: the button (a Button or GameObject field of that name on the screen or its view holds it),
    /// the handler its click calls (on the screen, else on the view), the argument it passes, and false for a button
    /// the prefab holds hidden until the screen shows it.
    /// </summary>
    private static readonly object[][] BUTTONS =
    {
        new object[] { typeof(SplashScreen), "_PlayBtn", "onPlayPressed" },
        // Shown once the server config is in, if the player is not signed in.
        new object[] { typeof(SplashScreen), "_LoginBtn", "onLoginPressed", null, false },
        new object[] { typeof(MainMenuScreen), "SinglePlayBtn", "onSinglePlayPressed" },
        new object[] { typeof(MainMenuScreen), "MultiplayerBtn", "onMultiplayerPressed" },
        new object[] { typeof(MainMenuScreen), "OptionsBtn", "onOptionsPressed" },
        new object[] { typeof(LeaderboardScreen), "PrevLevelBtn", "onDirectionPressed", "false" },
        new object[] { typeof(LeaderboardScreen), "NextLevelBtn", "onDirectionPressed", "true" },
        new object[] { typeof(CarSelectScreen), "_RaceButton", "HandleNextClicked" },
        new object[] { typeof(CarSelectScreen), "_BuyButton", "OnBuyPressed" },
        new object[] { typeof(CarSelectScreen), "_CardBtn", "OnCardSelectPressed" },
        new object[] { typeof(CarSelectScreen), "PrevCarBtn", "ButtonScrollToNextCar", "false" },
        new object[] { typeof(CarSelectScreen), "NextCarBtn", "ButtonScrollToNextCar", "true" },
        new object[] { typeof(HUDScreen), "_BoostButton", "onBoostPressed" },
        new object[] { typeof(HUDScreen), "PauseBtn", "HandlePause" },
        new object[] { typeof(HUDScreen), "RetryBtn", "HandleRetry" },
        new object[] { typeof(TutorialScreen), "CloseBtn", "HandleCloseScreen" },
        // Shown at the boost stage.
        new object[] { typeof(TutorialScreen), "_BoostButton", "CloseAndBoost", null, false },
        new object[] { typeof(GameOverScreen), "BragBtn", "OnBragPressed" },
        new object[] { typeof(PauseScreen), "CloseBtn", "HandleClose" },
        new object[] { typeof(PauseScreen), "RetryBtn", "HandleRetry" },
        new object[] { typeof(PauseScreen), "MenuBtn", "OnMenuBtnPressed" },
        new object[] { typeof(LoginOptionsScreen), "_FacebookBtn", "onFacebookPressed" },
        new object[] { typeof(LoginOptionsScreen), "_TwitterBtn", "onTwitterPressed" },
        new object[] { typeof(LoginOptionsScreen), "_GooglePlayBtn", "onGooglePlayPressed" },
        new object[] { typeof(LoginOptionsScreen), "_GameCenterBtn", "onGameCenterPressed" },
        new object[] { typeof(LoginOptionsScreen), "CloseBtn", "HandleClose" },
        new object[] { typeof(OptionsScreen), "_LoginBtn", "OnLoginPressed" },
        new object[] { typeof(OptionsScreen), "_LogoutBtn", "OnLogoutPressed" },
        new object[] { typeof(OptionsScreen), "_RateGameBtn", "OnRateGamePressed" },
        new object[] { typeof(OptionsScreen), "_FBLikeBtn", "OnFBLikePressed" },
        new object[] { typeof(OptionsScreen), "CreditsBtn", "OnCreditsPressed" },
        new object[] { typeof(OptionsScreen), "MoreGamesBtn", "OnMoreGamesPressed" },
        new object[] { typeof(OptionsScreen), "PrivacyBtn", "OnPrivacyPressed" },
        new object[] { typeof(OptionsScreen), "BuildNumBtn", "OnBuildNumPressed" },
        new object[] { typeof(OptionsScreen), "HeaderBtn", "OnHeaderPressed" },
        new object[] { typeof(PopupScreen), "_LeftButton", "onLeftButtonPress" },
        new object[] { typeof(PopupScreen), "_RightButton", "onRightButtonPress" },
        new object[] { typeof(PopupScreen), "_MiddleButton", "onMiddleButtonPress" },
        new object[] { typeof(ShopUpsellScreen), "GotoShopBtn", "onGotoShop" },
        new object[] { typeof(RateGameScreen), "YesBtn", "HandleYes" },
        new object[] { typeof(RateGameScreen), "NeverBtn", "HandleNever" },
        new object[] { typeof(RateGameScreen), "LaterBtn", "HandleLater" },
        new object[] { typeof(RateGameScreen), "CloseBtn", "HandleClose" },
        new object[] { typeof(FacebookLikeScreen), "_PubLikeButton", "HandlePublisherLike" },
        new object[] { typeof(FacebookLikeScreen), "_SMLikeButton", "HandleWelnoRoLike" },
        new object[] { typeof(FacebookLikeScreen), "_GameLikeButton", "HandleGameLike" },
        new object[] { typeof(AgentOfferScreen), "AcceptBtn", "onOfferAccepted" },
        new object[] { typeof(RewardCompleteScreen), "ContinueBtn", "onContinuePressed" },
        new object[] { typeof(MaxCarSpecialOfferScreen), "BuyBtn", "OnBuyPressed" },
        new object[] { typeof(CardSelectScreen), "_SelectButton", "OnSkinSelectPressed" },
        new object[] { typeof(CardSelectScreen), "_BuyButton", "OnSkinBuyPressed" },
        new object[] { typeof(ShareScreen), "ShareBtn", "OnSharePressed" },
    };

    /// <summary>The screen's buttons of BUTTONS, each set in the field of its name.</summary>
    private static void SetUpButtons(GameObject prefab)
    {
        SMScreen screen = prefab.GetComponent<SMScreen>();
        SMScreenView view = prefab.GetComponent<SMScreenView>();
        foreach (object[] row in BUTTONS)
        {
            if ((Type)row[0] != screen.GetType())
            {
                continue;
            }
            string name = (string)row[1], method = (string)row[2];
            MonoBehaviour target = screen.GetType().GetMethod(method) != null ? screen : (MonoBehaviour)view;
            Button button = MenuParts.CallButton(prefab, name, target, method, row.Length > 3 ? (string)row[3] : null);
            button.gameObject.SetActive(row.Length < 5 || (bool)row[4]);
            foreach (MonoBehaviour holder in new MonoBehaviour[] { screen, view })
            {
                FieldInfo field = holder == null ? null : holder.GetType().GetField(name);
                if (field != null)
                {
                    field.SetValue(holder, field.FieldType == typeof(GameObject) ? (object)button.gameObject : button);
                }
            }
        }
    }
}
