/*
 * Base view for an SMScreen: init stores the screen, while the loading, transition-complete and
 * focus hooks do nothing here.
 */
using UnityEngine;

public class SMScreenView : MonoBehaviour 
{
	protected SMScreen _Screen;

	public virtual void init(SMScreen screen)
	{
		_Screen = screen;
	}

	public virtual void setLoading(bool active)
	{
	}

    public virtual void OnAllTransitionsOnComplete()
    {
        
    }

    public virtual void SetFocus(bool active)
    {
        
    }
}
