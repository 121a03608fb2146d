/*
 * On init, fills a text area with indented JSON. The JSON holds the user id from AWSBridge and,
 * for each logger inner that is logged in, its provider name mapped to its token.
 */
using UnityEngine;
using TMPro;
using Newtonsoft.Json;
using System.Collections.Generic;

public class DebugScreenView : SMScreenView
{
    DebugScreen _DebugScreen;
    public TextMeshProUGUI _TextArea;

    public override void init(SMScreen screen) {
        base.init(screen);
        _DebugScreen = screen as DebugScreen;
        Dictionary<string, string> logins = new Dictionary<string, string>();
        SocialHelper.getInstance().iterLoggerInners((ISMLoggerInner smLoggerInner) => {
            if (smLoggerInner.IsLoggedIn()) {
                // Entries are keyed by provider name, so a later logged-in entry with the same
                // name replaces an earlier one.
                logins[smLoggerInner.CognitoProviderName()] = smLoggerInner.CognitoToken();
            }
        });
        _TextArea.text = JsonConvert.SerializeObject(new Dictionary<string, object> {{"awsId", AWSBridge.userId()}, {"logins", logins}}, Formatting.Indented);
    }
}
