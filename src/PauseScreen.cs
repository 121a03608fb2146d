/*
 * Runs the in-game pause menu. Close and back both register the unpause action and pop. Retry
 * first shows a warning popup when the profile asks for it and marks the warning shown; otherwise
 * it retries at once. RetryLevel pops the pause screen and attaches the level restart to whichever
 * screen is then current, so the restart runs after that transition.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PauseScreen : SMScreen
{
    public PauseScreen()
    {

    }

    //---------------------------------------------------
    // Core
    //---------------------------------------------------

    public override void onBackPressed()
    {
        HandleClose();
    }

    public void ToggleSfx()
    {
        AudioManager.getInstance().ToggleSfxEnabled();
        if (AudioManager.getInstance().isSfxEnabled())
        {
            AudioManager.getInstance().PlayButtonClickAudio();
        }
    }

    public void ToggleMusic()
    {
        AudioManager.getInstance().ToggleMusicEnabled();
        if (AudioManager.getInstance().isMusicEnabled())
        {
            // Unlike the options screen, this restarts the in-game track at the configured in-game
            // volume.
            AudioManager.getInstance().PlayMusic(AudioConfig.ID_INGAME_MUSIC, false, true, true, 0f, false, Config.INGAME_MUSIC_VOLUME);
        }
    }

    public void HandleClose()
    {
        AddPostTransitionAction(CoreGameController.ACTION_UNPAUSE_GAME);
        ScreenManager.GetInstance().PopScreen();
    }

    public void HandleRetry()
    {
        // Once the warning has been marked shown, later retries skip straight to RetryLevel while
        // the profile keeps reporting no warning.
        if (OnlineProfile.getInstance().showRetryWarning())
        {
            OnlineProfile.getInstance().setRetryWarningShown();

            // The first button and the final back delegate both just pop the popup; the second
            // button goes on to OnRetryLevelPressed.
            ScreenManager.GetInstance().createPopupScreen(PopupScreen.PopupType.TwoButtons,
                MasterText.GetText(71), 
                MasterText.GetText(72), 
                MasterText.GetText(74), 
                delegate() { ScreenManager.GetInstance().PopScreen(); },
                MasterText.GetText(73), 
                delegate() { OnRetryLevelPressed(); },
                null, null,
                delegate() { ScreenManager.GetInstance().PopScreen(); });
        }
        else
        {
            RetryLevel();
        }
    }

    public void OnRetryLevelPressed()
    {
        // Pops the warning popup first, then attaches RetryLevel to the pause screen now on top,
        // so that screen is popped only after the popup's transition.
        ScreenManager.GetInstance().PopScreen();
        ScreenManager.GetInstance().GetCurrentScreen().AddPostTransitionAction(RetryLevel);
    }

    public void RetryLevel()
    {
        ScreenManager.GetInstance().PopScreen();
        // The restart is attached to the screen under the pause screen, after the pause screen has
        // been popped.
        ScreenManager.GetInstance().GetCurrentScreen().AddPostTransitionAction(() =>
        {
            CoreGameController.getInstance().restartLevel(true);
        });
    }

    public void OnMenuBtnPressed()
    {
        CoreGameController.getInstance().ExitToMainMenuFromInGameScreen(this);
    }

    public void OnRestartBtnPressed()
    {
        HandleRetry();
    }

    public string getLevelId()
    {
        return CoreGameController.getInstance().getLevelId();
    }

    public int getCarTier()
    {
        return CoreGameController.getInstance().getCarTier();
    }

    public LevelsConfig.LevelType getLevelType()
    {
        return CoreGameController.getInstance().getLevelType();
    }
}
