/*
 * Handles the share prompt. Back pops it. Share logs analytics with the level-end data, writes the
 * current screenshot to file, then shares the last screenshot with a fixed subject and title and a
 * localized message followed by the share link.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareScreen : SMScreen
{
	public ShareScreen() : base()
	{

	}

    //---------------------------------------------------
    // Core
    //---------------------------------------------------

    public override void onBackPressed()
    {
        base.onBackPressed();
        ScreenManager.GetInstance().PopScreen();
    }

    public void OnSharePressed()
    {
        Analytics.getInstance().shareButtonInit(CoreGameController.getInstance().getLevelEndData());
        ScreenshotSingleton.GetInstance().WriteScreenshotToFile();
        string subject = "Free Racing";
        string title = "Free Racing";
        string content = MasterText.GetText(67) + " " + Config.SHARE_LINK;
        SharingSingleton.ShareLastScreenshot(subject, title, content);
    }
}
