/*
 * Fills in one paint card for a given skin and car, and keeps its sunburst spinning.
 * setCardElements caches the skin id and index and sets the number, rarity, picture and names. It
 * then styles the card as unlocked (no grayscale material, orange outlines, coloured underlay,
 * sunburst on) or locked (grayscale material, grey outlines, grey underlay, sunburst off). A car
 * that is itself locked turns the picture into a black silhouette. The method can run again on the
 * same card to restyle it, as the selection screen does after a purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Card : MonoBehaviour
{
    /// <summary>
    /// Degrees added each frame, not each second, so the spin speed follows the frame rate.
    /// </summary>
    public const float SUNBURST_ROTATION_PER_FRAME = 1;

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

    public static Color RARITY_LOCKED_UNDERLAY_COLOR = Color.grey;
    public static Color RARITY_COMMON_UNDERLAY_COLOR = new Color32(230, 0, 28, 255);
    public static Color RARITY_UNCOMMON_UNDERLAY_COLOR = new Color32(230, 0, 28, 255);
    public static Color RARITY_RARE_UNDERLAY_COLOR = new Color32(230, 0, 28, 255);
    public static Color RARITY_EPIC_UNDERLAY_COLOR = new Color32(230, 0, 28, 255);

    private CarConfig.SkinIds _SkinId;
    private int _SkinIndex;
    private bool _SunburstRotateEnabled;

	public void setCardElements(CarConfig.SkinIds skinId, CarModel carModel)
    {
        //Cache settings
        _SkinId = skinId;
        _SkinIndex = CarConfig.getInstance().getCarData(carModel._CarID).getSkinIndex(skinId);

        //Set stat info
        _SkinNumberText.text = (_SkinIndex + 1).ToString("00");
        _RarityText.text = MasterText.GetText(MasterText.TextID.Rare);

        //Set Skin image
        _SkinImg.sprite = carModel.getStraightSprite(_SkinIndex);

        // This includes the card's own Image and every child Image; the underlay and gradient
        // background are skipped below because they get their own colour and material.
        Image[] cardImgs = gameObject.GetComponentsInChildren<Image>();
        if(OnlineProfile.getInstance().isSkinUnlocked(skinId))
        {
            //Remove grayscale
            for(int i = 0; i < cardImgs.Length; i++)
            {
                if(shouldChangeImageMaterial(cardImgs[i]))
                {
                    cardImgs[i].material = null;
                }
            }

            //Set card bg
            _RarityUnderlayImg.color = RARITY_COMMON_UNDERLAY_COLOR;
            _GradientBgImg.material = _GradientBgUnlockedMaterial;

            //Set text
            _SkinNumberText.fontMaterial = _FontOrangeOutlineMaterial;
            _CarNameText.fontMaterial = _FontOrangeOutlineMaterial;

            _SunburstRotateEnabled = true;

            //Set Skin image
            _SkinImg.color = Color.white;
        }
        else
        {
            //Set grayscale
            for(int i = 0; i < cardImgs.Length; i++)
            {
                if(shouldChangeImageMaterial(cardImgs[i]))
                {
                    cardImgs[i].material = EffectsManager.getInstance()._GrayscaleMaterial;
                }
            }

            //Set card bg
            _RarityUnderlayImg.color = RARITY_LOCKED_UNDERLAY_COLOR;
            _GradientBgImg.material = _GradientBgLockedMaterial;

            //Set text
            _SkinNumberText.fontMaterial = _FontGreyOutlineMaterial;
            _CarNameText.fontMaterial = _FontGreyOutlineMaterial;

            _SunburstRotateEnabled = false;

            //Set Skin image
            _SkinImg.color = Color.white;
        }

        //Set to black if car locked
        if(!OnlineProfile.getInstance().isCarUnlocked(carModel._CarID))
        {
            // Clearing the material drops any grayscale set above, so the black tint shows as a
            // plain silhouette whether or not the skin is unlocked.
            _SkinImg.material = null;
            _SkinImg.color = Color.black;
        }

        //Set Skin and Car name
        _SkinNameText.text = carModel.getSkinName(_SkinIndex).ToUpper();
        _CarNameText.text = CarConfig.getInstance().getCarData(carModel._CarID)._Name.ToUpper();
    }

    /// <summary>
    /// True for every Image except the two whose look is set separately by the lock state.
    /// </summary>
    private bool shouldChangeImageMaterial(Image img)
    {
        return img != _RarityUnderlayImg && img != _GradientBgImg;
    }

    public void Update()
    {
        // Spins only when the card was last styled as unlocked and the profile still reports the
        // skin unlocked.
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
