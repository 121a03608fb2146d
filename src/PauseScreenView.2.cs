/*
 * Builds the pause view. It shows the level name for the current level id and wires the checkboxes
 * the same way as options.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class PauseScreenView : SMScreenView {
	PauseScreen _PauseScreen;

	public Toggle _MusicCheckbox;
    public Toggle _SfxCheckbox;

    public TextMeshProUGUI _LevelText;

	public override void init(SMScreen screen) {
		base.init(screen);

		_PauseScreen = screen as PauseScreen;

		_LevelText.text = LevelsConfig.getInstance().getLevelNameFromId(CoreGameController.getInstance().getLevelId());

        // Clearing listeners before setting isOn keeps the first value from toggling audio. The
        // handlers only flip the setting and ignore the new value.
        _MusicCheckbox.onValueChanged.RemoveAllListeners();
        _MusicCheckbox.isOn = AudioManager.getInstance().isMusicEnabled();
        _MusicCheckbox.onValueChanged.AddListener (a => _PauseScreen.ToggleMusic ());

        _SfxCheckbox.onValueChanged.RemoveAllListeners();
        _SfxCheckbox.isOn = AudioManager.getInstance().isSfxEnabled();
        _SfxCheckbox.onValueChanged.AddListener (a => _PauseScreen.ToggleSfx ());
	}
}
