/*
 * Like prompt screen. It hides the button for each target already liked and fills the body text
 * with the formatted publisher incentive. Every choice queues the matching FacebookLikeController
 * action and then pops the screen, so the action runs after the transition. The back button counts
 * as "later".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FacebookLikeScreen : SMScreen {
    public GameObject _PubLikeButton;
    public GameObject _SMLikeButton;
    public GameObject _GameLikeButton;
    public TextMeshProUGUI _BodyText;

    public override void Awake() {
        base.Awake();
        if (OnlineProfile.getInstance().haveLikedPubFB())
            _PubLikeButton.SetActive(false);

        if (OnlineProfile.getInstance().haveLikedWelnoRoFB())
            _SMLikeButton.SetActive(false);

        if (OnlineProfile.getInstance().haveLikedGameFB())
            _GameLikeButton.SetActive(false);

        // Only the first format argument has a value; the other two are empty strings.
        _BodyText.text = MasterText.GetText(MasterText.MASTERTEXT.ID_FACEBOOK_LIKE_DESCRIPTION,
            SMUtils.formatNumber(EconomyConfig.FB_PUBLISHER_LIKE_INCENTIVE, false), string.Empty, string.Empty);
    }

   public void HandlePublisherLike()
    {
        AddPostTransitionAction(FacebookLikeController.ACTION_LIKE_PUBLISHER);
        ScreenManager.GetInstance().PopScreen();
    }

    public void HandleWelnoRoLike()
    {
        AddPostTransitionAction(FacebookLikeController.ACTION_LIKE_WELNORO);
        ScreenManager.GetInstance().PopScreen();
    }

    public void HandleGameLike()
    {
        AddPostTransitionAction(FacebookLikeController.ACTION_LIKE_GAME);
        ScreenManager.GetInstance().PopScreen();
    }
    
    public override void onBackPressed() {
        AddPostTransitionAction(FacebookLikeController.ACTION_LIKE_LATER);
        ScreenManager.GetInstance().PopScreen();
    }
}
