/*
 * Shows the area text for the area index passed in the screen data. On back, it queues the passed
 * dismissal action to run after the transition and pops itself.
 */
using TMPro;

public class AreaCompleteScreen : SMScreen
{
    public const string AREA_INDEX_KEY = "AREA_INDEX_KEY";
    public const string ON_DISMISSED_KEY = "ON_DISMISSED_KEY";
    public TextMeshProUGUI _BodyText;

    public string[] _LevelNames = new string []
    {
        "DESERT1",
        "SNOW1",
        "FOREST1",
        "SNOW2",
        "FOREST2",
        "FOREST3"
    };

    public override void Awake()
    {
        base.Awake();

        // The index must be a boxed int from 0 to 5 to select one of the six names; otherwise this
        // throws.
        string body_text = MasterText.GetText(MasterText.TextEntry.AREA_UNLOCKED_BODY_TEXT, _LevelNames[(int)_Data[AREA_INDEX_KEY]]);

        _BodyText.text = body_text;
    }

    public override void onBackPressed()
    {
        base.onBackPressed();

        // The cast requires ON_DISMISSED_KEY to hold a System.Action.
        AddPostTransitionAction((System.Action)_Data[ON_DISMISSED_KEY]);
        ScreenManager.GetInstance().PopScreen();
    }
}
