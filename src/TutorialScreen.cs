/*
 * Shows the in-race tutorial prompt for the stage reported by CoreGameController, chosen once in
 * Awake. Each stage sets the info text and which hand hints show. Every stage but ActivateBoost
 * closes itself after TUTORIAL_AUTOCLOSE_DELAY seconds; that stage instead shows the boost button
 * and has no timer. Closing returns the game to Playing and pops this screen.
 */
using System.Collections;
using WelnoRo;
using TMPro;
using UnityEngine;

public class TutorialScreen : SMScreen 
{
	public const float TUTORIAL_AUTOCLOSE_DELAY = 3.5f;

	public TextMeshProUGUI _InfoText;
    public GameObject TapLeft;
    public GameObject TapRight;
    public GameObject _BoostButton;

	private TutorialController.TutorialStage _CurrentStage;

	bool _CanClose;

    public TutorialScreen()
	{
	}

    public override void Awake()
	{
        base.Awake();

		_CanClose = false;
		getAndSetStage();
	}

    public override void Update()
	{
        base.Update();
    }

	public void getAndSetStage()
	{
		_CurrentStage = CoreGameController.getInstance().getTutorialStage();

		// Stages not listed, including None, show nothing and never close on their own.
		switch (_CurrentStage)
		{           
           		case TutorialController.TutorialStage.TapLeft:
				showTapLeftTurn();
				StartCoroutine(closeDelay());
			    CoreGameController.getInstance().turnOffAutoDrive();
			    break;
		    case TutorialController.TutorialStage.TapRight:
		        showTapRightTurn();
			    StartCoroutine(closeDelay());
                break;
		    case TutorialController.TutorialStage.HoldRight:
		    	hardRight();
				StartCoroutine(closeDelay());
                break;
			case TutorialController.TutorialStage.BoostPickup:
				boostPickUp();
				StartCoroutine(closeDelay());
				break;
		    case TutorialController.TutorialStage.ActivateBoost:
            	boostActivate();
				break;
			case TutorialController.TutorialStage.Checkpoint:
				showCheckpoint();
				StartCoroutine(closeDelay());
				break;
			case TutorialController.TutorialStage.Shortcut:
				showShortCut();
				StartCoroutine(closeDelay());
				break;

            default:
                break;
        }
    }

	/////////////////////////////////////////////////////////

	public void showTapLeftTurn()
	{
		_InfoText.text = MasterText.GetText(Text.MASTERTEXT_GAME_TUTORIAL_TAP_LEFTTURN);
        TapLeft.SetActive(true);
        TapRight.SetActive(false);
    }

	public void showTapRightTurn()
	{
		_InfoText.text = MasterText.GetText(Text.MASTERTEXT_GAME_TUTORIAL_TAP_RIGHTTURN);
        TapRight.SetActive(true);
        TapLeft.SetActive(false);
    }

	public void boostPickUp()
	{
		_InfoText.text = MasterText.GetText(Text.MASTERTEXT_GAME_TUTORIAL_BOOST_INTRO);
        TapLeft.SetActive(false);
        TapRight.SetActive(false);
		// Besides the prompt, this activates a boost in the game itself.
		CoreGameController.getInstance().activateBoost();
    }

	public void boostActivate()
	{
		_InfoText.text = MasterText.GetText(Text.MASTERTEXT_GAME_TUTORIAL_BOOST_USE);
        TapLeft.SetActive(false);
        TapRight.SetActive(false);
        _BoostButton.SetActive(true);
    }

	public void showShortCut()
	{
		_InfoText.text = MasterText.GetText(Text.MASTERTEXT_GAME_TUTORIAL_SHORTCUT);
        TapLeft.SetActive(false);
        TapRight.SetActive(false);
    }

	public void showCheckpoint()
	{
		_InfoText.text = MasterText.GetText(Text.MASTERTEXT_GAME_TUTORIAL_CHECKPOINT);
		switchHoldAnimaton(true);
        TapLeft.SetActive(false);
        TapRight.SetActive(false);
    }

	public void hardRight()
	{
		_InfoText.text = MasterText.GetText(Text.MASTERTEXT_GAME_TUTORIAL_HARD_TURN);
		switchHoldAnimaton(true);
        TapLeft.SetActive(false);
        TapRight.SetActive(true);
    }

	/// <summary>
	/// Sets the same "Hold" Animator bool on both hint objects, so each needs an Animator; only the
	/// checkpoint and hard-turn prompts turn it on.
	/// </summary>
	private void switchHoldAnimaton(bool state)
	{
		TapLeft.GetComponent<Animator>().SetBool("Hold", state);
		TapRight.GetComponent<Animator>().SetBool("Hold", state);
	}

    /// <summary>
    /// Both manual closing and the auto-close coroutine end here, setting the game state before
    /// popping.
    /// </summary>
    public void HandleCloseScreen()
	{
        CoreGameController.getInstance().setState(CoreGameController.State.Playing);
        ScreenManager.GetInstance().PopScreen();
    }

    /// <summary>
    /// Closes first, then fires the combo speed boost, so the boost applies once the game is back
    /// in Playing.
    /// </summary>
    public void CloseAndBoost()
	{
        HandleCloseScreen();
        CoreGameController.getInstance().DoComboSpeedBoost();
    }

	/// <summary>
	/// WaitForSeconds counts scaled time, so the 3.5 s delay follows Time.timeScale.
	/// </summary>
	private IEnumerator closeDelay()
	{
		yield return new WaitForSeconds(TUTORIAL_AUTOCLOSE_DELAY);		
		HandleCloseScreen();
	}
}
