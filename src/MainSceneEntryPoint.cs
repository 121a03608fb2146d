using System.Collections;
using UnityEngine;

/// <summary>
/// Entry of the "Main" scene. Loaded under the splash, it leaves the menu to the splash (which
/// pushes it once the server config is in); loaded from a race, it replaces the loading screen
/// with the menu background and the screen the race asked for, else the main menu.
/// </summary>
public class MainSceneEntryPoint : MonoBehaviour
{
    public static string _ScreenIdToShowOnLoad;
    public static Hashtable _ScreenDataToShowOnLoad;

    private void Start()
    {
        if (ScreenManager._FromPreloader)
        {
            return;
        }

        ScreenManager.GetInstance().PopAllScreens();
        ScreenManager.GetInstance().PushScreen(ScreenPrefabs.ID_PREGAME_BG);
        if (_ScreenIdToShowOnLoad != null)
        {
            ScreenManager.GetInstance().PushScreen(_ScreenIdToShowOnLoad, _ScreenDataToShowOnLoad);
            _ScreenIdToShowOnLoad = null;
            _ScreenDataToShowOnLoad = null;
        }
        else
        {
            ScreenManager.GetInstance().PushScreen(ScreenPrefabs.ID_MAIN_MENU);
        }
    }
}
