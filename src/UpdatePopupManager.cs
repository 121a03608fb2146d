using UnityEngine;

/// <summary>
/// The update popup: pending while the server's forced version differs from this build's. The
/// splash checks the same on start-up and blocks there, so it is pending at the menu only if the
/// server config changed since.
/// </summary>
public class UpdatePopupManager : Singleton<UpdatePopupManager>
{
    public bool hasPopupToShow()
    {
        string forceVersion = ConfigFramework.getForceVersion();
        return forceVersion != null && SMApplicationHelper.BundleVersion() != forceVersion;
    }

    public void showPopup()
    {
        ScreenManager.GetInstance().createErrorPopupScreen(MasterText.GetText((int)FRTextContainer.TextID.FORCE_VERSION_TITLE),
            MasterText.GetText((int)FRTextContainer.TextID.FORCE_VERSION_CONTENT), MasterText.GetText((int)FRTextContainer.TextID.UPDATE),
            () =>
            {
                Application.OpenURL(ConfigFramework.getAppstoreLink());
            },
            null
        );
    }
}
