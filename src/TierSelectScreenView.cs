/*
 * Greys out locked tiers by giving every Image under each tier object the grayscale material, and
 * clears it on unlocked ones.
 */
using UnityEngine.UI;
using UnityEngine;

public class TierSelectScreenView: SMScreenView
{
    private TierSelectScreen _TierSelectScreen;
	
	public GameObject[] _TierObjects;
	
	public LoadingWidget _LoadingWidget;

    public override void init(SMScreen screen)
    {
        base.init(screen);
        _TierSelectScreen = screen as TierSelectScreen;
		
		for (int tierIndex = 0; tierIndex < _TierObjects.Length; tierIndex++)
		{
			// Array index 0 is tier 1, so the array order must match the tier numbers.
			int tier = tierIndex + 1;
			
			Image[] imageObjects = _TierObjects[tierIndex].GetComponentsInChildren<Image>();
			for (int imgIndex = 0; imgIndex < imageObjects.Length; imgIndex++)
			{
				if (_TierSelectScreen.isTierLocked(tier))
				{
					imageObjects[imgIndex].material = EffectsManager.getInstance()._GrayscaleMaterial;
				}
				else
				{
					// Null falls back to the default UI material, undoing any earlier greying.
					imageObjects[imgIndex].material = null;
				}
			}
			
			
		}
    }
	
	public override void setLoading(bool loading)
	{
		_LoadingWidget.gameObject.SetActive(loading);
	}
}
