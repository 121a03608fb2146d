/*
 * Builds the options view. It shows the version and build code, syncs the music and effects
 * toggles to AudioManager, and shows the login, logout and achievements buttons for the current
 * login state. Listeners are removed before isOn is set and added afterward. Setting the initial
 * value therefore never calls the screen's toggle methods, and a repeated init does not stack
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OptionsScreenView : SMScreenView
{
    private OptionsScreen _OptionsScreen;
    public Toggle _MusicCheckbox;
    public Toggle _SfxCheckbox;
    public Button _RateGameBtn;
    public Button _FBLikeBtn;
    public Button _LoginBtn;
    public Button _LogoutBtn;
    public Button _GPAchievementsBtn;
    public TextMeshProUGUI _BuildNumText;
    public LoadingWidget _LoadingWidget;

    public OptionsScreenView() : base()
    {

    }

    public override void init(SMScreen screen)
    {
        base.init(screen);
        _OptionsScreen = screen as OptionsScreen;

        // Shown as the bundle version followed by the build code in parentheses.
        _BuildNumText.text = SMApplicationHelper.BundleVersion() + " (" + SMApplicationHelper.BundleBuildCode() + ")";

        _MusicCheckbox.onValueChanged.RemoveAllListeners();
        _MusicCheckbox.isOn = AudioManager.getInstance().isMusicEnabled();
        // The listener ignores the new value and asks the screen to flip the audio setting, so the
        // toggle and AudioManager agree only while each change goes through here.
        _MusicCheckbox.onValueChanged.AddListener((bool value) =>
        {
            _OptionsScreen.ToggleMusic();
        });

        _SfxCheckbox.onValueChanged.RemoveAllListeners();
        _SfxCheckbox.isOn = AudioManager.getInstance().isSfxEnabled();
        _SfxCheckbox.onValueChanged.AddListener((bool value) =>
        {
            _OptionsScreen.ToggleSfx();
        });

        updateLogInOutBtns();
    }

    public void updateLogInOutBtns()
    {
        bool isLoggedIn = SocialHelper.getInstance().IsLoggedIn();
        _LoginBtn.gameObject.SetActive(!isLoggedIn);
        _LogoutBtn.gameObject.SetActive(isLoggedIn);
        // The achievements button needs both a SocialHelper login and a Google Play login.
        _GPAchievementsBtn.gameObject.SetActive(isLoggedIn && Singleton<SMGooglePlay>.Instance.IsLoggedIn());
    }

    public override void setLoading(bool loading)
    {
        _LoadingWidget.gameObject.SetActive(loading);
    }
}
