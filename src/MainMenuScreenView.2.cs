/*
 * Main menu view: init starts with the loading widget hidden, and setLoading shows or hides it.
 */
using UnityEngine;


public class MainMenuScreenView : SMScreenView {
	public LoadingWidget _LoadingWidget;

	private MainMenuScreen _MainMenuScreen;

	public override void init(SMScreen screen) {
		base.init(screen);
		_MainMenuScreen = screen as MainMenuScreen;

		setLoading(false);
	}

	public override void setLoading(bool loading){
		_LoadingWidget.gameObject.SetActive(loading);
	}
}
