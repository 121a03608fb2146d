using UnityEngine;
using I2.Loc;

/// <summary>
/// Each rating choice queues its RateGameController action, then pops. Close pops without any
/// action.
/// </summary>
public class RateGameScreen : SMScreen {
	public void HandleYes() {
        AddPostTransitionAction(RateGameController.ACTION_RATE_GAME);
        ScreenManager.GetInstance().PopScreen();
    }

	public void HandleNever() {
        AddPostTransitionAction(RateGameController.ACTION_RATE_GAME_NEVER);
        ScreenManager.GetInstance().PopScreen();
    }

	public void HandleLater() {
        AddPostTransitionAction(RateGameController.ACTION_RATE_GAME_LATER);
        ScreenManager.GetInstance().PopScreen();
    }

	public void HandleClose() {
        ScreenManager.GetInstance().PopScreen();
    }
}
