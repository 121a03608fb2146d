/*
 * Builds the track list inside a vertical ScrollRect. Bonus-track buttons form a zigzag column
 * alternating right and left, and normal-track buttons sit in groups of three on the opposite side
 * of each bonus button, then continue in a single column once the bonus buttons run out. While
 * building, it reads unlock and completion flags from TrackSelectScreen, picks the entry to scroll
 * to, and sets up an unlock ceremony when a newly unlocked bonus level is found. The ceremony
 * starts after screen transitions finish, freezing scrolling and sliding the wallet off-screen
 * until OnPostCeremonyComplete restores both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelnoRo;
using UnityEngine.UI;
using System;

public class TrackSelectScreenView : SMScreenView
{
	//----------------------------------------------------------
	//Constants --------------------------------------------------------
	//----------------------------------------------------------
	public const int NUM_LEVELS_PER_BONUS = 3;
	public const float NORMAL_BTN_OFFSET_X = 12f;
	public const float BONUS_BTN_GAP_Y = 20f;

	//----------------------------------------------------------
	// Inspector
	public ScrollRect _ScrollRect;
	public GameObject _ScrollContentContainer;
	public GameObject _LevelBtnPrefab;
	public GameObject _BonusLevelBtnPrefab;

	//Desert Sprites
	public Sprite _DesertLevelBgSprite;
	public Sprite _DesertBonusLevelBgSprite;

	//Snow Sprites
	public Sprite _SnowLevelBgSprite;
	public Sprite _SnowBonusLevelBgSprite;

	//Jungle Sprites
	public Sprite _ForestLevelBgSprite;
	public Sprite _ForestBonusLevelBgSprite;
	
	private TrackSelectScreen _TrackSelectScreen;
	private List<GameObject> _BonusLevelBtnObjs;
	private List<GameObject> _NormalLevelBtnObjs;
	
	bool _UnlockCeremonyActive;
	public BonusTrackCeremonyController _ActiveUnlockCeremonyController;
	
	// Moving wallet
	public RectTransform _WalletTransform;
	private Vector2 _OriginalWalletPos;

	/// <summary>
	/// List positions of the entry to scroll to after building, or -1 when none; init prefers the
	/// bonus one over the normal one.
	/// </summary>
	int _NewlyAwardedNormalLevelScrollIndex;
	int _NewlyAwardedBonusLevelScrollIndex;
	
	public LoadingWidget _LoadingWidget;

	//----------------------------------------------------------
	// Functions
	public override void init(SMScreen screen)
	{
		base.init(screen);
		
		_TrackSelectScreen = screen as TrackSelectScreen;

		_NewlyAwardedBonusLevelScrollIndex = -1;
		_NewlyAwardedNormalLevelScrollIndex = -1;
		
		// Bonus buttons must be built first because the normal-button layout reads their sizes and
		// positions.
		createBonusLevelButtons();
		createNormalLevelButtons();

		// This gives a normal-then-bonus sibling order, which CenterScrollOnIndex relies on when
		// it offsets a bonus index by the normal count.
		foreach (GameObject levelObj in _BonusLevelBtnObjs)
		{
			levelObj.transform.SetAsLastSibling();
		}
	
		resizeScrollContentContainer();
		
		if (_NewlyAwardedBonusLevelScrollIndex >= 0)
		{
			CenterScrollOnIndex(_NewlyAwardedBonusLevelScrollIndex, true);
		}
		else if (_NewlyAwardedNormalLevelScrollIndex >= 0)
		{
			CenterScrollOnIndex(_NewlyAwardedNormalLevelScrollIndex, false);
		}
	}

	private LevelsConfig.LevelType getLevelType()
	{
		return _TrackSelectScreen.getLevelType();
	}

	private void createBonusLevelButtons()
	{
		_BonusLevelBtnObjs = new List<GameObject>();
		
		RectTransform scrollContentContainerTransform = _ScrollContentContainer.GetComponent<RectTransform>();

		TrackSelectBtn trackSelectBtn;
		GameObject levelBtnObj;
		RectTransform levelBtnTransform;
		int i = 0;
		bool newlyCompleted;
		LevelData levelData;
		foreach (LevelData data in _TrackSelectScreen.getBonusLevelsData(false))
		{
			levelData = data;
			levelBtnObj = (GameObject) Instantiate(_BonusLevelBtnPrefab);
			levelBtnObj.transform.SetParent(_ScrollContentContainer.transform, false);

			trackSelectBtn = levelBtnObj.GetComponent<TrackSelectBtn>();
			trackSelectBtn.setBgSprite(getBonusLevelBtnSprite());
			
			// Position
			levelBtnTransform = levelBtnObj.GetComponent<RectTransform>();
			// Bonus i sits at y = -(height + BONUS_BTN_GAP_Y) * i, so with 300-high buttons rows
			// start at 0, -320, -640; even rows hug the container's right edge, and odd rows hug
			// the left edge with a mirrored image.
			if (i % 2 == 1)
			{
				levelBtnTransform.anchoredPosition = new Vector2(0, -(levelBtnTransform.sizeDelta.y + BONUS_BTN_GAP_Y) * i);
				trackSelectBtn.flipImg();
			}
			else
			{					
				levelBtnTransform.anchoredPosition = new Vector2((scrollContentContainerTransform.sizeDelta.x - levelBtnTransform.sizeDelta.x), -(levelBtnTransform.sizeDelta.y + BONUS_BTN_GAP_Y) * i);
			}
			
			// Text
			trackSelectBtn.setText(levelData._LevelName);
		
			string levelSceneId = levelData._LevelSceneId;

			trackSelectBtn.setOnClickAction(() =>
			{		
				_TrackSelectScreen.onTrackSelected (levelSceneId);
			});			
				
			bool unlocked = _TrackSelectScreen.IsLevelUnlocked(levelSceneId);

			bool isNewlyUnlockedLevel = false;
			if (unlocked)
			{
				isNewlyUnlockedLevel = _TrackSelectScreen.IsNewlyUnlockedLevel (levelSceneId);

				if (isNewlyUnlockedLevel)
				{
					// The controller gets this view and the button's list index (equal to i, since
					// the button is added afterwards) so OnUnlockAnimFinished can find the button
					// again; scrolling stays frozen until OnPostCeremonyComplete.
					_ActiveUnlockCeremonyController = trackSelectBtn._UnlockCeremonyController;
					_ActiveUnlockCeremonyController.SetTrackScreenView (this);
					_ActiveUnlockCeremonyController.SetButtonIndex(_BonusLevelBtnObjs.Count);
					_ActiveUnlockCeremonyController.SetLevelID(levelSceneId);
					_UnlockCeremonyActive = true;
					_ScrollRect.vertical = false;

					trackSelectBtn.setCallbackAction (OnPostCeremonyComplete);

					_NewlyAwardedBonusLevelScrollIndex = i;
				}
			}
			
			// A newly unlocked level is still drawn locked so the ceremony can play the unlock;
			// OnUnlockAnimFinished unlocks it.
			trackSelectBtn.setLocked ((!unlocked || isNewlyUnlockedLevel));
			
			// Complete
			newlyCompleted = _TrackSelectScreen.IsNewlyAwardedLevel(false, levelSceneId);
			trackSelectBtn.setLevelComplete(false, _TrackSelectScreen.IsLevelComplete(false, levelSceneId), newlyCompleted);
			// A newly unlocked bonus level, or failing that the first newly completed one, becomes
			// the scroll target; each IsNewlyAwardedLevel call also marks its award shown.
			if (_NewlyAwardedBonusLevelScrollIndex == -1 && newlyCompleted)
			{
				_NewlyAwardedBonusLevelScrollIndex = i;
			}
			newlyCompleted = _TrackSelectScreen.IsNewlyAwardedLevel(true, levelSceneId);
			trackSelectBtn.setLevelComplete(true, _TrackSelectScreen.IsLevelComplete(true, levelSceneId), newlyCompleted);
			if (_NewlyAwardedBonusLevelScrollIndex == -1 && newlyCompleted)
			{
				_NewlyAwardedBonusLevelScrollIndex = i;
			}

			trackSelectBtn.setBonusUnlockCriteriaComplete(_TrackSelectScreen.getLevelUnlockCriteriaIndices(levelData));
			
			trackSelectBtn.setNewImgEnabled(_TrackSelectScreen.IsLevelNew(levelSceneId) && unlocked);
			
			_BonusLevelBtnObjs.Add(levelBtnObj);
			++i;
		}
	}

	private void createNormalLevelButtons()
	{
		_NormalLevelBtnObjs = new List<GameObject>();
		
		RectTransform scrollContentContainerTransform = _ScrollContentContainer.GetComponent<RectTransform>();

		TrackSelectBtn trackSelectBtn;
		GameObject levelBtnObj;
		RectTransform levelBtnTransform;
		int i = 0;
		int xtra = 0;
		bool bonusflip = true;
		float bonusYPos = 0f;
		bool newlyCompleted;
		float gap = 0f;
		float yPos = 0f;
		int bonus;
		LevelData levelData;
		foreach (var data in _TrackSelectScreen.getNormalLevelsData(false))
		{
			levelData = data;
			levelBtnObj = (GameObject) Instantiate(_LevelBtnPrefab);
			levelBtnObj.transform.SetParent(_ScrollContentContainer.transform, false);
			
			trackSelectBtn = levelBtnObj.GetComponent<TrackSelectBtn>();	
			trackSelectBtn.setBgSprite(getLevelBtnSprite());
			
			// Position
			levelBtnTransform = levelBtnObj.GetComponent<RectTransform>();			
			if(i == 0)
			{
				// Spaces three normal buttons evenly inside one bonus button's height: with a
				// 300-high bonus and 80-high normal buttons, gap = (300 - 240) / 4 = 15. Needs at
				// least one bonus button.
				gap = (_BonusLevelBtnObjs[0].GetComponent<RectTransform>().sizeDelta.y - levelBtnTransform.sizeDelta.y * NUM_LEVELS_PER_BONUS) / (NUM_LEVELS_PER_BONUS + 1);
			}

			// xtra is the slot within a group of three, and bonus is the index of the bonus button
			// that group belongs to; i = 7 gives slot 1 of group 2.
			xtra = i % NUM_LEVELS_PER_BONUS;
			bonus = i / NUM_LEVELS_PER_BONUS;

			// Special case if the normal level list is longer than the bonus level list
			if (i > 0 && xtra == 0)
			{
				bonusflip = !bonusflip;
				if (bonus < _BonusLevelBtnObjs.Count)
				{
					bonusYPos = _BonusLevelBtnObjs[bonus].GetComponent<RectTransform>().anchoredPosition.y;
				}
			}
			
			// Setting the Y position
			if (bonus < _BonusLevelBtnObjs.Count)
			{
				// Continuing the example with the bonus at y 0, the three slots land at -15, -110
				// and -205, leaving a 15 gap below the third. Past the last bonus button, each
				// normal button goes one gap below the bottom of the previous one.
				yPos = bonusYPos - (levelBtnTransform.sizeDelta.y * xtra) - (gap * (xtra + 1));
			}
			else
			{
				yPos = _NormalLevelBtnObjs[_NormalLevelBtnObjs.Count - 1].GetComponent<RectTransform>().anchoredPosition.y - _NormalLevelBtnObjs[_NormalLevelBtnObjs.Count - 1].GetComponent<RectTransform>().sizeDelta.y - gap;
			}

			// Setting the X position
			if(bonusflip)
			{					
				levelBtnTransform.anchoredPosition = new Vector2(NORMAL_BTN_OFFSET_X, yPos);
			}
			else
			{					
				levelBtnTransform.anchoredPosition = new Vector2((scrollContentContainerTransform.sizeDelta.x - levelBtnTransform.sizeDelta.x - NORMAL_BTN_OFFSET_X), yPos);
				trackSelectBtn.flipImg();
			}


			// Text
			trackSelectBtn.setText(levelData._LevelName);
			
			string levelSceneId = levelData._LevelSceneId;
			trackSelectBtn.setOnClickAction(() =>
			{		
				_TrackSelectScreen.onTrackSelected (levelSceneId);
			});			


			// Locked
			bool unlocked = _TrackSelectScreen.IsLevelUnlocked(levelSceneId);
			trackSelectBtn.setLocked(unlocked == false);

			// Complete
			newlyCompleted = _TrackSelectScreen.IsNewlyAwardedLevel(false, levelSceneId);
			trackSelectBtn.setLevelComplete(false, _TrackSelectScreen.IsLevelComplete(false, levelSceneId), newlyCompleted);
			// Unlike the bonus list, the last newly completed normal level becomes the scroll
			// target.
			if( newlyCompleted )
			{
				_NewlyAwardedNormalLevelScrollIndex = i;
			}
			newlyCompleted = _TrackSelectScreen.IsNewlyAwardedLevel(true, levelSceneId);
			trackSelectBtn.setLevelComplete(true, _TrackSelectScreen.IsLevelComplete(true, levelSceneId), newlyCompleted);
			if( newlyCompleted )
			{
				_NewlyAwardedNormalLevelScrollIndex = i;
			}
			
			
			trackSelectBtn.setNewImgEnabled(_TrackSelectScreen.IsLevelNew(levelSceneId) && unlocked);
			
			_NormalLevelBtnObjs.Add(levelBtnObj);			
			++i;
			
		}		
	}
	
	/// <summary>
	/// The first and last entries pin the list to top or bottom. Any other entry sets the
	/// normalized position from its top offset over the full content height, e.g. y = -500 in 2000
	/// gives 1 - 0.25 = 0.75.
	/// </summary>
	private void CenterScrollOnIndex(int index, bool isBonusLevel)
	{
		int numNormalLevels = _TrackSelectScreen.getNormalLevelsData(false).Count;
		int numBonusLevels = _TrackSelectScreen.getBonusLevelsData(false).Count;
		
		if (index == 0)
		{
			// Element on top, align the scrollRect to top
			_ScrollRect.verticalNormalizedPosition = 1f;
		}
		else if ((isBonusLevel && index == numBonusLevels - 1) || (!isBonusLevel && index == numNormalLevels - 1))
		{
			// Element on bottom, align the scrollRect to bottom
			_ScrollRect.verticalNormalizedPosition = 0f;
		}
		else
		{
			// If the element is somewhere in middle, center it in the ScrollRect

			// Get the total height of the content and the y position of the entry
			if (isBonusLevel)
			{
				index += numNormalLevels;
			}
			
			float totalContentHeight = _ScrollContentContainer.GetComponent<RectTransform>().GetHeight();
			RectTransform entryTransform = _ScrollContentContainer.transform.GetChild(index) as RectTransform;
			
			// Set the scroll rect positions such that the element is centered.
			_ScrollRect.verticalNormalizedPosition = 1f - (-entryTransform.anchoredPosition.y / totalContentHeight);
		}
	}
	
	/// <summary>
	/// Falls back to the desert sprite for any level type that is neither snow nor forest.
	/// </summary>
	private Sprite getLevelBtnSprite()
	{
		if (LevelsConfig.getInstance().isSnowLevel(this.getLevelType()))
		{
			return _SnowLevelBgSprite;
		}
		else if (LevelsConfig.getInstance().isForestLevel(this.getLevelType()) )
		{
			return _ForestLevelBgSprite;
		}
		return _DesertLevelBgSprite;
	}
	
	private Sprite getBonusLevelBtnSprite()
	{		
		if (LevelsConfig.getInstance().isSnowLevel(this.getLevelType()))
		{
			return _SnowBonusLevelBgSprite;
		}
		else if (LevelsConfig.getInstance().isForestLevel(this.getLevelType()) )
		{
			return _ForestBonusLevelBgSprite;		
		}
		return _DesertBonusLevelBgSprite;		
	}
	
	/// <summary>
	/// Content height is the lower of the two last buttons' bottoms plus BONUS_BTN_GAP_Y; a last
	/// bonus at y -640 that is 300 high gives 960. Both lists must be non-empty.
	/// </summary>
	private void resizeScrollContentContainer()
	{
		RectTransform scrollContentContainerTransform = _ScrollContentContainer.GetComponent<RectTransform>();
		RectTransform lastBonusTransform = _BonusLevelBtnObjs[_BonusLevelBtnObjs.Count - 1].GetComponent<RectTransform>();
		float lastBonusY = -lastBonusTransform.anchoredPosition.y + lastBonusTransform.sizeDelta.y + BONUS_BTN_GAP_Y;

		RectTransform lastNormalTransform = _NormalLevelBtnObjs[_NormalLevelBtnObjs.Count - 1].GetComponent<RectTransform>();
		float lastNormalY = -lastNormalTransform.anchoredPosition.y + lastNormalTransform.sizeDelta.y + BONUS_BTN_GAP_Y;

		float w = scrollContentContainerTransform.sizeDelta.x;
		float h = Mathf.Max (lastBonusY, lastNormalY);

		//Variation 2: Scroll Container resizes to size of the content
		scrollContentContainerTransform.sizeDelta = new Vector2(w, h);
	}
		
	/// <summary>
	/// Called by the ceremony controller with the index it was given at build time; it unlocks that
	/// bonus button and records the unlock as shown.
	/// </summary>
	public void OnUnlockAnimFinished(string levelID, int buttonindex) 
	{ 
		_BonusLevelBtnObjs[buttonindex].GetComponent<TrackSelectBtn>().setLocked(false, true);
		_TrackSelectScreen.SetNewlyUnlockedLevelAsShown(levelID);
	}	
	public void OnPostCeremonyComplete()
	{
		_ScrollRect.vertical = true;
		_UnlockCeremonyActive = false;
		_ActiveUnlockCeremonyController.OnPostCeremonyComplete();
		MoveWallet(false);
	}
	/// <summary>
	/// Calls must pair. True stores the current position and slides the wallet one screen width to
	/// the right over 0.35 s; false slides it from wherever it is back to that stored position.
	/// </summary>
	public void MoveWallet(bool moveAway)
	{		
		Vector2 fromValue, toValue;
		
		if (moveAway == true)
		{
			_OriginalWalletPos = _WalletTransform.anchoredPosition;
			
			fromValue = _OriginalWalletPos;
			toValue = new Vector2(_OriginalWalletPos.x + Screen.width, _OriginalWalletPos.y);
		}
		else 
		{
			fromValue = _WalletTransform.anchoredPosition;
			toValue = _OriginalWalletPos;
		}
		
		Hashtable hashtable = iTween.Hash("time", 0.35f);     
		hashtable.Add("from", fromValue);
		hashtable.Add("to", toValue);
		hashtable.Add("onupdate", "WalletMover");
		
		iTween.ValueTo (this.gameObject, hashtable);
	}
	
	public void WalletMover( Vector2 newPosition)
	{
		_WalletTransform.anchoredPosition = newPosition;
	}
	
	
	/// <summary>
	/// Starts the pending ceremony only once the screen transitions have finished.
	/// </summary>
	public override void OnAllTransitionsOnComplete()
	{
		if(_UnlockCeremonyActive)
		{
			_ActiveUnlockCeremonyController.BeginCeremony();
			MoveWallet(true);
		}
		base.OnAllTransitionsOnComplete();
	}
	
	public bool IsCeremonyActive()
	{
		return _UnlockCeremonyActive;
	}

	public override void setLoading(bool loading)
	{
		_LoadingWidget.gameObject.SetActive(loading);
	}
}
