using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-car missions. No mission definitions exist in the game's code or data, so every car has an
/// empty mission list and race or upgrade results complete none.
/// </summary>
public class MissionController
{
    private static MissionController _Instance;

    public static MissionController getInstance()
    {
        if (_Instance == null)
        {
            _Instance = new MissionController();
        }
        return _Instance;
    }

    public List<MissionData> getMissionsFromCarId(string carId)
    {
        return new List<MissionData>();
    }

    public string getMissionProgressString(MissionData mission)
    {
        return string.Empty;
    }

    public Sprite getMissionSprite(string missionId)
    {
        return null;
    }

    public void updateGameOverMissions(CoreGameController.GameType gameType, bool finished, bool beatBasic, bool beatAdvanced, bool beatLeaderboard, string levelId, int carTier)
    {
        // No mission has a race condition to check.
    }

    public void updateUpgradeMissions(Upgrade upgrade, CarData carData)
    {
        // No mission has an upgrade condition to check.
    }
}
