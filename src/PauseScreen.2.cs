/*
 * Runs the in-game pause menu. Close and back queue an unpause, then pop. Retry may first show a
 * one-time warning popup, and the restart runs as a post-transition action after the pop.
 */
using UnityEngine;
using I2.Loc;

public class PauseScreen : SMScreen {
	public override void onBackPressed() {
        HandleClose();
    }

	public void ToggleSfx() {
        AudioManager.getInstance().ToggleSfxEnabled();

        if (AudioManager.getInstance().isSfxEnabled()) {
            AudioManager.getInstance().PlayButtonClickAudio();
        }
    }

	public void ToggleMusic() {
        AudioManager.getInstance().ToggleMusicEnabled();

        if (AudioManager.getInstance().isMusicEnabled()) {
			// Unlike the options screen, this plays in-game music at the configured volume.
			AudioManager.getInstance().PlayMusic("ID_INGAME_MUSIC", loop: false, volume: Config.INGAME_MUSIC_VOLUME);
        }
    }

	public void HandleClose() {
		AddPostTransitionAction(CoreGameController.ACTION_UNPAUSE_GAME);

        ScreenManager.GetInstance().PopScreen();
    }

	public void HandleRetry() {
        if (OnlineProfile.getInstance().showRetryWarning()) {
            // The warning is marked as shown before the popup opens, so it appears once even if
            // the player cancels.
            OnlineProfile.getInstance().setRetryWarningShown();
            ScreenManager.GetInstance().createPopupScreen(
                PopupScreen.PopupType.TwoButtons,
                MasterText.GetText(69),
                MasterText.GetText(70),
                MasterText.GetText(72),
                ScreenManager.GetInstance().PopScreen,
                MasterText.GetText(71),
                OnRetryLevelPressed,
                null,
                null,
                ScreenManager.GetInstance().PopScreen // backAction
            );
        } else {
            RetryLevel();
        }
    }

	public void OnRetryLevelPressed() {
        ScreenManager.GetInstance().PopScreen();
        // RetryLevel is attached to whatever screen is current after the pop, so it runs as a
        // post-transition action rather than at once.
        ScreenManager.GetInstance().GetCurrentScreen().AddPostTransitionAction(RetryLevel);
    }

	public void RetryLevel() {
        ScreenManager.GetInstance().PopScreen();
        // The restart is attached to the screen current after this pop and runs when that screen's
        // transition ends.
        ScreenManager.GetInstance().GetCurrentScreen().AddPostTransitionAction(() => {
            CoreGameController.getInstance().restartLevel(true);
        });
    }

	public void OnMenuBtnPressed() {
        CoreGameController.getInstance().ExitToMainMenuFromInGameScreen(this);
    }

	public void OnRestartBtnPressed() {
        HandleRetry();
    }

	public string getLevelId() {
        return CoreGameController.getInstance().getLevelId();
    }

	public int getCarTier() {
        return CoreGameController.getInstance().getCarTier();
    }

	public LevelsConfig.LevelType getLevelType() {
        return CoreGameController.getInstance().getLevelType();
    }
}
