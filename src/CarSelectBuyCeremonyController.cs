using UnityEngine;
/**

* @brief CarSelectBuyCeremonyController
* Desc -the script attached to the animation controller for a car selection screen ceremony action. 

*/
public class CarSelectBuyCeremonyController : AggregateAnimController
{
	public CarSelectScreenView _ScreenView;

	/// <summary>
	/// Animation event, fired by the ceremony clip when it ends.
	/// </summary>
	public void OnAnimFinished(){
		_ScreenView.UnlockCeremonyComplete();
	}

	/// <summary>
	/// Animation events can't pass bool, so 0 is false and any other value is true.
	/// </summary>
	public void ActivateCar(int activate){
		bool doActivate = activate != 0;
		_ScreenView._CarScroller.ActivateActiveCarImg(doActivate);
	}
}
