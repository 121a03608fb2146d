using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Serializable data for one car's stats, drift tuning, upgrades and skins, edited in the inspector
/// and read by car id.
/// </summary>
[System.Serializable]
public class CarData 
{
    /// <summary>
    /// Upgrade type keys matched against Upgrade._Type by getUpgradeByType; these are static fields
    /// rather than const, so any code may reassign them at runtime.
    /// </summary>
    public static string UPGRADE_TYPE_ENGINE      = "TOP_SPEED";
    public static string UPGRADE_TYPE_ACCELERATION  = "ACCELERATION";
    public static string UPGRADE_TYPE_BRAKE       = "BRAKE";
    public static string UPGRADE_TYPE_MAGNET     = "MAGNET";
    public static string UPGRADE_TYPE_STEERING    = "STEERING";
    public static string UPGRADE_TYPE_OFFROAD     = "OFFROAD";
    public static string UPGRADE_TYPE_RECOVERY    = "RECOVERY";

    public string _Name;
    public string _CarID;
    public int _Price;

    public float _AccelStatValue;
    public float _HandlingStatValue;
    public float _SpeedStatValue;

    public int _TierNum = 1;
    public int _NumItemsNeededForBoost = 10;
    public bool _NormalDriftEnabled;
    public bool _DoubleTapDriftEnabled;

    public float _DriftThresholdLateralStart; //min angle to trigger drift based on lateral  dir
    public float _DriftThresholdLateralInc;   //how the min lateral angle changes as forward dir goes to max for current speed
    public float _DriftThresholdLateralMax;   //max the min lateral angle can become
    public float _DriftThresholdSpeed;        //speed under which we dont return to normal 

    public float _DriftPercentForwardStart;   //percentage of  original car speed to retain
    public float _DriftPercentForwardDec;     //amount of percentage we dec for every time we do a drift
    public float _DriftPercentForwardMin;     //most lowest percentage of speed we can retain
    public float _DriftPercentLateralStart;   //percentage of original lateral speed to retain
    public float _DriftPercentLateralDec;     //amount of percentage we dec for every time we do a drift

    public float _DriftPercentLateralMin;     //most lowest percentage of lateral speed we can retain
    public float _DriftBackwardsCancelPercent;  //if slapp backwards - lose this percent of remaining forward speed

    public float _DriftTorqueFactor;          //factor on angle based torque - we limit overall torque, and torque gets interpolated by how
    // much of the max delta angle we have
    public float _DriftResetTimeSecs;         //time between drifts in seconds before we reset drift count

    public float _DriftEaseOutFactor;         //factor to ease back to normal speed over time
    public float _DriftEaseOutDecMax;         //factor to ease back to normal speed over time

    public float _DriftSpriteRotateMaxDeg;    //max deg the spr will rotate to - reached as opp lat speed reaches 1
    public float _DriftSpriteRotateMod;       //mod of curr delta angle vs current car angle
    public float _DriftSpriteRotateEase;

    public float _DriftSpriteAngleInc;

    public float _TurnSlowdown;               //% of lateral speed to remove on turn
    public float _TurnSlowdownThreshold;      //diff of speed vs turn speed after which we start dec the speed

    public float _SpeedStart;                 //starting speed of the car
    public float _SpeedInc;                   //speed rate of change based on distance
    public float _SpeedMax;                   //max speed the car can reach
    public float _SpeedMaxCurrent;            //current max speed the car can reach

    public float _AccelerationStart;          //start speed used when normal drag is used
    public float _AccelerationInc;            //rate the drag decreases over  distance (ie how fast the car gets to the desired speed)
    public float _AccelerationMin;            //min acceleration value we can have
    public float _AccelerationMax;            //max acceleration value we can have

    public float _AccelPerSpeedMod;           //if slowed - how much to inc speed to make it gradua

    //Drag and speed drops
    public float _Drag;                       //Acceleration - slowed down by surfaces we are driving on

    public float _OffRoadAngularDrag;         //Angular drag when on the  offroad track
    public float _OffRoadLinearDrag;          //Linear drag when on the offroadd track
    public float _OffRoadDragDelayTime;       //Amoutn of time to leave before disabling offroad drag when off road

    public float _TorqueMax;                  //max torque can be used for turning
    public float _TorqueStart;                //start torque can be used for turning
    public float _TorqueInc;                  //rate the torque increases over  distance (ie how fast the car reaches the desired max turn rate)
    public float _MagnetDistance;
    public float _MagnetSpeed;
    public float _RecoveryTimeDec;

    public Upgrade[] _CarUpgrades;

    public List<CarConfig.SkinIds> _SkinIds;

    public string _GooglePlayAchievementName;

    // INFO: This id is used to get the carUpgrade.
    public Upgrade getUpgradeById(string id)
    {
        // INFO: Returns the first upgrade found in the upgrades list with the given id 
        foreach(Upgrade upgrade in _CarUpgrades)
        {
            // Ids are compared by value, so duplicate ids resolve to the earliest entry in the
            // array.
            if (upgrade._Id == id)
            {
                return upgrade;
            }
        }

        // Null means no match; callers must check before use.
        return null;
    }

