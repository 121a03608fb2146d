/*
 * Fills and animates the results panel for GameOverScreen. init sets the level names, the result
 * rows, the first panel's buttons and whether the win or lose racer is shown. When all transitions
 * finish, the matching racer animation starts and an iTween tally counts the currency text up from
 * 0 to the coins earned without the win bonus. Once the racer animation completes, any win bonus
 * restarts the same named tween from the value currently shown up to the full total. The tally
 * loop sound is stopped by whichever tally finishes last, or on destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
public class GameOverScreenView : SMScreenView
{
	public const string 			CURRENCY_TWEEN_NAME					= "CurrencyTween";
	public const float 				CURRENCY_TWEEN_TIME					= 1.75f;

	public const string				ANIM_RACER_WIN_TRIGGER				= "RacerWinTrigger";
	public const string				ANIM_RACER_LOSE_TRIGGER				= "RacerLoseTrigger";
	public const string 			ANIM_SUNBURST_TRIGGER				= "SunBurstTrigger";
	public const string 			ANIM_RACER_WIN_COIN_BONUS_TRIGGER	= "RacerWinCoinBonusTrigger";
	public const string				ANIM_PHONE_TRANSITION_ONSCREEN		= "PhoneTransitionOnscreen";
	
	
	public GameOverScreen 			_GameOverScreen;
	private LevelEndData			_LevelEndData;
	public GameObject 				_WinAnimObj;
	public TextMeshProUGUI 			_WinPlaceText;
	public GameObject 				_LoseAnimObj;
	public TextMeshProUGUI 			_LosePlaceText;
	public TextMeshProUGUI 			_LevelNameText;
	public TextMeshProUGUI 			_LevelNameLeaderboardText;

	public List<ResultsEntry> 		_ResultsEntries;

	public TextMeshProUGUI 			_CurrencyText;
	/// <summary>
	/// Last whole number written to _CurrencyText; it lets setCurrencyText skip unchanged frames
	/// and gives the bonus tally its start value.
	/// </summary>
	private int 					_CurrencyValue;
	
	public Image 					_AwardImg;
	public Image 					_SunburstImg;
	
	public TextMeshProUGUI			_WinCoinText;
	public ParticleSystem 			_WinCoinParticle;
	
	private AudioHolder 			_AudioHolder;
	private AudioSource				_YouWinSFX;
	private AudioSource				_YouLoseSFX;

	public SnapToItemScrollRect 	_SnapToItemScrollRect;
	public GameOverScreenButtons 	_GameOverScreenButtons;

	public GameObject				_MainPanel;
	public GameObject 				_OnlinePanel;
	
	
	public override void init (SMScreen screen)
	{
		base.init (screen);
		
		_GameOverScreen = screen as GameOverScreen;
		_LevelEndData = _GameOverScreen.getLevelEndData();
		
		setText ();
		setupResultEntries();
		// The buttons start in the single-player panel's layout, marked as last when the scroll
		// rect reports index 0 as its last item.
		_GameOverScreenButtons.OnNewPanelShown(GameOverScreen.SINGLE_PLAYER_PANELS_INDEX, _SnapToItemScrollRect.IsLastIndex(GameOverScreen.SINGLE_PLAYER_PANELS_INDEX));
		setAnimPanel();
	}

	public void setupResultEntries()
	{
		RaceResultData data;
		// Row i shows results index i. Rows without data keep their existing content, and a null
		// picture leaves the current sprite in place.
		for(int i=0; i<_ResultsEntries.Count; i++)
		{
			data = _GameOverScreen.getPlayerRaceDataAtPosIndex(i);
			if(data != null)
			{
				_ResultsEntries[i].setName(data._Name);
				_ResultsEntries[i].setTime(data._Time);
				if(data._PicImg != null)
				{
					_ResultsEntries[i].setPic(data._PicImg);;
				}
				if(data._GhostType == GhostController.GhostType.Player)
				{
					_ResultsEntries[i].setHighlighted();
				}
			}
		}
	}
	
	public void setText()
	{
		string levelName = LevelsConfig.getInstance().getLevelNameFromId(_LevelEndData._LevelId);
		_LevelNameText.text = levelName;
		_LevelNameLeaderboardText.text = levelName;
		
		_CurrencyValue = 0;
		_CurrencyText.text = SMUtils.formatNumber(_CurrencyValue);
	}
	
	private void setCurrencyText(float tweenValue)
	{
		// The tween value is truncated, so 42.7 shows as 42, and the text is rebuilt only when the
		// whole number changes.
		int value = (int)tweenValue;
		if(_CurrencyValue != value)
		{
			_CurrencyValue = value;
			_CurrencyText.text = SMUtils.formatNumber(value);
		}
	}
	
	private void onCoinBonusTallyComplete()
	{
		AudioManager.getInstance().StopAudio("ID_GAME_OVER_COIN_TALLY_LOOP");
		AudioManager.getInstance().PlaySfx("ID_GAME_OVER_COIN_TALLY_END");
	}
	
	private void onCoinTallyComplete()
	{
		// While a win bonus is pending, the loop keeps playing into the bonus tally, and
		// onCoinBonusTallyComplete stops it.
		if(_LevelEndData._WinCoinBonusAmout == 0)
		{
			AudioManager.getInstance().StopAudio("ID_GAME_OVER_COIN_TALLY_LOOP");
			AudioManager.getInstance().PlaySfx("ID_GAME_OVER_COIN_TALLY_END");
		}
	}
	
	private float getBestTime()
	{
		return _GameOverScreen.getBestTime();
	}
	
	public void setAnimPanel()
	{
		_AwardImg.sprite = _GameOverScreen.getAwardSprite();

		string position = string.Format(MasterText.GetText(MasterTextData.ID.ST_END_PLACE_POSTFIX), _GameOverScreen.getPosition(), _GameOverScreen.getPositionSuffixText());
		// Finishing last, with the place equal to the number of result rows, counts as a loss. For
		// example, 4th of 4 shows the lose racer and 3rd of 4 shows the win racer.
		bool deathOccurred = _GameOverScreen.getPosition() == _ResultsEntries.Count;

		_WinAnimObj.SetActive(!deathOccurred);
		_WinPlaceText.text = position;

		_LoseAnimObj.SetActive(deathOccurred);
		_LosePlaceText.text = position;
	}
	
	public void onRacerAnimComplete(bool win)
	{
		if(_LevelEndData._WinCoinBonusAmout > 0)
		{
			_WinCoinText.text = MasterText.GetText(MasterTextData.ID.ST_GAME_OVER_COIN_BONUS, SMUtils.formatNumber(_LevelEndData._WinCoinBonusAmout));
			_WinCoinText.GetComponent<Animator>().SetTrigger(ANIM_RACER_WIN_COIN_BONUS_TRIGGER);
			
			_WinCoinParticle.Play();
			AudioManager.getInstance().PlaySfx("ID_GAME_OVER_COIN_BURST");
			AudioManager.getInstance().PlaySfx("ID_GAME_OVER_COIN_TALLY_LOOP", false, true);
			
			// The base tally is stopped by name so the new tween starts from whatever
			// _CurrencyValue reached. For example, 60 shown of a 100 base with a 50 bonus runs
			// from 60 to 150.
			iTween.StopByName(gameObject, CURRENCY_TWEEN_NAME);
			// iTween calls setCurrencyText and the completion method by name on this GameObject,
			// so renaming them silently drops the callbacks.
			iTween.ValueTo(gameObject, iTween.Hash(
				"name", CURRENCY_TWEEN_NAME,
				"from", _CurrencyValue,
				"to", _GameOverScreen.getCoinsEarned(true),
				"time", CURRENCY_TWEEN_TIME,
				"onupdate", "setCurrencyText",
				"oncomplete", "onCoinBonusTallyComplete",
				"easetype", iTween.EaseType.linear));
		}
		
		_GameOverScreen.onRacerAnimComplete();
	}
	
	public void startPhoneAnim()
	{
		// Nothing is offered while the screen is transitioning. After that, the ad style picks
		// between the phone button animation and opening the reward popup directly.
		if(!_GameOverScreen.IsTransitioning())
		{
			if(AdConfig._AgentOfferStyle == AdConfig.AgentOfferStyle.ShowOfferButton 
				&& _GameOverScreen.shouldShowAdOffer())
			{
				_GameOverScreenButtons._PhoneAnimObj.SetActive(true);
				_GameOverScreenButtons._PhoneAnimObj.GetComponent<Animator>().SetTrigger(ANIM_PHONE_TRANSITION_ONSCREEN);
				Analytics.getInstance().promoAdOfferButtonShown(_LevelEndData._LevelId);
			}
			else if(AdConfig._AgentOfferStyle == AdConfig.AgentOfferStyle.ForcePopup 
				&& _GameOverScreen.shouldShowAdOffer())
			{
				Analytics.getInstance().promoAdOfferButtonShown(_LevelEndData._LevelId);
				_GameOverScreen.OnAdRewardPressed();
			}
		}
	}
	
	public void startSunBurstAnim()
	{
		_SunburstImg.GetComponent<Animator>().SetTrigger(ANIM_SUNBURST_TRIGGER);
	}

	public void OnNewPanelShown(int index, bool lastPanel)
	{
		_GameOverScreenButtons.OnNewPanelShown(index, lastPanel);
	}
	
	public override void OnAllTransitionsOnComplete ()
	{
		base.OnAllTransitionsOnComplete ();

		// The active racer object was chosen by setAnimPanel during init.
		if(_WinAnimObj.activeSelf)
		{
			_WinAnimObj.GetComponent<Animator>().SetTrigger(ANIM_RACER_WIN_TRIGGER);
			AudioManager.getInstance().FadeMusicForSfx("ID_YOU_WIN");
		}
		else if (_LoseAnimObj.activeSelf)
		{
			_LoseAnimObj.GetComponent<Animator>().SetTrigger(ANIM_RACER_LOSE_TRIGGER);
			AudioManager.getInstance().FadeMusicForSfx("ID_YOU_LOSE");
		}
		
		int coinsEarned = _GameOverScreen.getCoinsEarned(false);
		// No tally runs when the base coins are 0; a bonus is then counted up from 0 in
		// onRacerAnimComplete.
		if(coinsEarned > 0)
		{
			AudioManager.getInstance().PlaySfx("ID_GAME_OVER_COIN_TALLY_LOOP", false, true);
			
			iTween.ValueTo(gameObject, iTween.Hash(
				"name", CURRENCY_TWEEN_NAME,
				"from", 0,
				"to", coinsEarned,
				"time", CURRENCY_TWEEN_TIME,
				"onupdate", "setCurrencyText",
				"oncomplete", "onCoinTallyComplete",
				"easetype", iTween.EaseType.linear));
		}
	}
	
	private void OnDestroy()
	{
		// Stops the looping tally sound in case the screen goes away mid-count.
		AudioManager.getInstance().StopAudio("ID_GAME_OVER_COIN_TALLY_LOOP");
	}
}
