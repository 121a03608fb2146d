/*
 * Shows the left and right navigation buttons for the results pager. Presses become scroll steps
 * on the view's snap scroll rect, or exits to the main menu at either end.
 */
using UnityEngine;
using UnityEngine.UI;
public class GameOverScreenButtons : MonoBehaviour
{
	public const float 		AD_BUTTON_OFFSET		= 50.0f;

	public GameObject 		_PhoneAnimObj;
	public GameOverScreenView _GameOverScreenView;

	public Button _PrevButton;
	public Button _NextButton;
	public Button _RetryLeftButton;
	public Button _RetryRightButton;
	public Button _MenuLeftButton;
	public Button _MenuRightButton;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// All six buttons are hidden first, so exactly two end up visible: Retry or Prev on the left,
	/// Menu or Next on the right. Example: a single-player panel that is also the last one shows
	/// Retry and Menu.
	/// </summary>
	public void OnNewPanelShown(int index, bool lastPanel)
	{
		_PrevButton.gameObject.SetActive(false);
		_NextButton.gameObject.SetActive(false);
		_RetryLeftButton.gameObject.SetActive(false);
		_RetryRightButton.gameObject.SetActive(false);
		_MenuLeftButton.gameObject.SetActive(false);
		_MenuRightButton.gameObject.SetActive(false);

		if(index == GameOverScreen.SINGLE_PLAYER_PANELS_INDEX)
		{
			_RetryLeftButton.gameObject.SetActive(true);
		}
		else
		{
			_PrevButton.gameObject.SetActive(true);
		}

		if(lastPanel)
		{
			_MenuRightButton.gameObject.SetActive(true);
		}
		else
		{
			_NextButton.gameObject.SetActive(true);
		}
	}

	public void OnNextPressed()
	{
		// At the last item, Next acts as the menu exit.
		if(!_GameOverScreenView._SnapToItemScrollRect.AtEndIndex())
		{
			_GameOverScreenView._SnapToItemScrollRect.ScrollToNextItem();
		}
		else
		{
			_GameOverScreenView._GameOverScreen.onNextLevelPressed();
		}
	}

	public void OnMenuPressed()
	{
		_GameOverScreenView._GameOverScreen.OnMenuBtnPressed();
	}

	public void OnPreviousPressed()
	{
		// At the first item, Prev also leaves for the menu.
		if(!_GameOverScreenView._SnapToItemScrollRect.AtStartIndex())
		{
			_GameOverScreenView._SnapToItemScrollRect.ScrollToPreviousItem();
		}
		else
		{
			_GameOverScreenView._GameOverScreen.OnMenuBtnPressed();
		}
		return;
	}



	//Ad System
	public void OnAdRewardStarted()
	{
	}
}
