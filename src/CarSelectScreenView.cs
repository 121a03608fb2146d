/*
 * Drives the car selection screen: each time the selected car changes or the view regains focus,
 * changeCar reads every displayed value (name, tier pips, skin cards, stats, upgrade rows, price)
 * from the owning CarSelectScreen and then recomputes which controls are visible. Three public
 * flags (unlock ceremony, purchase ceremony, mission tick animation) are shared between
 * updateLockedElements, the car scroller and the ceremony methods. A newly completed unlock
 * mission first plays its tick animation; its completion callback OnMissionAnimComplete starts
 * TriggerUnlockCeremony if the car is now unlocked, which fades in a black backdrop, and
 * UnlockCeremonyComplete restores the unlocked-car controls and fades the backdrop out. Upgrade
 * buttons are bound in init to CarSelectScreen.UpgradeCar with a type string, and each row is
 * redrawn through refreshUpgradeMenuItem.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

//-------------------------------------------------------------------------
// CarSelectScreenView

public class CarSelectScreenView : SMScreenView
{
    /// <summary>
    /// Seconds the mission tick takes to scale up; setMissionNewlyComplete receives it as the tween
    /// duration together with a separate delay.
    /// </summary>
    const float TICK_SCALE_DURATION = 0.6f;

    /// <summary>
    /// Owning screen, cached by init; every getter in this view goes through it, so init must run
    /// before changeCar or any refresh.
    /// </summary>
    private CarSelectScreen _CarSelectScreen;

    [Header("Car Details")]
    public TextMeshProUGUI _CarNameText;
    /// <summary>
    /// Tier pips; changeCar enables the first carTier images and disables the rest.
    /// </summary>
    public Image[] _TierImgs;
    /// <summary>
    /// Backdrop whose alpha is tweened between 0 and 0.7 during the unlock ceremony; inactive
    /// outside it.
    /// </summary>
    public Image _BlackBG;
    public CarScroller _CarScroller;

    [Header("Stats")]
    public StatsMenuItem _AccelStatMenuItem;
    public StatsMenuItem _HandlingStatMenuItem;
    public StatsMenuItem _SpeedStatMenuItem;

    [Header("Upgrades")]
    public GameObject _UpgradeObjsContainer;
    public UpgradeMenuItem _EngineUpgradeMenuItem;
    public UpgradeMenuItem _OffroadUpgradeMenuItem;
    public UpgradeMenuItem _MagnetUpgradeMenuItem;
    public UpgradeMenuItem _RecoveryUpgradeMenuItem;
    public Image _UpgradesHeaderImg;

    [Header("Buying")]
    public Button _BuyButton;
    public Sprite _BuyBtnEnabledSprite;
    public Sprite _BuyBtnDisabledSprite;
    public TextMeshProUGUI _BuyButtonPriceText;

    /// <summary>
    /// Holds a handler only while a tick animation is pending: updateUnlockMissions subscribes
    /// OnMissionAnimComplete when the event is empty, and OnMissionAnimComplete sets it back to
    /// null.
    /// </summary>
    public event MissionAnimFinished OnMissionAnimCompleted;

    /// <summary>
    /// While true, upgrade rows, the buy button and the leaderboard text stay hidden and the
    /// missions list stays shown; cleared by init and UnlockCeremonyComplete.
    /// </summary>
    [HideInInspector] public bool _UnlockCeremonyInProgress;
    /// <summary>
    /// This class only passes it to the scroller's UpdateElements and resets it in
    /// UnlockCeremonyComplete.
    /// </summary>
    [HideInInspector] public bool _PurchaseCeremonyInProgress;
    /// <summary>
    /// True from the start of a newly-complete tick until OnMissionAnimComplete or
    /// StopActiveMissionAnims; while set, TriggerUnlockCeremony does not start the scroller's
    /// ceremony.
    /// </summary>
    [HideInInspector] public bool _MissionCompleteAnimInProgress;

    [Header("Missions")]
    public GameObject _UnlockMissionsScrollerObj;
    public GameObject _UnlockMissionsScrollContentObj;
    /// <summary>
    /// Fixed set of checkbox rows reused for every car; one row per unlock mission is shown, so
    /// missions beyond the pool size are not displayed.
    /// </summary>
    public List<MissionCheckboxItem> _UnlockMissionCheckboxItemPool;

    [Header("Misc")]
    public TextMeshProUGUI _LeaderboardTierLockedText;
    public Button _RaceButton;
    public Button _BackButton;
    public Button _WalletButton;
    public GameObject _CheckboxPrefab;

    public List<Card> _CardSkins;
    public Button _CardBtn;

    private List<MissionCheckboxItem> _ActiveCheckboxes = new List<MissionCheckboxItem>();
    
    /// <summary>
    /// Binds each upgrade button to its fixed type string, builds the scroller contents, hides the
    /// skin card button when skins are disabled, then runs a first full refresh.
    /// </summary>
    public override void init(SMScreen screen)
    {
        base.init(screen);
        // An "as" cast gives null for a screen of another type, and every later call through it
        // would then throw.
        _CarSelectScreen = screen as CarSelectScreen;

        _UnlockCeremonyInProgress = false;

        _EngineUpgradeMenuItem.setOnUpgradeClickAction(_CarSelectScreen.UpgradeCar, CarData.UPGRADE_TYPE_ENGINE);
        _OffroadUpgradeMenuItem.setOnUpgradeClickAction(_CarSelectScreen.UpgradeCar, CarData.UPGRADE_TYPE_OFFROAD);
        _MagnetUpgradeMenuItem.setOnUpgradeClickAction(_CarSelectScreen.UpgradeCar, CarData.UPGRADE_TYPE_MAGNET);
        _RecoveryUpgradeMenuItem.setOnUpgradeClickAction(_CarSelectScreen.UpgradeCar, CarData.UPGRADE_TYPE_RECOVERY);

        _CarScroller.ConfigureScrollContents();
        if(Defines.getInstance()._DisableCarSkins) {
            _CardBtn.gameObject.SetActive(false);
        }

        changeCar();
    }

    /// <summary>
    /// Refreshes the whole view each time focus returns; losing focus changes nothing in this
    /// override.
    /// </summary>
    public override void SetFocus(bool active)
    {
        base.SetFocus(active);
        if(active)
        {
            changeCar();
        }
    }

    /// <summary>
    /// Rebuilds all car-dependent elements from the screen's current selection, finishing with
    /// control visibility and the unlock mission list.
    /// </summary>
    public void changeCar()
    {
        _CarNameText.text = _CarSelectScreen.getCarSelectedName();

        int carTier = _CarSelectScreen.getCarSelectedTier();

        // With carTier 2 and four images, images 0 and 1 show and 2 and 3 hide; a tier larger than
        // the array shows all of them.
        for(int i = 0; i < _TierImgs.Length; ++i)
        {
            _TierImgs[i].enabled = i < carTier;
        }

        CarConfig.SkinIds skinID = _CarSelectScreen.getSelectedCarSkinId();
        // Every card receives the same selected skin and model.
        for(int i = 0; i < _CardSkins.Count; ++i)
        {
            _CardSkins[i].setCardElements(skinID, _CarSelectScreen.getSelectedCarModel());
        }

        _AccelStatMenuItem.setSliderValue(_CarSelectScreen.getCarSelectedAccelStatValue());
        _HandlingStatMenuItem.setSliderValue(_CarSelectScreen.getCarSelectedHandlingStatValue());
        _SpeedStatMenuItem.setSliderValue(_CarSelectScreen.getCarSelectedSpeedStatValue());

        refreshUpgradeMenuItem(_EngineUpgradeMenuItem, CarData.UPGRADE_TYPE_ENGINE);
        refreshUpgradeMenuItem(_OffroadUpgradeMenuItem, CarData.UPGRADE_TYPE_OFFROAD);
        refreshUpgradeMenuItem(_MagnetUpgradeMenuItem, CarData.UPGRADE_TYPE_MAGNET);
        refreshUpgradeMenuItem(_RecoveryUpgradeMenuItem, CarData.UPGRADE_TYPE_RECOVERY);

        _BuyButtonPriceText.text = SMUtils.formatNumber(_CarSelectScreen.getSelectedCarPrice(), false);

        updateLockedElements();
        updateUnlockMissions();
    }

    /// <summary>
    /// Starts the ceremony scroll once for a newly unlocked car, then fills the checklist; if the
    /// screen returns a null mission list the rows and the active-checkbox list are left as they
    /// were.
    /// </summary>
    public void updateUnlockMissions()
    {
        //If the selected car was just unlocked, do the car unlock ceremony.
        if(OnlineProfile.getInstance().isCarNewlyUnlocked(_CarSelectScreen.getSelectedCarID()) &&
            !_UnlockCeremonyInProgress)
        {
            _UnlockCeremonyInProgress = true;
            // The flag set just above stops later refreshes from repeating this scroll until
            // UnlockCeremonyComplete clears it.
            _CarScroller.ScrollToIndex(_CarSelectScreen.getSelectedCarIndex(), 0.7f, true, null);
        }

        List<MissionData> unlockMissions = _CarSelectScreen.getUnlockMissions();
		if(unlockMissions != null) {
	        _ActiveCheckboxes.Clear();
	        for(int i = 0; i < _UnlockMissionCheckboxItemPool.Count; ++i)
	        {
	            GameObject newObj = _UnlockMissionCheckboxItemPool[i].gameObject;

	            // With 3 missions and a pool of 5, rows 0 to 2 are filled and shown and rows 3 and
	            // 4 are hidden.
	            if(i < unlockMissions.Count)
	            {
	                newObj.SetActive(true);
	                MissionData missionData = unlockMissions[i];

	                MissionCheckboxItem newObjCheckboxItem = newObj.GetComponent<MissionCheckboxItem>();

	                newObjCheckboxItem.setMissionId(missionData._MissionId);
	                // Row text is the mission description followed directly by its progress
	                // string.
	                newObjCheckboxItem.setText(missionData._Description + MissionController.getInstance().getMissionProgressString(missionData));

	                if(OnlineProfile.getInstance().isMissionComplete(missionData))
	                {
	                    // Three display states: newly complete animates the tick, complete but
	                    // already shown snaps to done, otherwise incomplete.
	                    if(OnlineProfile.getInstance().isMissionNewlyComplete(missionData._MissionId))
	                    {
	                        // Subscribing only when empty keeps repeated refreshes from stacking
	                        // the same handler; the checkbox stores this delegate and calls it
	                        // when its tick finishes.
	                        if(OnMissionAnimCompleted == null)
	                        {
	                            OnMissionAnimCompleted += OnMissionAnimComplete;
	                        }
	                        newObjCheckboxItem.setMissionNewlyComplete(TICK_SCALE_DURATION, 0.8f, OnMissionAnimCompleted);
	                        _MissionCompleteAnimInProgress = true;

	                        // When this mission completes the car's unlock, the scroller's
	                        // ceremony starts alongside the tick, and OnMissionAnimComplete later
	                        // runs the view's own TriggerUnlockCeremony.
	                        if(OnlineProfile.getInstance().isCarUnlocked(_CarSelectScreen.getSelectedCarID()))
	                        {
	                            _CarScroller.TriggerUnlockCeremony();
	                        }

	                        // Kept so StopActiveMissionAnims can finish these ticks early. The
	                        // list is rebuilt on each refresh, so it only holds the current car's
	                        // checkboxes.
	                        _ActiveCheckboxes.Add(newObjCheckboxItem);
	                    }
	                    else
	                    {
	                        newObjCheckboxItem.SetQuickComplete();
	                    }
	                }
	                else
	                {
	                    newObjCheckboxItem.SetIncomplete();
	                }
	            }
	            else
	            {
	                newObj.SetActive(false);
	            }
	        }
		}
    }

    /// <summary>
    /// Each animating checkbox calls this when its tick ends; the flag is cleared on the first
    /// call, so with several newly complete missions only the first call acts and the ceremony
    /// starts once.
    /// </summary>
    public void OnMissionAnimComplete()
    {
        if(!_MissionCompleteAnimInProgress) { return; }

        OnMissionAnimCompleted = null;
        _MissionCompleteAnimInProgress = false;

        if(OnlineProfile.getInstance().isCarUnlocked(_CarSelectScreen.getSelectedCarID()))
        {
            TriggerUnlockCeremony();
        }
    }

    /// <summary>
    /// A car is tier-locked when the screen names a specific tier other than 0 and the selected
    /// car's tier differs from it: specific tier 3 with car tier 2 locks, and specific tier 0 never
    /// locks.
    /// </summary>
    public void updateLockedElements()
    {
        int specificCarTier = _CarSelectScreen.getSpecificCarTier();
        bool tierLocked = (specificCarTier != 0 && _CarSelectScreen.getCarSelectedTier() != specificCarTier);
        bool carUnlocked = _CarSelectScreen.isSelectedCarUnlocked();

        // The header ignores the ceremony flag, unlike the container below, so it can show while
        // the rows themselves stay hidden during a ceremony.
        _UpgradesHeaderImg.enabled = carUnlocked && !tierLocked;
        _UpgradeObjsContainer.SetActive(carUnlocked && !tierLocked && !_UnlockCeremonyInProgress);

        _CardBtn.interactable = carUnlocked && !_UnlockCeremonyInProgress;
        // Buy is offered only for a locked car and never during a ceremony.
        _BuyButton.gameObject.SetActive(!carUnlocked && !_UnlockCeremonyInProgress);
        _RaceButton.gameObject.SetActive(carUnlocked && !tierLocked);
        // The missions list stays visible during the ceremony so the completed ticks remain on
        // screen.
        _UnlockMissionsScrollerObj.SetActive(!carUnlocked || _UnlockCeremonyInProgress);

        // Shown only for an unlocked car that is tier-locked, outside a ceremony.
        _LeaderboardTierLockedText.enabled = carUnlocked && tierLocked && !_UnlockCeremonyInProgress;

        _CarScroller.UpdateElements(_UnlockCeremonyInProgress, _PurchaseCeremonyInProgress); 
    }

    /// <summary>
    /// Sets the ceremony flag before changeCar so that refresh hides the buy and upgrade controls;
    /// the scroller's ceremony is started here only when no mission tick is animating.
    /// </summary>
    public void TriggerUnlockCeremony()
    {
        _UnlockCeremonyInProgress = true;
        _BuyButton.gameObject.SetActive(false);
        changeCar();

        if(!_MissionCompleteAnimInProgress)
        {
            _CarScroller.TriggerUnlockCeremony();
        }

        // Alpha is zeroed before activation so the backdrop fades in from transparent instead of
        // appearing at its stored alpha.
        Color c = _BlackBG.color;
        c.a = 0f;
        _BlackBG.color = c;
        _BlackBG.gameObject.SetActive(true);

        // iTween feeds values from 0 to 0.7 over 0.2 seconds to updateBlackBGAlpha on this object.
        iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", 0f,
                "to", 0.7f,
                "time", 0.2f,
                "onupdate", "updateBlackBGAlpha"));
    }

    /// <summary>
    /// Ends the ceremony: clears both ceremony flags and sets the unlocked-car controls directly,
    /// using the same tier-lock rule as updateLockedElements, then notifies the screen and scroller
    /// and fades the backdrop out.
    /// </summary>
    public void UnlockCeremonyComplete()
    {
        _UnlockCeremonyInProgress = false;
        _PurchaseCeremonyInProgress = false;

        _UnlockMissionsScrollerObj.SetActive(false);

        int specificCarTier = _CarSelectScreen.getSpecificCarTier();
        bool tierLocked = (specificCarTier != 0 && _CarSelectScreen.getCarSelectedTier() != specificCarTier);

        _UpgradeObjsContainer.SetActive(!tierLocked);
        _LeaderboardTierLockedText.enabled = tierLocked;
        
        _CarSelectScreen.checkAndSetCarNewlyUnlocked();
        _BuyButton.gameObject.SetActive(false);
        _RaceButton.gameObject.SetActive(!tierLocked);
        _CardBtn.interactable = true;

        _CarScroller.UnlockCeremonyFinished();

        // Reverse of the fade-in, 0.7 down to 0 over 0.2 seconds, naming OnBlackBGFadeComplete as
        // the completion callback.
        iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", 0.7f,
                "to", 0f,
                "time", 0.2f,
                "onupdate", "updateBlackBGAlpha",
                "OnComplete", "OnBlackBGFadeComplete"));
    }

    public void OnBlackBGFadeComplete()
    {
        _BlackBG.gameObject.SetActive(false);
    }

    /// <summary>
    /// Tween callback; only alpha changes, the backdrop's RGB stays as set in the scene.
    /// </summary>
    public void updateBlackBGAlpha(float newAlpha)
    {
        Color c = _BlackBG.color;
        c.a = newAlpha;
        _BlackBG.color = c;
    }

    /// <summary>
    /// Redraws the upgraded row fully, then rechecks affordability on all four rows because
    /// spending on one upgrade can leave the others unaffordable; upgradeType must be one of the
    /// four constants.
    /// </summary>
    public void upgradeCar(string upgradeType)
    {
        refreshUpgradeMenuItem(getUpgradeMenuItemByType(upgradeType), upgradeType);

        _EngineUpgradeMenuItem.setUpgradeBtnInteractable(_CarSelectScreen.canAffordUpgrade(CarData.UPGRADE_TYPE_ENGINE));
        _OffroadUpgradeMenuItem.setUpgradeBtnInteractable(_CarSelectScreen.canAffordUpgrade(CarData.UPGRADE_TYPE_OFFROAD));
        _MagnetUpgradeMenuItem.setUpgradeBtnInteractable(_CarSelectScreen.canAffordUpgrade(CarData.UPGRADE_TYPE_MAGNET));
        _RecoveryUpgradeMenuItem.setUpgradeBtnInteractable(_CarSelectScreen.canAffordUpgrade(CarData.UPGRADE_TYPE_RECOVERY));
    }

    /// <summary>
    /// Maps a type string to its row; any other string returns null.
    /// </summary>
    public UpgradeMenuItem getUpgradeMenuItemByType(string upgradeType)
    {
        if(upgradeType == CarData.UPGRADE_TYPE_ENGINE) 
        {
            return _EngineUpgradeMenuItem;
        }
        else if(upgradeType == CarData.UPGRADE_TYPE_OFFROAD) 
        {
            return _OffroadUpgradeMenuItem;
        }
        else if(upgradeType == CarData.UPGRADE_TYPE_MAGNET) 
        {
            return _MagnetUpgradeMenuItem;
        }
        else if(upgradeType == CarData.UPGRADE_TYPE_RECOVERY) 
        {
            return _RecoveryUpgradeMenuItem;
        }

        return null;
    }

    /// <summary>
    /// Pushes pip level, maxed state, cost and affordability for one type into a row; used on car
    /// change, after an upgrade and when buttons are re-enabled.
    /// </summary>
    public void refreshUpgradeMenuItem(UpgradeMenuItem upgradeItem, string upgradeType)
    {
        upgradeItem.setUpgradeIndex(_CarSelectScreen.getUpgradeIndexOfType(upgradeType));
        upgradeItem.setFullyUpgraded(_CarSelectScreen.isFullyUpgraded(upgradeType));
        upgradeItem.setUpgradeCost(_CarSelectScreen.getUpgradeCost(upgradeType));
        upgradeItem.setUpgradeBtnInteractable(_CarSelectScreen.canAffordUpgrade(upgradeType));
    }

    public override void OnAllTransitionsOnComplete()
    {
        base.OnAllTransitionsOnComplete();

        //If an unlock ceremony is in progress, during the START of the ceremony,
        //  the xscroller will do the initialise itself at the correct point.
        if(!_UnlockCeremonyInProgress)
        {
            _CarScroller.Initialise();
        }
    }

    /// <summary>
    /// Each tracked checkbox stops its tween and marks its mission shown without calling the
    /// completion delegate, so OnMissionAnimComplete and its ceremony are not started from here.
    /// </summary>
    public void StopActiveMissionAnims()
    {
        foreach(var checkbox in _ActiveCheckboxes)
        {
            checkbox.StopAndComplete();
        }
        _MissionCompleteAnimInProgress = false;
    }

    /// <summary>
    /// Disabling greys all four upgrade rows; enabling re-runs refreshUpgradeMenuItem so each row
    /// returns to its affordability-based look rather than all turning enabled.
    /// </summary>
    public void MakeButtonsInteractable(bool interactable)
    {
        _BuyButton .interactable = interactable;
        _RaceButton.interactable = interactable;
        _BackButton.interactable = interactable;
        _WalletButton.interactable = interactable;

        if(!interactable)
        {
            _EngineUpgradeMenuItem.setUpgradeBtnInteractable(interactable);
            _OffroadUpgradeMenuItem.setUpgradeBtnInteractable(interactable);
            _MagnetUpgradeMenuItem.setUpgradeBtnInteractable(interactable);
            _RecoveryUpgradeMenuItem.setUpgradeBtnInteractable(interactable);
        }
        else
        {
            refreshUpgradeMenuItem(_EngineUpgradeMenuItem, CarData.UPGRADE_TYPE_ENGINE);
            refreshUpgradeMenuItem(_OffroadUpgradeMenuItem, CarData.UPGRADE_TYPE_OFFROAD);
            refreshUpgradeMenuItem(_MagnetUpgradeMenuItem, CarData.UPGRADE_TYPE_MAGNET);
            refreshUpgradeMenuItem(_RecoveryUpgradeMenuItem, CarData.UPGRADE_TYPE_RECOVERY);
        }
    }

    /// <summary>
    /// Scrolls only when the requested index differs from the current selection.
    /// </summary>
    public void ButtonScrollToIndex(int index)
    {
        if(_CarSelectScreen.getSelectedCarIndex() != index)
        {
            _CarScroller.ScrollToIndex(index, 0.7f, false, null);
        }
    }

    /// <summary>
    /// No wrap-around: with 5 scroller images and selection 4, a right press returns at once, as
    /// does a left press at index 0.
    /// </summary>
    public void ButtonScrollToNextCar(bool dirRight)
    {
        if((!dirRight && _CarSelectScreen.getSelectedCarIndex() == 0) ||
           (dirRight && _CarSelectScreen.getSelectedCarIndex() == _CarScroller._ScrollImgs.Count - 1))
        {
            return;
        }

        if(dirRight)
        {
            _CarScroller.ScrollToIndex(_CarSelectScreen.getSelectedCarIndex()+1, 0.7f, false, null);    
        }
        else
        {
            _CarScroller.ScrollToIndex(_CarSelectScreen.getSelectedCarIndex()-1, 0.7f, false, null);
        }
    }
}
