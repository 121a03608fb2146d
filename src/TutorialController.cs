/*
 * Records the current tutorial stage. TutorialStageHit stores the stage and pushes the tutorial
 * screen, and resetTutorialBoxs re-enables every trigger collider in _TutorialBoxs.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
	public enum TutorialStage
	{
		None,
		TapLeft,
		TapRight,
		HoldRight,
		BoostPickup,
		ActivateBoost,
		Checkpoint,
		Shortcut,
	}

	public BoxCollider2D[] _TutorialBoxs;

	public TutorialStage _Stage;

	public void resetTutorialBoxs()
	{
		foreach (var box in _TutorialBoxs)
		{
			box.enabled = true;
		}
	}

	public void TutorialStageHit(TutorialStage stage)
	{
		setStage(stage);

		ScreenManager.GetInstance().PushScreen("ID_TUTORIAL");
	}

	public void setStage(TutorialStage stage)
	{
		_Stage = stage;
	}

	public TutorialStage getStage()
	{
		return _Stage;
	}
}
