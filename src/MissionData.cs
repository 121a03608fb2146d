/// <summary>
/// One mission of a car: its id and description (completion is kept in OnlineProfile).
/// </summary>
public class MissionData
{
    public string _MissionId;
    public string _Description;
}

/// <summary>
/// Called when a mission's tick animation has finished.
/// </summary>
public delegate void MissionAnimFinished();
