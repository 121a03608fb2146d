/*
 * Screen view that shows the level name and a background chosen by the level's type, and passes
 * tier tab presses to the panel view so its list is reset.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LeaderboardScreenView : SMScreenView
{
	public Sprite _DesertBgSprite;
	public Sprite _SnowBgSprite;
	public Sprite _ForestBgSprite;

	public Image _LevelBgImg;
	public TextMeshProUGUI _LevelNameText;
	
	private LeaderboardScreen _LeaderboardScreen;
	
	public LeaderboardPanelView _LeaderboardPanelView;
	
	public override void init(SMScreen screen)
	{
        base.init(screen);

		_LeaderboardScreen = screen as LeaderboardScreen;

		// fromInit skips the list reset while the view is being set up.
		onTierTabPressed(_LeaderboardScreen.getTierIndex(), true);
		setLevelName();
		
		initLevelBg();
    }

    /// <summary>
    /// Checks snow first, then forest; any other level gets the desert background.
    /// </summary>
    void initLevelBg()
    {
		if (LevelsConfig.getInstance().isSnowLevel(_LeaderboardScreen.getLevelId())) {
			_LevelBgImg.sprite = _SnowBgSprite;
		}
		else if (LevelsConfig.getInstance().isForestLevel(_LeaderboardScreen.getLevelId())) {
			_LevelBgImg.sprite = _ForestBgSprite;
		}
		else {
			_LevelBgImg.sprite = _DesertBgSprite;
		}
	}

	public void setLevelName() {
		_LevelNameText.text = _LeaderboardScreen.getLevelName();
	}

    public void onTierTabPressed(int tierIndex, bool fromInit = false)
    {
        if (!fromInit)
        {
            _LeaderboardPanelView.refreshLeaderboardVars();
        }
    }
}