    /// <summary>
    /// Same scan as getUpgradeById but on _Type, so with several upgrades of one type only the
    /// first is ever returned.
    /// </summary>
    public Upgrade getUpgradeByType(string type)
    {
        foreach(Upgrade upgrade in _CarUpgrades)
        {
            if (upgrade._Type == type)
            {
                return upgrade;
            }
        }

        return null;
    }

    /// <summary>
    /// Unknown skin ids fall back to index 0 instead of -1, so the first skin acts as the default
    /// and callers can never detect a miss.
    /// </summary>
    public int getSkinIndex(CarConfig.SkinIds id)
    {
        for (int i = 0; i < _SkinIds.Count; i++)
        {
            if (_SkinIds[i] == id)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// No bounds check; an index outside _SkinIds throws ArgumentOutOfRangeException.
    /// </summary>
    public CarConfig.SkinIds getSkinIdAtIndex(int skinIndex)
    {
        return _SkinIds[skinIndex];
    }

}
//Contains sprites for cars hooked up in the editor
//Script attached to car prefab
[System.Serializable]
public class CarModel : MonoBehaviour
{
    public string _CarID;
    public Sprite _ShowroomSprite;

    public List<SkinData> _Skins;

    /// <summary>
    /// Reads the id from this prefab's list, while getSkinIndex maps ids through CarData; a
    /// mismatch in ordering between them gives the wrong skin.
    /// </summary>
    public CarConfig.SkinIds getSkinId(int skinIndex)
    {
        return _Skins[skinIndex]._SkinId;
    }

    public Sprite getSelectedLeftSprite()
    {
        // The selected skin comes from the player's profile on every call, so changing the skin
        // there takes effect without refreshing this component.
        CarConfig.SkinIds skinId = OnlineProfile.getInstance().getSkinId(_CarID);
        // An unknown id maps to index 0, so an unowned or unlisted skin shows the first skin.
        int skinIndex = getSkinIndex(skinId);
        return _Skins[skinIndex]._LeftSprite;
    }

    public Sprite getSelectedRightSprite()
    {
        CarConfig.SkinIds skinId = OnlineProfile.getInstance().getSkinId(_CarID);
        int skinIndex = getSkinIndex(skinId);
        return _Skins[skinIndex]._RightSprite;
    }

    public Sprite getSelectedStraightSprite()
    {
        CarConfig.SkinIds skinId = OnlineProfile.getInstance().getSkinId(_CarID);
        int skinIndex = getSkinIndex(skinId);
        return _Skins[skinIndex]._StraightSprite;
    }

    public string getSelectedSkinName()
    {
        CarConfig.SkinIds skinId = OnlineProfile.getInstance().getSkinId(_CarID);
        int skinIndex = getSkinIndex(skinId);
        return _Skins[skinIndex]._SkinName;
    }

    public Sprite getLeftSprite(int skinIndex)
    {
        return _Skins[skinIndex]._LeftSprite;
    }

    public Sprite getRightSprite(int skinIndex)
    {
        return _Skins[skinIndex]._RightSprite;
    }

    public Sprite getStraightSprite(int skinIndex)
    {
        return _Skins[skinIndex]._StraightSprite;
    }

    public string getSkinName(int skinIndex)
    {
        return _Skins[skinIndex]._SkinName;
    }

    /// <summary>
    /// Looks the index up in CarData rather than in _Skins, so this relies on both lists sharing an
    /// order; CarData for _CarID must exist or this throws.
    /// </summary>
    public int getSkinIndex(CarConfig.SkinIds skinId)
    {
        CarData carData = CarConfig.getInstance().getCarData(_CarID);
        return carData.getSkinIndex(skinId);
    }
}

/// <summary>
/// Holds the car prefabs in display order; each entry needs a CarModel component or the id lookups
/// throw.
/// </summary>
public class CarsListPrefab : MonoBehaviour
{
    public GameObject[] _Cars;

    public GameObject getCarByIndex(int index)
    {
        // Only the upper bound is checked; a negative index still throws.
        if (index < _Cars.Length)
        {
            return _Cars[index];
        }
        return null;
    }

    public GameObject getCarById(string id)
    {
        foreach (GameObject car in _Cars)
        {
            if (car.GetComponent<CarModel>()._CarID == id)
            {
                return car;
            }
        }

        return null;
    }

    public int getCarIndexById(string id)
    {
        for (int i = 0; i < _Cars.Length; i++)
        {
            if (_Cars[i].GetComponent<CarModel>()._CarID == id)
            {
                return i;
            }
        }

        // An unknown id returns 0 rather than -1, so it silently selects the first car.
        return 0;
    }

    public int getNumCars()
    {
        return _Cars.Length;
    }

}
