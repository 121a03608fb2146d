/*
 * Handles tier picks. A tier the online profile reports as locked gets a one-button popup whose
 * button closes it. An unlocked tier goes through LoadIfNetwork to the area select screen, flagged
 * as multiplayer. Back returns to the main menu.
 */
using System.Collections;
using UnityEngine;

public class TierSelectScreen : SMScreen
{
	TierSelectScreenView _TierSelectScreenView;

    public override void Awake()
    {
        base.Awake();
        _TierSelectScreenView = _View as TierSelectScreenView;
        // Loading starts hidden; gotoAreaSelect hides it again before leaving.
        _TierSelectScreenView.setLoading(false);
    }

    public override void onBackPressed()
    {
        base.onBackPressed();
		ScreenManager.GetInstance().ChangeScreen("ID_MAIN_MENU");
    }
	
	public void OnTierSelected(int tier)
	{
		// Tier numbers follow the view's scheme, where the first tier object is tier 1.
		if (isTierLocked(tier))
		{
			ScreenManager.GetInstance().createPopupScreen(PopupScreen.PopupType.OneButton, 
				MasterText.GetText("LOCK_SCREEN_LOCKED_TITLE"), 
				MasterText.GetText("TIER_LOCKED_CONTENT"),
                null, 
				null,
                null,
                null,
				null,
				() =>
				{
					ScreenManager.GetInstance().PopScreen();
				},
				null
			);
		}
		else
		{
			LoadIfNetwork(
              ()=>
              { 
		        gotoAreaSelect(tier);
              });
		}
	}

	private void gotoAreaSelect(int tier)
	{
		_TierSelectScreenView.setLoading(false);
		Hashtable data = new Hashtable();
        data.Add("isMultiplayer", true);
        data.Add("tier", tier);
		ScreenManager.GetInstance().ChangeScreen("ID_AREA_SELECT", data);
	}
	
	public bool isTierLocked(int tier)
	{
		return !OnlineProfile.getInstance().isTierUnlocked(tier);
	}
}
