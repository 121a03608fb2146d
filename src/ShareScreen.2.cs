/*
 * Shares a screenshot. Pressing share logs analytics and writes the screenshot to a file. It then
 * shares the last screenshot with a fixed title and localised text plus the share link. Back pops.
 */
using UnityEngine;
using I2.Loc;

public class ShareScreen : SMScreen {
	public override void onBackPressed() {
        base.onBackPressed();
        ScreenManager.GetInstance().PopScreen();
    }

    public void OnSharePressed() {
		Analytics.getInstance().shareButtonInit(CoreGameController.getInstance().getLevelEndData());

        // This writes the file that ShareLastScreenshot then sends.
        ScreenshotSingleton.GetInstance().WriteScreenshotToFile();

        string singleLinePreBuiltMessage = "Free Racing";
        string subject = "Free Racing";
        string multiLinePreBuiltMessage = MasterText.GetText(65) + " " + Config.SHARE_LINK;
        SharingSingleton.ShareLastScreenshot(singleLinePreBuiltMessage, subject, multiLinePreBuiltMessage);
    }
}
