/*
 * Shows the current level's name and mirrors the music and effects toggles. As in the options
 * view, listeners are cleared before isOn is set and attached afterward, so the initial value does
 * not toggle audio and a repeated init does not stack handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PauseScreenView : SMScreenView
{
    private PauseScreen _PauseScreen;
    public Toggle _MusicCheckbox;
    public Toggle _SfxCheckbox;
    public TextMeshProUGUI _LevelText;

    public PauseScreenView() : base()
    {

    }

    public override void init(SMScreen screen)
    {
        base.init(screen);
        _PauseScreen = screen as PauseScreen;

        _LevelText.text = LevelsConfig.getInstance().getLevelNameFromId(_PauseScreen.getLevelId());

        _MusicCheckbox.onValueChanged.RemoveAllListeners();
        _MusicCheckbox.isOn = AudioManager.getInstance().isMusicEnabled();
        _MusicCheckbox.onValueChanged.AddListener((bool value) =>
        {
            _PauseScreen.ToggleMusic();
        });

        _SfxCheckbox.onValueChanged.RemoveAllListeners();
        _SfxCheckbox.isOn = AudioManager.getInstance().isSfxEnabled();
        _SfxCheckbox.onValueChanged.AddListener((bool value) =>
        {
            _PauseScreen.ToggleSfx();
        });
    }
}
