/*
 * Holds a tutorial stage and returns it from getBoxStage.
 */
using UnityEngine;

public class TutorialBox : MonoBehaviour
{
	public TutorialController.TutorialStage _Stage;
	
	public TutorialController.TutorialStage getBoxStage()
	{
		return _Stage;
	}
	
}
