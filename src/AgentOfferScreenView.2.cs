/*
 * View for the agent offer screen: init links it to the screen and builds the reward sentence from
 * the screen's getRewardString. It then resizes the background to fit, so the screen's data must
 * already be read when init runs.
 */
using UnityEngine;
using TMPro;

public class AgentOfferScreenView : SMScreenView 
{
    private AgentOfferScreen _AgentOfferScreen;
    public RectTransform _BackgroundRectTrans;
    public TextMeshProUGUI _RewardText;

    public override void init(SMScreen screen)
    {
        base.init(screen);
        _AgentOfferScreen = screen as AgentOfferScreen;

        formatRewardText();
    }

    public void formatRewardText()
    {
        // Set text to perform correct formatting.
        var originalPreferredHeight = _RewardText.preferredHeight;
        _RewardText.text = MasterText.GetText(8,
                                              _AgentOfferScreen.getRewardString());
        // Re-size background image to accomodate multiple lines of text, if needed.
        var heightDiff = _RewardText.preferredHeight - originalPreferredHeight;
        _BackgroundRectTrans.sizeDelta = new Vector2(_BackgroundRectTrans.sizeDelta.x,
                                                     _BackgroundRectTrans.sizeDelta.y + heightDiff);
    }
}
