/*
 * View for area select. init first fixes the layout: it removes area 5's button when disabled and,
 * in single player, removes quickplay and shifts the panels. It then tallies medals and trophies
 * per area and sets each button's locked look and award badge. The newly unlocked area is skipped
 * so the unlock ceremony can reveal it; the ceremony then shows its awards and pushes the
 * area-complete popup. Dismissing the popup slides that area's label down and marks it shown.
 * _AwardObjects and _AreaCompleteLabels are indexed by area, but _AreaBtns shifts down by one
 * after area 5 is removed.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using SimpleJSON;

public class AreaSelectScreenView : SMScreenView
{
    /// <summary>
    /// Height by which the button after area 5 moves up and the scroll content shrinks when area 5
    /// is removed.
    /// </summary>
    public const float AREA_5_REMOVED_DIFF_Y = 260f;

    private AreaSelectScreen _AreaSelectScreen;

    public List<Button> _AreaBtns;
    public ScrollRect _ScrollRect;
    public GameObject _ScrollContentObj;
    public Button _QuickplayBtn;
    public LoadingWidget _LoadingWidget;

    public List<GameObject> _AreaUnlockCeremonyObjs;
	public List<AreaSelectScreenAward> _AwardObjects;

	public List<RectTransform> _AreaCompleteLabels = new List<RectTransform>();

	/// <summary>
	/// -1 means no area is newly complete; PushAreaComplete then does nothing.
	/// </summary>
	private int _NewlyCompleteAreaIndex = -1;

	/// <summary>
	/// CountAreaAwards adds to these totals during init, and ActivateAreaAward reads them by area
	/// index.
	/// </summary>
	private int _Desert1Medals;
	private int _Desert1Trophies;
	private int _Desert1TotalAwards;

	private int _Snow1Medals;
	private int _Snow1Trophies;
	private int _Snow1TotalAwards;

	private int _Snow2Medals;
	private int _Snow2Trophies;
	private int _Snow2TotalAwards;

	private int _Forest1Medals;
	private int _Forest1Trophies;
	private int _Forest1TotalAwards;

	private int _Forest2Medals;
	private int _Forest2Trophies;
	private int _Forest2TotalAwards;

	private int _Forest3Medals;
	private int _Forest3Trophies;
	private int _Forest3TotalAwards;

    public override void init(SMScreen screen)
    {
        base.init(screen);
        _AreaSelectScreen = screen as AreaSelectScreen;
        setLoading(false);

        if(Defines.getInstance()._DisableArea5)
        {
            _AreaBtns[4].gameObject.SetActive(false);
            _AreaBtns.RemoveAt(4);
            // After the removal, the old sixth button sits at index 4. It moves up into the gap
            // and the content shrinks by the same amount.
            RectTransform _scrollRectTrans = _AreaBtns[4].GetComponent<RectTransform>();
            _scrollRectTrans.anchoredPosition = new Vector2(_scrollRectTrans.anchoredPosition.x, _scrollRectTrans.anchoredPosition.y + AREA_5_REMOVED_DIFF_Y);
            _scrollRectTrans = _ScrollContentObj.GetComponent<RectTransform>();
            _scrollRectTrans.sizeDelta = new Vector2(_scrollRectTrans.sizeDelta.x, _scrollRectTrans.sizeDelta.y - AREA_5_REMOVED_DIFF_Y);
        }

        if(!_AreaSelectScreen.isMultiplayer())
        {
            // DestroyImmediate removes the button right away instead of at the end of the frame.
            DestroyImmediate(_QuickplayBtn.gameObject);
            RectTransform panelTrans = _AreaBtns[0].GetComponent<RectTransform>();
            // With the first panel at y -50 and height 300, moveDownAmt is 100: every button's y
            // drops by 100 and the content grows by 100.
            float moveDownAmt = panelTrans.anchoredPosition.y + (panelTrans.sizeDelta.y / 2);
            foreach(Button areaBtn in _AreaBtns)
            {
                panelTrans = areaBtn.GetComponent<RectTransform>();
                panelTrans.anchoredPosition = new Vector2(panelTrans.anchoredPosition.x, panelTrans.anchoredPosition.y - moveDownAmt);
            }
            panelTrans = _ScrollContentObj.GetComponent<RectTransform>();
            panelTrans.sizeDelta = new Vector2(panelTrans.sizeDelta.x, panelTrans.sizeDelta.y + moveDownAmt);
        }
			
		// Each level runs through all six calls, but only the call whose area matches its type
		// counts it.
		foreach (var data in LevelsConfig.getInstance().LEVELS_DATA) 
		{
			CountAreaAwards(data, LevelsConfig.LevelType.desert1, ref _Desert1Medals, ref _Desert1Trophies, ref _Desert1TotalAwards);
			CountAreaAwards(data, LevelsConfig.LevelType.snow1, ref _Snow1Medals, ref _Snow1Trophies, ref _Snow1TotalAwards);
			CountAreaAwards(data, LevelsConfig.LevelType.snow2, ref _Snow2Medals, ref _Snow2Trophies, ref _Snow2TotalAwards);
			CountAreaAwards(data, LevelsConfig.LevelType.forest1, ref _Forest1Medals, ref _Forest1Trophies, ref _Forest1TotalAwards);
			CountAreaAwards(data, LevelsConfig.LevelType.forest2, ref _Forest2Medals, ref _Forest2Trophies, ref _Forest2TotalAwards);
			CountAreaAwards(data, LevelsConfig.LevelType.forest3, ref _Forest3Medals, ref _Forest3Trophies, ref _Forest3TotalAwards);
		}

		_NewlyCompleteAreaIndex = OnlineProfile.getInstance().getNewlyCompleteAreaIndex();

		var  newlyUnlocked = OnlineProfile.getInstance().getAreaNewlyUnlocked();
        for (var i = 0; i < _AreaBtns.Count; ++i)
        {
			// Buttons after a removed area 5 sit one index below their area.
			var area = (Defines.getInstance()._DisableArea5 && i >= 4) ? i + 1 : i;

			// The newly unlocked area (1-based, 0 = none) is not set up here so the ceremony can
			// reveal it. For example, a value of 3 skips area 2.
			if (newlyUnlocked == 0 || newlyUnlocked - 1 != area) 
			{
				var isLocked = _AreaSelectScreen.isAreaLocked(area);
				setAreaBtnLocked(i, isLocked);

				if (!isLocked) 
				{
					ActivateAreaAward (area);
				}
			}

			// Completions already shown get their label lowered by 27.2 at once, the same offset
			// OnAreaCompleteDismissed animates for a new completion.
			if (OnlineProfile.getInstance().isAreaComplete (area) 
				&& !OnlineProfile.getInstance ().isAreaNewlyComplete (area)) 
			{
				var pos = _AreaCompleteLabels [area].anchoredPosition;
				pos.y = pos.y - 27.2f;
				_AreaCompleteLabels [area].anchoredPosition = pos;
			}
        }
    }

	/// <summary>
	/// The index is the area number in unlock order (desert1, snow1, forest1, snow2, forest2,
	/// forest3), matching AreaCompleteScreen's names; other values do nothing.
	/// </summary>
	public void ActivateAreaAward(int index)
	{
		if (index == 0) 
		{
			_AwardObjects[index].ActivateAwards(_Desert1Medals, _Desert1Trophies, _Desert1TotalAwards);
		}
		else if (index == 1)
		{
			_AwardObjects[index].ActivateAwards(_Snow1Medals, _Snow1Trophies, _Snow1TotalAwards);
		}
		else if (index == 2)
		{
			_AwardObjects[index].ActivateAwards(_Forest1Medals, _Forest1Trophies, _Forest1TotalAwards);
		}
		else if (index == 3)
		{
			_AwardObjects[index].ActivateAwards(_Snow2Medals, _Snow2Trophies, _Snow2TotalAwards);
		}
		else if (index == 4)
		{
			_AwardObjects[index].ActivateAwards(_Forest2Medals, _Forest2Trophies, _Forest2TotalAwards);
		}
		else if (index == 5)
		{
			_AwardObjects[index].ActivateAwards(_Forest3Medals, _Forest3Trophies, _Forest3TotalAwards);
		}
	}

	/// <summary>
	/// Every level of the area adds to the total. A medal needs a normal completion, and a trophy
	/// is counted only among medal levels that also pass hasCompletedLevel(true).
	/// </summary>
	public void CountAreaAwards(LevelData lData, LevelsConfig.LevelType levelArea, ref int medals, 
								ref int trophies, ref int totalAwards)
	{
		if (lData._LevelType == levelArea) 
		{
			totalAwards = totalAwards + 1;

			if (OnlineProfile.getInstance().hasCompletedLevel(false, lData._LevelSceneId))
			{
				medals = medals + 1;

				if (OnlineProfile.getInstance().hasCompletedLevel(true, lData._LevelSceneId))
				{
					trophies = trophies + 1;
				}
			}
		}
	}

	/// <summary>
	/// panelIndex is a 0-based area index. The ceremony objects are read at panelIndex - 1, so
	/// panelIndex must be at least 1.
	/// </summary>
	public void BeginAreaUnlockCeremony(int panelIndex)
	{
		OnlineProfile.getInstance().setAreaNewlyUnlockedShown();

        var ceremonyImg = _AreaUnlockCeremonyObjs[panelIndex - 1].GetComponent<Image>();
        var particles = _AreaUnlockCeremonyObjs[panelIndex - 1].GetComponentsInChildren<ParticleSystem>();

        for (int i = 0; i < particles.Length; ++i)
        {
            particles[i].Play();
        }

		// Tweens from 0 to 1 over 2.5 seconds. Each step fills the image and moves the particles
		// down by that fraction of its height; at 0.5 with a height of 400, they sit at y -200.
		DOTween.To(() => 0f, (value) => 
        {
            ceremonyImg.fillAmount = value;
            for (int i = 0; i < particles.Length; ++i)
            {
                var trans = particles[i].GetComponent<RectTransform>();
                var pos = trans.anchoredPosition;
                pos.y = -ceremonyImg.rectTransform.rect.height * value;
                trans.anchoredPosition = pos;

                // The final value stops each particle system.
                if (value == 1f)
                {
                    particles[i].Stop();
                }
            }

            // Awards and the popup fire once when the fill completes.
            if (value == 1f)
            {
                ActivateAreaAward(panelIndex);
                PushAreaComplete();
            }
        }, 1f, 2.5f);
			
        // The sound starts alongside the tween rather than after it.
        AudioManager.getInstance().PlaySfx("ID_AREA_UNLOCK", false, false, 0.15f, true, 1f);
	}

    public void OnAreaUnlockAnimFinished(int areaUnlocked)
    {
		// The ceremony controller passes a 1-based area, so 1 is subtracted to get the award
		// index.
		ActivateAreaAward(areaUnlocked - 1);
		PushAreaComplete();
    }

	public void PushAreaComplete()
	{
		if (_NewlyCompleteAreaIndex != -1)
		{
            centerScrollOnIndex(_NewlyCompleteAreaIndex);
		    var data = new Hashtable();
		    data.Add(AreaCompleteScreen.AREA_INDEX_KEY, _NewlyCompleteAreaIndex);
		    // AreaCompleteScreen schedules this callback after its own pop, so the label slide
		    // starts once the popup is gone.
		    data.Add(AreaCompleteScreen.ON_DISMISSED_KEY, (Action)OnAreaCompleteDismissed);
		    ScreenManager.GetInstance().PushScreen("ID_AREA_COMPLETE", data);
		}
	}

	public void OnAreaCompleteDismissed()
	{
		var areaCompleteLabelPos = _AreaCompleteLabels[_NewlyCompleteAreaIndex].anchoredPosition;

		// iTween calls areaCompleteUpdate and areaCompleteAnimFinished by name, so renaming either
		// method stops the slide or the shown flag.
		iTween.ValueTo(gameObject, iTween.Hash(
            "from", areaCompleteLabelPos.y,
            "to", areaCompleteLabelPos.y - 27.2f,
			"time", 0.5f,
			"onupdate", "areaCompleteUpdate",
			"OnComplete", "areaCompleteAnimFinished"));
	}

    public void areaCompleteUpdate(float newYPos)
    {
        var tempPos = _AreaCompleteLabels[_NewlyCompleteAreaIndex].anchoredPosition;

        tempPos.y = newYPos;
        _AreaCompleteLabels[_NewlyCompleteAreaIndex].anchoredPosition = tempPos;
    }

    public void areaCompleteAnimFinished()
    {
		// The completion is marked as shown only after the slide finishes.
		OnlineProfile.getInstance().setAreaNewlyCompleteAsShown(_NewlyCompleteAreaIndex);
    }

    /// <summary>
    /// Maps a content child index to verticalNormalizedPosition, where 1 is the top and 0 the
    /// bottom. A middle child at y -600 in content 2000 tall gives 1 - 600/2000 = 0.7. The index
    /// counts all children of the content, not _AreaBtns.
    /// </summary>
    public void centerScrollOnIndex(int index)
    {
        float vertScrollPos = 0;
        if (index == 0 || index == _ScrollContentObj.transform.childCount - 1)
        {
			if (index == 0) 
				vertScrollPos = 1;
			else if (index == _ScrollContentObj.transform.childCount - 1) 
				vertScrollPos = 0;
        }
        else
        {
            var contentHeight = SMREctTransformHelper.GetHeight(_ScrollContentObj.GetComponent<RectTransform>());
            var targetTrans = _ScrollContentObj.transform.GetChild(index) as RectTransform;
            var targetPosY = -targetTrans.anchoredPosition.y;
            vertScrollPos = 1f - (targetPosY / contentHeight);
        }
        _ScrollRect.verticalNormalizedPosition = vertScrollPos;
    }

    public void verticalScrollUpdate(float newVertScrollPos)
    {
        _ScrollRect.verticalNormalizedPosition = newVertScrollPos;
    }

    /// <summary>
    /// Locked buttons stop responding and get the grayscale material; unlocked ones get a null
    /// material, so Unity uses the default UI material.
    /// </summary>
    private void setAreaBtnLocked(int index, bool locked)
    {
        _AreaBtns[index].enabled = !locked;

        if (locked)
        {
            _AreaBtns[index].GetComponent<Image>().material = EffectsManager.getInstance()._GrayscaleMaterial;
        }
        else
        {
            _AreaBtns[index].GetComponent<Image>().material = null;
        }
    }

    public override void setLoading(bool loading)
    {
        _LoadingWidget.gameObject.SetActive(loading);
    }
}
