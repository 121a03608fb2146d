/*
 * Drives the challenge panel's widgets, showing a loading widget, one of four status texts, or the
 * challenger block with name, rank and picture. Init must run before the view is used, because it
 * stores the ChallengePanel and fills the locked text from that panel's unlock level name.
 * setLoading(true) hides every status text and the challenger block, so a later call can reveal
 * the state that should show.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChallengePanelView : MonoBehaviour 
{
	public Image _ChallengerImg;
	public Sprite _ChallengerImgDefaultSprite;
	public GameObject _ChallengeElementsObj;
	public TextMeshProUGUI _ChallengerRankText;
	public TextMeshProUGUI _ChallengeText;
	public Button _RaceBtn;
	public LoadingWidget _LoadingWidget;

	public TextMeshProUGUI _NoConnectionText;
	public TextMeshProUGUI _NoChallengesText;
	public TextMeshProUGUI _ChallengeModeLockedText;
	public TextMeshProUGUI _LevelIncompleteText;

	private ChallengePanel _ChallengePanel;

	public void Init(ChallengePanel panel)
	{
		_ChallengePanel = panel;

		_ChallengeModeLockedText.text = string.Format(
			MasterText.GetText(MasterText.MASTERTEXT.ID_CHALLENGE_UNLOCK_AT),
			_ChallengePanel.getChallengeModeLevelUnlockLevelName());
	}

	public void onChallengeLoaded(LeaderboardRow row)
	{
		setNoConnection(false);
		setNoChallenges(false);
		// Enabling the block also resets the picture to the default sprite, so an earlier
		// challenger's picture does not stay visible until setChallengeImg supplies a new one.
		setChallengeElementsEnabled();
		_ChallengeText.text = 
			string.Format(MasterText.GetText(MasterText.MASTERTEXT.ID_CHALLENGE_PLAY), row._UserName);

		_ChallengerRankText.text = 
			string.Format(MasterText.GetText(MasterText.MASTERTEXT.ID_CHALLENGE_RANK), row._Rank);
	}

	public void setChallengeImg(Texture2D texture)
	{
		if (_ChallengerImg != null)
		{
			// The rect spans the whole texture and the pivot (0.5, 0.5) centres it, so a 128x128
			// texture gives Rect(0, 0, 128, 128).
			_ChallengerImg.sprite = Sprite.Create(texture, new Rect(0, 0, 
				texture.width, 
				texture.height), new Vector2(0.5f, 0.5f));
		}
	}

	public void setChallengeElementsEnabled(bool active = true)
	{
		_ChallengeElementsObj.SetActive(active);
		_ChallengerImg.sprite = _ChallengerImgDefaultSprite;
	}

	//For no connection and no challenges 
	public void setNoConnection(bool active)
	{
		_NoConnectionText.enabled = active;
	}

	public void setNoChallenges(bool active)
	{
		_NoChallengesText.enabled = active;
	}

	public void setChallengeModeLocked(bool locked)
	{
		_ChallengeModeLockedText.enabled = locked;
	}

	public void setLevelIncomplete(bool active)
	{
		_LevelIncompleteText.enabled = active;
	}

	public void setLoading(bool loading)
	{
		_LoadingWidget.gameObject.SetActive(loading);

		if (loading == true) 
		{
			setChallengeModeLocked(false);
			setNoChallenges(false);
			setNoConnection(false);
			setLevelIncomplete(false);
			// Passing false hides the challenger block and still puts back the default picture.
			setChallengeElementsEnabled(false);
		}
	}

}
