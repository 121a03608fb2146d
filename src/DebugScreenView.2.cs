/*
 * Shows login debug data as indented JSON: the AWS user id plus the Cognito token of each
 * logged-in provider, keyed by provider name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Newtonsoft.Json;

public class DebugScreenView : SMScreenView
{
    private DebugScreen _DebugScreen;
    
    public TMPro.TextMeshProUGUI _TextArea;
    
    public override void init(SMScreen screen)
    {
        base.init(screen);
        _DebugScreen = screen as DebugScreen;

        Dictionary<string, string> logins = new Dictionary<string, string>();
        
        SocialHelper.getInstance().iterLoggerInners(delegate(ISMLoggerInner smLoggerInner)
        {
            if (smLoggerInner.IsLoggedIn())
            {
                // The indexer assignment means a later logger with the same provider name replaces
                // an earlier one instead of throwing.
                logins[smLoggerInner.CognitoProviderName()] = smLoggerInner.CognitoToken();
            }
        });

        _TextArea.text = JsonConvert.SerializeObject(
            new Dictionary<string, object>()
            {
                { "awsId", AWSBridge.userId() }, { "logins", logins }
            },
            Formatting.Indented);
    }
}
