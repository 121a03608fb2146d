/*
 * Popup for a completed area: Awake puts the area's name into the body text, using the index from
 * its data. Back pops it and schedules the ON_DISMISSED_KEY action to run after the pop
 * transition.
 */
using System;
using UnityEngine;
using TMPro;

public class AreaCompleteScreen : SMScreen
{
    public const string AREA_INDEX_KEY = "AREA_INDEX_KEY";
    public const string ON_DISMISSED_KEY = "ON_DISMISSED_KEY";

    public TextMeshProUGUI _BodyText;

    // The index corresponds with the order areas are unlocked/completed.
    public string[] _LevelNames = new string[] { "DESERT1", "SNOW1", "FOREST1", "SNOW2", "FOREST2", "FOREST3" };

    public override void Awake()
    {
        base.Awake();
        // An AREA_INDEX_KEY value outside 0 to 5 throws here in Awake.
        string bodyText = MasterText.GetText(33, _LevelNames[(int)_Data[AREA_INDEX_KEY]]);
        _BodyText.text = bodyText;
    }

    public override void onBackPressed()
    {
        base.onBackPressed();

        AddPostTransitionAction((System.Action)_Data[ON_DISMISSED_KEY]);
        ScreenManager.GetInstance().PopScreen();
    }
}
