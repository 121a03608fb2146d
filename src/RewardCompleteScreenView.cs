/*
 * In init, fills the reward screen's image and text from its RewardCompleteScreen. The reward's
 * skin id then decides between showing the skin card and playing the sunburst animation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RewardCompleteScreenView : SMScreenView 
{
	public const string ANIM_SUNBURST_TRIGGER = "SunBurstTrigger";

	RewardCompleteScreen _AdRewardCompleteScreen;

	public Image _SunburstImg, _RewardImg;
	public TextMeshProUGUI _RewardText;

	public Card _SkinCard;

	public override void init (SMScreen screen)
	{
		base.init (screen);

		_AdRewardCompleteScreen = screen as RewardCompleteScreen;

		_RewardImg.sprite = _AdRewardCompleteScreen.getRewardSprite();
		_RewardImg.SetNativeSize();
		_RewardText.text = _AdRewardCompleteScreen.getRewardText();

		CarConfig.SkinIds skinId = _AdRewardCompleteScreen.getRewardSkinId();

		// A skin reward hides the sunburst and the image, whose sprite getRewardSprite leaves null
		// for skins. Any other reward hides the card.
		if(skinId != CarConfig.SkinIds.None)
		{
			_SkinCard.setCardElements(skinId, _AdRewardCompleteScreen.getCarModel());

			_SunburstImg.gameObject.SetActive(false);
			_RewardImg.gameObject.SetActive(false);
		}
		else
		{
			_SunburstImg.GetComponent<Animator>().SetTrigger(ANIM_SUNBURST_TRIGGER);
			_SkinCard.gameObject.SetActive(false);
		}

	}
}
