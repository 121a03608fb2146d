/*
 * Lays out and animates the area list. init trims the list when area 5 is disabled, removes the
 * quick-play button outside multiplayer, counts medals and trophies per area from LevelsConfig,
 * greys locked buttons, and places completion labels for completions already shown. The screen
 * then calls either BeginAreaUnlockCeremony or PushAreaComplete. The ceremony ends by calling
 * PushAreaComplete, whose popup dismissal slides a label down 27.2 with iTween and marks the
 * completion shown. _NewlyCompleteAreaIndex, -1 for none, is the state these steps share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;

public class AreaSelectScreenView : SMScreenView
{
    /// <summary>
    /// Vertical gap closed when the area 5 button is taken out.
    /// </summary>
    public const float AREA_5_REMOVED_DIFF_Y = 260;

    private AreaSelectScreen _AreaSelectScreen;

	public List<Button> _AreaBtns;
    public ScrollRect _ScrollRect;
    public GameObject _ScrollContentObj;
    public Button _QuickplayBtn;

    public LoadingWidget _LoadingWidget;

    public List<GameObject> _AreaUnlockCeremonyObjs;

    public List<RectTransform> _AreaCompleteLabels = new List<RectTransform>();
    /// <summary>
    /// Set in init; -1 makes PushAreaComplete do nothing.
    /// </summary>
    int _NewlyCompleteAreaIndex = -1;

    public List<AreaSelectScreenAward> _AwardObjects;

    /// <summary>
    /// Per-area counters that CountAreaAwards fills in init and ActivateAreaAward reads; each
    /// starts at zero.
    /// </summary>
    int _Desert1Medals;
    int _Desert1Trophies;
    int _Desert1TotalAwards;

    int _Snow1Medals;
    int _Snow1Trophies;
    int _Snow1TotalAwards;

    int _Snow2Medals;
    int _Snow2Trophies;
    int _Snow2TotalAwards;

    int _Forest1Medals;
    int _Forest1Trophies;
    int _Forest1TotalAwards;

    int _Forest2Medals;
    int _Forest2Trophies;
    int _Forest2TotalAwards;

    int _Forest3Medals;
    int _Forest3Trophies;
    int _Forest3TotalAwards;

    public override void init(SMScreen screen)
    {
        base.init(screen);
        _AreaSelectScreen = screen as AreaSelectScreen;

        setLoading(false);

        if (Defines.getInstance()._DisableArea5)
        {
            _AreaBtns[4].gameObject.SetActive(false);
            // After RemoveAt, index 4 refers to the button that came after area 5. That button
            // moves up 260, and the content shrinks by 260.
            _AreaBtns.RemoveAt(4);

            RectTransform areaBtn = _AreaBtns[4].GetComponent<RectTransform>();
            areaBtn.anchoredPosition = new Vector2(areaBtn.anchoredPosition.x, areaBtn.anchoredPosition.y + AREA_5_REMOVED_DIFF_Y);

            RectTransform scrollContentRect = _ScrollContentObj.GetComponent<RectTransform>();
            scrollContentRect.sizeDelta = new Vector2(scrollContentRect.sizeDelta.x, scrollContentRect.sizeDelta.y - AREA_5_REMOVED_DIFF_Y);
        }

        if (!_AreaSelectScreen.isMultiplayer())
        {
            //Inline removal of q/p button.
            DestroyImmediate(_QuickplayBtn.gameObject);

            //Move all of the area levels down to fill the expanded space.
            RectTransform area0BtnRect = _AreaBtns[0].GetComponent<RectTransform>();
            // Offset that puts area 0's top edge at the content origin. For example, y 150 and
            // height 200 give 250: area 0 moves to -100, every button moves down 250, and the
            // content grows by 250.
            float newPos = area0BtnRect.anchoredPosition.y + area0BtnRect.sizeDelta.y / 2.0f;

            foreach(Button btn in _AreaBtns)
            {
                RectTransform currentBtnRect = btn.GetComponent<RectTransform>();
                currentBtnRect.anchoredPosition = new Vector2(currentBtnRect.anchoredPosition.x, currentBtnRect.anchoredPosition.y - newPos);
            }

            RectTransform scrollRect = _ScrollContentObj.GetComponent<RectTransform>();
            scrollRect.sizeDelta = new Vector2(scrollRect.sizeDelta.x, scrollRect.sizeDelta.y + newPos);
        }

        int levelsLen = LevelsConfig.getInstance().LEVELS_DATA.Length;
        for(int i = 0; i < levelsLen; i++)
        {
            LevelData lData = LevelsConfig.getInstance().LEVELS_DATA[i];

            // Each level is checked against all six areas, and only the area it belongs to is
            // counted.
            CountAreaAwards(lData, LevelsConfig.LevelType.desert1, ref _Desert1Medals, ref _Desert1Trophies, ref _Desert1TotalAwards);

            CountAreaAwards(lData, LevelsConfig.LevelType.snow1, ref _Snow1Medals, ref _Snow1Trophies, ref _Snow1TotalAwards);

            CountAreaAwards(lData, LevelsConfig.LevelType.snow2, ref _Snow2Medals, ref _Snow2Trophies, ref _Snow2TotalAwards);

            CountAreaAwards(lData, LevelsConfig.LevelType.forest1, ref _Forest1Medals, ref _Forest1Trophies, ref _Forest1TotalAwards);

            CountAreaAwards(lData, LevelsConfig.LevelType.forest2, ref _Forest2Medals, ref _Forest2Trophies, ref _Forest2TotalAwards);

            CountAreaAwards(lData, LevelsConfig.LevelType.forest3, ref _Forest3Medals, ref _Forest3Trophies, ref _Forest3TotalAwards);
        }

        _NewlyCompleteAreaIndex = OnlineProfile.getInstance().getNewlyCompleteAreaIndex();

        int newlyUnlockedArea = OnlineProfile.getInstance().getAreaNewlyUnlocked();
        for (int i = 0; i < _AreaBtns.Count; i++)
        {
            // Buttons after a removed area 5 sit one index below their area.
            int area = (Defines.getInstance()._DisableArea5 && i >= 4) ? i + 1 : i;

            // Skips the newly unlocked button (1-based). For example, 3 skips i = 2, leaving its
            // lock state and awards to the ceremony; 0 skips nothing.
            if(newlyUnlockedArea == 0 || newlyUnlockedArea - 1 != area)
            {
                bool areaLocked = _AreaSelectScreen.isAreaLocked(area);
                setAreaBtnLocked(i, areaLocked);

                if (!areaLocked)
                {
                    ActivateAreaAward(area);
                }
            }

            // Completions already shown get the label offset at once. A newly complete area keeps
            // its label up until OnAreaCompleteDismissed animates it.
            if (OnlineProfile.getInstance().isAreaComplete(area) && !OnlineProfile.getInstance().isAreaNewlyComplete(area))
            {
                //move the AreaCompleteLabel to it's animated position.
                Vector3 newPos = (Vector3)_AreaCompleteLabels[area].anchoredPosition;
                // Same 27.2 as the tween in OnAreaCompleteDismissed, so both paths end in the same
                // place.
                newPos.y -= 27.2f;
                _AreaCompleteLabels[area].anchoredPosition = newPos;
            }
        }
    }

    public void ActivateAreaAward(int index)
    {
        // Index order is desert1, snow1, forest1, snow2, forest2, forest3, the same order as
        // _LevelNames in AreaCompleteScreen. Other indices do nothing.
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
    /// Every level in the area adds to the total. A trophy counts only when completion with true
    /// also holds on top of completion with false. For example, 4 levels with 3 completed and 1 of
    /// those also completed with true give 3/4 medals and 1/4 trophies.
    /// </summary>
    public void CountAreaAwards(LevelData lData, LevelsConfig.LevelType levelArea, ref int medals, ref int trophies, ref int totalAwards)
    {
        if (lData._LevelType == levelArea)
        {
            ++totalAwards;
            if (OnlineProfile.getInstance().hasCompletedLevel(false, lData._LevelSceneId))
            {
                ++medals;
                if (OnlineProfile.getInstance().hasCompletedLevel(true, lData._LevelSceneId))
                {
                    ++trophies;
                }
            }
        }
    }

    public void BeginAreaUnlockCeremony(int panelIndex)
    {
        // Marked shown at the start, so leaving mid-animation does not replay it.
        OnlineProfile.getInstance().setAreaNewlyUnlockedShown();

        // panelIndex is the 0-based area index, and the ceremony objects sit one lower. The screen
        // only calls this with 1 or more.
        var ceremonyImg = _AreaUnlockCeremonyObjs[panelIndex - 1].GetComponent<Image>();
        var particles = _AreaUnlockCeremonyObjs[panelIndex - 1].GetComponentsInChildren<ParticleSystem>();
        for(int i = 0; i < particles.Length; i++)
        {
            particles[i].Play();
        }
        
        // Moves each particle system down with the fill. For example, value 0.5 with an image 400
        // tall puts them at y -200.
        DOSetter<float> fillValueMethod = delegate (float value)
        {
            ceremonyImg.fillAmount = value;
            for(int i = 0; i < particles.Length; i++)
            {
                var rectTrans = particles[i].GetComponent<RectTransform>();
                Vector2 pos = rectTrans.anchoredPosition;
                pos.y = -ceremonyImg.rectTransform.rect.height * value;
                rectTrans.anchoredPosition = pos;

                // Relies on the tween's last update passing exactly 1. At that point the particles
                // stop, and the award panel and the area-complete popup follow.
                if(value == 1)
                {
                    particles[i].Stop();
                }
            }

            if(value == 1)
            {
                //activate award objects
                ActivateAreaAward(panelIndex);
                
                PushAreaComplete();
            }
        };

        // Tweens the fill from 0 to 1 over 2.5 seconds; the getter supplies the start value 0.
        DOTween.To(() => 0, fillValueMethod, 1, 2.5f);

        AudioManager.getInstance().PlaySfx("ID_AREA_UNLOCK", false, false, 0.15f);
    }

    //Inter-script messaging methods
    public void OnAreaUnlockAnimFinished(int areaUnlocked)
    {
        // areaUnlocked is 1-based, as returned by getAreaNewlyUnlocked.
        ActivateAreaAward(areaUnlocked - 1);
        PushAreaComplete();
    }

    public void PushAreaComplete()
    {
        if (_NewlyCompleteAreaIndex != -1)
        {
            // Scrolls the newly complete area into view before its popup is pushed.
            centerScrollOnIndex(_NewlyCompleteAreaIndex);

            Hashtable data = new Hashtable();
            data.Add(AreaCompleteScreen.AREA_INDEX_KEY, _NewlyCompleteAreaIndex);
            // The popup runs this after its own pop transition, which starts the label slide.
            data.Add(AreaCompleteScreen.ON_DISMISSED_KEY, new System.Action(OnAreaCompleteDismissed));
            ScreenManager.GetInstance().PushScreen("ID_AREA_COMPLETE", data);
        }
    }

    public void OnAreaCompleteDismissed()
    {
        Vector3 labelPos = (Vector3)_AreaCompleteLabels[_NewlyCompleteAreaIndex].anchoredPosition;
        // iTween calls areaCompleteUpdate and areaCompleteAnimFinished by name through messages,
        // so renaming either method silently stops the animation.
        iTween.ValueTo(gameObject, iTween.Hash("from", labelPos.y, "to", labelPos.y - 27.2f, "time", 0.5f, "onupdate", "areaCompleteUpdate", "OnComplete", "areaCompleteAnimFinished"));
    }

    public void areaCompleteUpdate(float newYPos)
    {
        Vector3 labelPos = (Vector3)_AreaCompleteLabels[_NewlyCompleteAreaIndex].anchoredPosition;
        labelPos.y = newYPos;
        _AreaCompleteLabels[_NewlyCompleteAreaIndex].anchoredPosition = labelPos;
    }

    public void areaCompleteAnimFinished()
    {
        // Runs only after the slide finishes, so leaving mid-slide leaves the completion unmarked.
        OnlineProfile.getInstance().setAreaNewlyCompleteAsShown(_NewlyCompleteAreaIndex);
    }

    public void centerScrollOnIndex(int index)
    {
        float verticalScrollPosition = 0f;
        // In verticalNormalizedPosition, 1 is the top and 0 is the bottom. The ends are set
        // directly, and the test counts every child of the content object.
        if (index == 0 || (index == _ScrollContentObj.transform.childCount - 1))
        {
            if (index == 0)//scrolled all the way up
            {
                verticalScrollPosition = 1f;
            }
            else if (index == _ScrollContentObj.transform.childCount - 1)//scrolled all the way down
            {
                verticalScrollPosition = 0f;
            }
        }
        else
        {
            //Because we're using a wide aspect ratio the built-in auto scroll doesn't work.
            //So we're doing it ourselves.
            float height = SMREctTransformHelper.GetHeight(_ScrollContentObj.GetComponent<RectTransform>());

            RectTransform rt = _ScrollContentObj.transform.GetChild(index) as RectTransform;
            float posAboveCenter = -rt.anchoredPosition.y; //rt is below 0, but we want it positive.

            // For example, content 2000 tall with the child at y -500 gives 1 - 0.25 = 0.75.
            verticalScrollPosition = 1f - (posAboveCenter / height);
        }
        _ScrollRect.verticalNormalizedPosition = verticalScrollPosition;
    }

    //iTween message callbacks
    public void verticalScrollUpdate(float newVertScrollPos)
    {
        _ScrollRect.verticalNormalizedPosition = newVertScrollPos;
    }
	
    private void setAreaBtnLocked(int index, bool locked)
    {
        // Disabling the Button component blocks clicks, and the grayscale material marks the
        // button as locked.
        _AreaBtns[index].enabled = !locked;
        
        if(locked)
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
