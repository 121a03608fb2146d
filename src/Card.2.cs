/*
 * Card for one skin of a car model: setCardElements fills number, rarity label, images and names,
 * and switches materials and colours between an unlocked look and a grayscale locked look, with an
 * extra black silhouette when the car itself is locked. Update spins the sunburst only while the
 * skin is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Card : MonoBehaviour
{
    /// <summary>
    /// Degrees added each frame in Update, so spin speed scales with frame rate.
    /// </summary>
    public const float SUNBURST_ROTATION_PER_FRAME = 1f;

	public static Color RARITY_LOCKED_UNDERLAY_COLOR = Color.grey;
	/// <summary>
	/// Every rarity uses the same red; only the locked colour differs.
	/// </summary>
	public static Color RARITY_COMMON_UNDERLAY_COLOR = new Color32(230, 0, 28, 255);
	public static Color RARITY_UNCOMMON_UNDERLAY_COLOR = new Color32(230, 0, 28, 255);
	public static Color RARITY_RARE_UNDERLAY_COLOR = new Color32(230, 0, 28, 255);
	public static Color RARITY_EPIC_UNDERLAY_COLOR = new Color32(230, 0, 28, 255);

	public Material _FontGreyOutlineMaterial;
	public Material _FontOrangeOutlineMaterial;

    public Image _GradientBgImg;
	public Material _GradientBgLockedMaterial;
	public Material _GradientBgUnlockedMaterial;

	public TextMeshProUGUI _SkinNumberText;
	public TextMeshProUGUI _RarityText;

	public Image _RarityUnderlayImg;
	public Image _SkinImg;
	public Image _SunburstImg;

	public TextMeshProUGUI _SkinNameText;
	public TextMeshProUGUI _CarNameText;

    CarConfig.SkinIds _SkinId;
    int _SkinIndex;

    bool _SunburstRotateEnabled = false;
	
	public void setCardElements(CarConfig.SkinIds skinId, CarModel carModel)
	{
        _SkinId = skinId;
        _SkinIndex = CarConfig.getInstance().getCarData(carModel._CarID).getSkinIndex(skinId);
		// Display number is one-based and zero-padded: index 0 shows 01, index 11 shows 12.
		_SkinNumberText.text = string.Format("{0:00}", _SkinIndex + 1);
		// The rarity label is always the common text, whatever the skin.
		_RarityText.text = MasterText.GetText(MasterText.TextIds.Rarity_Common, string.Empty, string.Empty, string.Empty);
		_SkinImg.sprite = carModel.getStraightSprite(_SkinIndex);

		// Unity includes this object's own Image and skips inactive children by default.
		Image[] imgs = gameObject.GetComponentsInChildren<Image>();

		if(OnlineProfile.getInstance().isSkinUnlocked(skinId))
		{
			for(int i = 0; i < imgs.Length; ++i)
			{
				// The underlay and gradient are skipped because they get their own colour and
				// material right after this loop.
				if(shouldChangeImageMaterial(imgs[i]))
				{
					// A null material makes the image use the default UI material, undoing any
					// grayscale set earlier.
					imgs[i].material = null;
				}
			}

			_RarityUnderlayImg.color = RARITY_COMMON_UNDERLAY_COLOR;
			_GradientBgImg.material = _GradientBgUnlockedMaterial;

			_SkinNumberText.fontMaterial = _FontOrangeOutlineMaterial;
			_CarNameText.fontMaterial = _FontOrangeOutlineMaterial;
            
            _SunburstRotateEnabled = true;

			_SkinImg.color = Color.white;
		}
		else
		{
			for(int i = 0; i < imgs.Length; ++i)
			{
				if(shouldChangeImageMaterial(imgs[i]))
				{
					imgs[i].material = EffectsManager.getInstance()._GrayscaleMaterial;
				}
			}

			_RarityUnderlayImg.color = RARITY_LOCKED_UNDERLAY_COLOR;
			_GradientBgImg.material = _GradientBgLockedMaterial;

			_SkinNumberText.fontMaterial = _FontGreyOutlineMaterial;
			_CarNameText.fontMaterial = _FontGreyOutlineMaterial;

            _SunburstRotateEnabled = false;

			_SkinImg.color = Color.white;
		}

		// Overrides either branch above: while the car is locked the skin image becomes a black
		// silhouette with the default material.
		if(!OnlineProfile.getInstance().isCarUnlocked(carModel._CarID))
		{
			_SkinImg.material = null;
			_SkinImg.color = Color.black;
		}

		_SkinNameText.text = carModel.getSkinName(_SkinIndex).ToUpper();
		_CarNameText.text = CarConfig.getInstance().getCarData(carModel._CarID)._Name.ToUpper();
	}

	bool shouldChangeImageMaterial(Image img)
	{
		return (img != _RarityUnderlayImg && img != _GradientBgImg);
	}

    public void Update()
    {
		// Unlock state is rechecked every frame, so the spin stops when the skin is no longer
		// unlocked even if setCardElements is not called again; skin None never spins.
		if(_SunburstRotateEnabled && _SkinId != CarConfig.SkinIds.None && OnlineProfile.getInstance().isSkinUnlocked(_SkinId))
		{
			Vector3 rot = _SunburstImg.transform.eulerAngles;
			rot.z += SUNBURST_ROTATION_PER_FRAME;
			_SunburstImg.transform.eulerAngles = rot;
			
		}
	}

    public CarConfig.SkinIds getSkinId()
	{
		return _SkinId;
	}

	public int getSkinIndex()
	{
		return _SkinIndex;
	}
}
