/*
 * Fills the agent offer popup from its AgentOfferScreen. It picks the buttons and body text
 * according to whether remove-ads was bought, resizes the background to fit the new text, and
 * turns on one reward image. Both setup methods read the screen's reward, so that reward must
 * already be loaded when init runs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AgentOfferScreenView : SMScreenView
{
    private AgentOfferScreen _AgentOfferScreen;

    public RectTransform _BackgroundRectTrans;
    public TextMeshProUGUI _RewardText;
    public GameObject _UpgradeReward;
    public GameObject _SkinReward;
    public GameObject _CoinReward;
    public Button _BackBtn;
    public Button _WatchBtn;
    public Button _CollectBtn;

    public override void init(SMScreen screen)
    {
        base.init(screen);
        _AgentOfferScreen = screen as AgentOfferScreen;
        setupTextAndButtons();
        setupRewardImg();
    }

    public void setupTextAndButtons()
    {
        // Purchased: only Collect is shown. Otherwise Watch and Back are shown.
        bool purchasedOffer = _AgentOfferScreen.HasPurchasedRemoveAdsOffer();
        _CollectBtn.gameObject.SetActive(purchasedOffer);
        _WatchBtn.gameObject.SetActive(!purchasedOffer);
        _BackBtn.gameObject.SetActive(!purchasedOffer);

        //Setup the reward text
        float originalHeight = _RewardText.preferredHeight;

        if(purchasedOffer)
        {
            _RewardText.text = MasterText.GetText(MasterText.TextEntry.REMOVE_ADS_ASSET_DISP_OFFER_TEXT, _AgentOfferScreen.getRewardString());
        }
        else
        {
            _RewardText.text = MasterText.GetText(MasterText.TextEntry.AGENT_OFFER_SCREEN_BODY_TEXT, _AgentOfferScreen.getRewardString());
        }

        float currentHeight = _RewardText.preferredHeight;

        //If the text size grew or shrank because of the calculations above
        float reward_text_height_diff = currentHeight - originalHeight;
        // The background changes by the same amount the text height changed. For example, text 120
        // tall before and 150 after adds 30 to the height and keeps the width.
        _BackgroundRectTrans.sizeDelta = new Vector2(_BackgroundRectTrans.sizeDelta.x,
            _BackgroundRectTrans.sizeDelta.y + reward_text_height_diff);
    }

    public void setupRewardImg()
    {
        // Only one image is switched on here; the other two keep whatever active state they
        // already had.
        EconomyConfig.RewardType reward_type = _AgentOfferScreen.getRewardType();
        if (reward_type == EconomyConfig.RewardType.Upgrade)
        {
            _UpgradeReward.SetActive(true);
        }
        else if (reward_type == EconomyConfig.RewardType.Skin)
        {
            _SkinReward.SetActive(true);
        }
        else // Coins
        {
            _CoinReward.SetActive(true);
        }
    }
}
