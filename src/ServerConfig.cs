using System;
using System.Collections.Generic;
using System.Reflection;
using WelnoRo;
using UnityEngine;

public class ServerConfig : Singleton<ServerConfig> 
{
    public const string CONFIG_KEY = "CONFIG";
    public const string CONFIG_FRAMEWORK_KEY = "CONFIG_FRAMEWORK";
    public const string ECONOMY_CONFIG_KEY = "ECONOMY_CONFIG";
    public const string SHOP_CONFIG_KEY = "SHOP_CONFIG";
    public const string AD_CONFIG_KEY = "AD_CONFIG";
    public const string MISSION_CONFIG_KEY = "MISSION_CONFIG";
    public const string CAR_CONFIG_KEY = "CAR_CONFIG";

    public static string SERVER_CONFIG_SAVE_PATH = "sc.dat";

    private bool _LoadingOffline = false;
    private bool _ConfigLoaded;

    private Action _OnConfigSetupCallback;

    private Dictionary<string, Dictionary<string, object>> _Data;

    private ServerConfig() 
    {
        _ConfigLoaded = false;
        _LoadingOffline = false;
    }

    public void getOnlineData(Action callback)
    {
        if (Defines.getInstance()._IgnoreServerConfig) //Test framework flag
        {
            _ConfigLoaded = true;
            callback();
            return;
        }

        _LoadingOffline = false;
        _OnConfigSetupCallback = callback;
        string lambdaFuncName = ConfigFramework.USE_GAME_CONFIG_TEST ? "GameConfigTest" : "GameConfig";
        NetworkController.Instance.RunUnderTimeout
        (
#if UNITY_IPHONE
			ConfigFramework.SERVER_CONFIG_TIMEOUT_SECS*1.5f,
#else
			ConfigFramework.SERVER_CONFIG_TIMEOUT_SECS,
#endif
            new Action<Action<Dictionary<string, Dictionary<string, object>>>>((onFinishedWrapper) =>
            {
                AWSBridge.Instance.InvokeLambda<Dictionary<string, Dictionary<string, object>>>(lambdaFuncName, string.Empty, onFinishedWrapper);
            }),
            new Action<Dictionary<string, Dictionary<string, object>>>((data) =>
            {
                onConfigDataCallback(data);
            }),
            new Action(() =>
            {
                loadOfflineData(callback);
            }),
            true
        );		
    }

    public void loadOfflineData(Action callback)
    {
        _OnConfigSetupCallback = callback;
        _LoadingOffline = true;
        SMFileLoader.Instance.loadFile(SERVER_CONFIG_SAVE_PATH, onOfflineDataCallback, true);
    }

    public void onOfflineDataCallback(object obj)
    {
        Dictionary<string, Dictionary<string, object>> dict = null;
        if (obj != null)
        {
            dict = SMUtils.DeserializeFromString<Dictionary<string, Dictionary<string, object>>>(obj.ToString());
        }
        onConfigDataCallback(dict);
    }

    public void onConfigDataCallback(Dictionary<string, Dictionary<string, object>> data)
    {
        Debug.Log(string.Format("SERVER CONFIG CALLBACK WITH DATA {0} AND OFFLINE FLAG {1}", data, _LoadingOffline));
        _Data = data;
        if (data != null)
        {
            if (!_LoadingOffline)
            {
                SMFileLoader.saveObject(SERVER_CONFIG_SAVE_PATH, SMUtils.SerializeToString(data));
            }

            if (data.ContainsKey(CONFIG_FRAMEWORK_KEY))
            {
                updateConfigFromServer(data[CONFIG_FRAMEWORK_KEY], typeof(ConfigFramework));
            }
            if (data.ContainsKey(CONFIG_KEY))
            {
                updateConfigFromServer(data[CONFIG_KEY], typeof(Config));
            }
            if (data.ContainsKey(ECONOMY_CONFIG_KEY))
            {
                updateConfigFromServer(data[ECONOMY_CONFIG_KEY], typeof(EconomyConfig));
            }
            if (data.ContainsKey(AD_CONFIG_KEY))
            {
                updateConfigFromServer(data[AD_CONFIG_KEY], typeof(AdConfig));
            }
        }

        _ConfigLoaded = true;
        _LoadingOffline = false;
        if (_OnConfigSetupCallback != null)
        {
            _OnConfigSetupCallback();
            _OnConfigSetupCallback = null;
        }
    }

    public void updateConfigFromServer(Dictionary<string, object> configData, Type configClassType)
    {
        foreach (string attrName in configData.Keys)
        {
            FieldInfo attrInfo = configClassType.GetField(attrName, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);

            if (attrInfo != null)
            {
                Debug.Log(string.Format("Config: Setting {0} in {1} from \"{2}\" to {3}", attrName, configClassType, attrInfo.GetValue(null), configData[attrName]));
                string attrSerializedValue = SMUtils.SerializeToString(configData[attrName]);
                attrInfo.SetValue(null, SMUtils.DeserializeFromString(attrSerializedValue, attrInfo.FieldType));
                Debug.Log(string.Format("Config: Set {0} in {1} to \"{2}\"", attrName, configClassType, attrInfo.GetValue(null)));
            }
        }
    }

    public Dictionary<string, object> getConfigData(string classConfigKey)
    {
        Debug.Log("REQUESTING CONFIG DATA " + classConfigKey);
        if (_Data != null && _Data.ContainsKey(classConfigKey))
        {
            return _Data[classConfigKey];
        }
        return null;
    }

    public bool isLoaded()
    {
        return _ConfigLoaded;
    }

    public void skip()
    {
        _ConfigLoaded = true;
    }
}
