/*
 * Keeps a reference to the main menu screen and toggles its loading widget on request; init starts
 * with the widget hidden.
 */
using UnityEngine;
using TMPro;

public class MainMenuScreenView : SMScreenView
{
    private MainMenuScreen _MainMenuScreen;
    public LoadingWidget _LoadingWidget;

    public MainMenuScreenView() : base()
    {

    }

    public override void init(SMScreen screen)
    {
        base.init(screen);
        _MainMenuScreen = screen as MainMenuScreen;
        setLoading(false);
    }

    public override void setLoading(bool loading)
    {
        _LoadingWidget.gameObject.SetActive(loading);
    }
}
