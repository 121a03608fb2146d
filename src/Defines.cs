/*
 * Debug and build flags held in a scene singleton that other code reads through getInstance. The
 * first instance to wake persists across scene loads and instantiates each prefab in _GameObjects.
 * In a level editor build it also initialises Config and OnlineProfile. Any later copy destroys
 * itself, so the flag values set on the first instance are the ones in effect for the whole run.
 */
using UnityEngine;
using System.Collections.Generic;

public class Defines : MonoBehaviour
{
    /// <summary>
    /// Set only by the first Awake and never cleared, so getInstance returns null only before any
    /// Defines has woken.
    /// </summary>
    static Defines INSTANCE;

    public bool                     _LevelEditorBuild;
    public bool                     _LevelEditorHardGhost;
    public bool                     _InvincibleMode;
    public bool                     _ForceHighScore;
    public bool                     _DontSaveHighScores;
    public bool                     _IgnoreShop;
    public string                   _FacebookAccessToken;
    public bool                     _ForceNoConnection;
    public bool                     _IgnoreServerConfig;
    public bool                     _UseTestLogin;
    public bool                     _LoginTestLogin;
    public bool                     _WipeOnStart;
    public bool                     _RaiseAWSErrors;
    public bool                     _AnalyticsDebug;
    public List<GameObject>         _GameObjects = new List<GameObject>();

    public bool                     _DisableCarSkins = true;
    public bool                     _DisableArea5 = true;
    public bool                     _DisableRacerToastys = true;

    [Header("Singleplayer Ghost")]
    public bool                     _RecordGhost = false;

    // Use this for initialization
    void Awake()
    {
        if (INSTANCE == null)
        {
            INSTANCE = this;
            DontDestroyOnLoad(this.gameObject);

            // The prefabs are spawned only when the first instance is registered, so reloading a
            // scene that holds another Defines does not spawn them again.
            foreach(GameObject go in _GameObjects)
            {
                GameObject.Instantiate(go);
            }

            // getInstance() is this object at this point, since INSTANCE was assigned just above.
            if(getInstance()._LevelEditorBuild)
            {
                Config.init();
                OnlineProfile.getInstance().init();
            }
        }
        else
        {
            // The whole duplicate GameObject is destroyed, including any other components on it.
            Destroy(this.gameObject);
        }
    }

    public static Defines       getInstance()
    {
        return INSTANCE;
    }
}
