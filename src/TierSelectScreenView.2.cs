/*
 * Tier selection view. It greys out the images of locked tiers and toggles a loading widget. Tier
 * objects are numbered from 1, so array element i stands for tier i + 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class TierSelectScreenView : SMScreenView 
{
    private TierSelectScreen _TierSelectScreen;

    [Header("Prefab Fields")]
    public GameObject[] _TierObjects;

    public LoadingWidget _LoadingWidget;

    //=============================================
    // SMScreenView overrides
    //=============================================
    public override void init(SMScreen screen)
    {
        base.init(screen);

        _TierSelectScreen = screen as TierSelectScreen;

        {
            Image[] components;
            int tier = 0;

            // For example, _TierObjects[0] is checked as tier 1 and _TierObjects[2] as tier 3.
            for (int i = 0; i < _TierObjects.Length; i++)
            {
                tier = i + 1;
                // Every Image under the tier object is collected, the tier object's own Image
                // included.
                components = _TierObjects[i].GetComponentsInChildren<Image>();

                for (int n = 0; n < components.Length; n++)
                {
                    // Locked tiers get the shared grayscale material. Unlocked tiers are set back
                    // to the default UI material with null.
                    if (_TierSelectScreen.isTierLocked(tier))
                    {
                        components[n].material = EffectsManager.getInstance()._GrayscaleMaterial;
                    }
                    else
                    {
                        components[n].material = null;
                    }
                }
            }
        }
    }

    public override void setLoading(bool loading)
    {
        _LoadingWidget.gameObject.SetActive(loading);
    }
}
