/*
 * Screen logic for choosing a tier in multiplayer. Tapping a locked tier shows a one-button popup.
 * Tapping an unlocked tier goes through a network check, hides the loading widget and replaces
 * this screen with area select, passing the tier and a multiplayer flag. The lock state comes from
 * the online profile.
 */
using System.Collections;
using UnityEngine;


public class TierSelectScreen : SMScreen
{
	private TierSelectScreenView _TierSelectScreenView;

    public TierSelectScreen()
    {
    }

    ///////////////////////////////////////////////////
    /// Screen overrides
    /// /////////////////////////////////////////////////
    public override void Awake()
    {
        base.Awake();
        // The view is cast from _View. This screen calls its setLoading straight away, so _View
        // must be a TierSelectScreenView.
        _TierSelectScreenView = _View as TierSelectScreenView;

        _TierSelectScreenView.setLoading(false);
    }

    public override void onBackPressed()
    {
        base.onBackPressed();

        // Back uses ChangeScreen to the main menu rather than popping this screen.
        ScreenManager.GetInstance().ChangeScreen("ID_MAIN_MENU");
    }


    ///////////////////////////////////////////////////
    /// Public functions
    /// ///////////////////////////////////////////////


    public void OnTierSelected (int tier)
    {
        if (isTierLocked(tier))
		{
            ScreenManager.GetInstance().createPopupScreen(PopupScreen.PopupType.OneButton,
                                                                                            MasterText.GetText("TIER_LOCKED_TITLE"),
                                                                                            MasterText.GetText("TIER_LOCKED_CONTENT"),
                                                                                            null, null, null, null, null,
                                                                                            () => { ScreenManager.GetInstance().PopScreen(); });
        }
		else
		{

			// The lambda captures tier, so gotoAreaSelect runs with the selected tier once
			// LoadIfNetwork calls it.
			LoadIfNetwork(() => gotoAreaSelect(tier));
		}
    }


    private void gotoAreaSelect (int tier)
    {
        _TierSelectScreenView.setLoading(false);

        Hashtable dataIn = new Hashtable();
        dataIn.Add("tier", tier);
        // isMultiplayer is always true when this screen opens area select.
        dataIn.Add("isMultiplayer", true);

        ScreenManager.GetInstance().ChangeScreen("ID_AREA_SELECT", dataIn);
    }

    public bool isTierLocked (int tier)
    {
        return !OnlineProfile.getInstance().isTierUnlocked(tier);
    }
}
