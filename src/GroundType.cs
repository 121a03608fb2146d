/// <summary>
/// Surface under the car (CarController.GetGroundType), which picks the skid or wake trails.
/// </summary>
public enum GroundType
{
    ROAD,
    SAND,
    ICE,
    MUD,
    OIL,
    SWAMP,
    WATER
}
