/*
 * One row of the shop list. fromShopItemData fills the icon, texts and offer badge from a
 * ShopItemData and then applies the row's layout. Ad rows show a fixed label, and are enabled only
 * when a rewarded video is available and the shop ad delay has passed. Other rows show the store
 * price. setIndex mirrors the row layout for odd indices.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemObj : MonoBehaviour
{
    public delegate void OnBtnClickDelegate(ShopItemData data);

    private ShopItemData _ShopItemData;
    private int _Index;

    public Button _Button;
    public TMPro.TextMeshProUGUI _ButtonText;
    public Image _IconImg;
    public Image _BgDotsImg;

    public TMPro.TextMeshProUGUI _DescText;
    public TMPro.TextMeshProUGUI _BannerText;
    public Image _BannerDotsImg;
    
    public Image _LeftBorderOverlayImg;
    public Image _RightBorderOverlayImg;

    public Image _OfferImg;
    public TMPro.TextMeshProUGUI _OfferText;

    public void setOnBtnClickAction(OnBtnClickDelegate del)
    {
        // Old listeners are removed first, so calling this again replaces the handler instead of
        // adding a second one.
        _Button.onClick.RemoveAllListeners();
        // The lambda reads the _ShopItemData field at click time, not when the handler is set, so
        // the delegate gets whatever data was set last.
        _Button.onClick.AddListener(delegate { del(_ShopItemData); });
    }

    private void Awake()
    {
    }

    public void fromShopItemData(ShopItemData data, int index)
    {
        _ShopItemData = data;
        _IconImg.sprite = data._Sprite;
        _IconImg.SetNativeSize();

        _DescText.text = data._Description;
        if (data.isType(ShopManager.ShopItemType.ad))
        {
            _ButtonText.text = MasterText.GetText(61, string.Empty, string.Empty, string.Empty);
            // The enabled state and banner are decided once, when the row is filled; they do not
            // update later as the ad becomes available.
            if (shouldShowAdOffer())
            {
                _Button.interactable = true;
                _BannerText.text = MasterText.GetText(62, string.Empty, string.Empty, string.Empty);
            }
            else
            {
                _Button.interactable = false;
                _BannerText.text = MasterText.GetText(63, string.Empty, string.Empty, string.Empty);
            }
        }
        else
        {
            _ButtonText.text = data.getDisplayPrice();
            _BannerText.text = data._BannerText;
        }

        // The offer image and text are optional; rows without them skip this block.
        if (_OfferImg != null && _OfferText != null)
        {
            if (!string.IsNullOrEmpty(data._OfferText))
            {
                _OfferImg.enabled = true;
                _OfferText.enabled = true;
                _OfferText.text = data._OfferText;
            }
            else
            {
                _OfferImg.enabled = false;
                _OfferText.enabled = false;
            }
        }
        setIndex(index);
    }

    public bool shouldShowAdOffer()
    {
        // Seconds since the shop ad was last shown. For example, if it was shown 100 seconds ago
        // and the delay setting is 300, the offer stays disabled.
        double currentTimeSecs = SMUtils.getTimeSinceEpochSecs() - OnlineProfile.getInstance().getShopAdShownTimestamp();
        return AdService.GetInstance().AdAvailableToShow(AdService.REWARDED_VIDEO_ZONE) &&
            currentTimeSecs >= AdConfig.SHOP_AD_OFFER_TIME_DELAY_SECS;
    }

    public void setIndex(int index)
    {
        _Index = index;
        // Even indices keep the prefab layout. Odd ones mirror it: the button and background dots
        // go to the right edge, and the icon, banner dots and offer image go to the left.
        if (index % 2 == 1)
        {
            RectTransform rt = _Button.GetComponent<RectTransform>();
            rt.anchorMin = new Vector2(1f, rt.anchorMin.y);
            rt.anchorMax = new Vector2(1f, rt.anchorMax.y);
            // The new x puts the button's position relative to the right anchor; for example, x 20
            // and width 100 become -120.
            rt.anchoredPosition = new Vector2(-rt.anchoredPosition.x - rt.sizeDelta.x, rt.anchoredPosition.y);

            rt = _BgDotsImg.rectTransform;
            // A negative x scale flips the dots image horizontally.
            rt.localScale = new Vector3(-1f, 1f, 1f);
            rt.anchorMin = new Vector2(1f, rt.anchorMin.y);
            rt.anchorMax = new Vector2(1f, rt.anchorMax.y);

            rt = _IconImg.rectTransform;
            rt.anchorMin = new Vector2(0f, rt.anchorMin.y);
            rt.anchorMax = new Vector2(0f, rt.anchorMax.y);
            rt.anchoredPosition = new Vector2(-rt.anchoredPosition.x, rt.anchoredPosition.y);

            rt = _BannerDotsImg.rectTransform;
            rt.localScale = new Vector3(-1f, 1f, 1f);
            rt.anchorMin = new Vector2(0f, rt.anchorMin.y);
            rt.anchorMax = new Vector2(0f, rt.anchorMax.y);
            
            rt = _BannerText.rectTransform;
            // The banner text keeps its anchors; only its x offset is negated.
            rt.anchoredPosition = new Vector2(-rt.anchoredPosition.x, rt.anchoredPosition.y);
            
            rt = _OfferImg.rectTransform;
            rt.anchorMin = new Vector2(0f, rt.anchorMin.y);
            rt.anchorMax = new Vector2(0f, rt.anchorMax.y);
            rt.anchoredPosition = new Vector2(-rt.anchoredPosition.x, rt.anchoredPosition.y);
        }
    }
}
