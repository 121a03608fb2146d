/*
 * Base component that checks ServerConfig every frame until it reports loaded. It then passes its
 * key's section to UpdateConfigFromServer once. Awake calls init with no key, so a subclass must
 * override init to supply one; otherwise the update is skipped but still marked done.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuntimeConfig : MonoBehaviour 
{
    private bool _ConfigLoaded;

    protected string _ClassConfigKey;

    protected virtual void Awake()
    {
        init();
        tryGetConfigFromServer();
    }

    protected virtual void init(string classConfigKey = null)
    {
        _ConfigLoaded = false;
        _ClassConfigKey = classConfigKey;
    }

    protected virtual void Update()
    {
        tryGetConfigFromServer();
    }

    private void tryGetConfigFromServer()
    {
        if (!_ConfigLoaded && ServerConfig.Instance.isLoaded())
        {
            if (!string.IsNullOrEmpty(_ClassConfigKey))
            {
                // getConfigData returns null when the section is missing, so overrides must accept
                // null.
                UpdateConfigFromServer(ServerConfig.Instance.getConfigData(_ClassConfigKey));
            }
            _ConfigLoaded = true;
        }
    }

    protected virtual void UpdateConfigFromServer(Dictionary<string, object> configData)
    {
    }
}
