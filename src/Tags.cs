/// <summary>
/// Tags.
/// </summary>
public class Tags
{
    // Common stuff
    public const string CAR = "Car";
    /// <summary>
    /// Each value must match a tag name defined in the Unity project exactly, since tag comparisons
    /// are case-sensitive text matches.
    /// </summary>
    public const string GHOST = "Ghost";
    public const string FUEL_CAN = "Fuel";
    public const string RAMP = "Ramp";
    public const string BOOSTER = "Booster";
    public const string CHECKPOINT = "Checkpoint";
    public const string GOAL = "Goal";
    public const string START = "Start";
    public const string TUTORIAL = "TutorialTrigger";
    public const string COIN_GROUP = "CoinGroup";
    public const string SHADOW = "Shadow";

    public const string DESTRUCTIBLE = "Destructible";
    public const string NON_DESTRUCTIBLE = "NonDestructible";
    /// <summary>
    /// The constant name and its tag text differ here: BOUNDARY compares against "Road".
    /// </summary>
    public const string BOUNDARY = "Road";
    public const string TRACK_EDGE = "TrackEdge";
    public const string GROUND_TYPE = "GroundType";
    public const string LEAF = "Leaf";

    /// <summary>
    /// Tags below mark visual effect objects rather than gameplay triggers.
    /// </summary>
    public const string PARTICLES = "Particles";
    public const string SKIDS = "Skids";
    public const string SCENERY = "Scenery";
    public const string LIGHT_TWINKLE = "LightTwinkle";
}
