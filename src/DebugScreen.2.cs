/*
 * Debug screen that takes its view as DebugScreenView on Awake and pops itself when back is
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;

using Newtonsoft.Json;

public class DebugScreen : SMScreen
{
    private DebugScreenView _DebugScreenView;

    public override void Awake()
    {
        base.Awake();
        _DebugScreenView = _View as DebugScreenView;
    }

    public override void onBackPressed()
    {
        ScreenManager.GetInstance().PopScreen();
    }
}
