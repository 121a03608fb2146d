/*
 * Gives queries over an ordered list of level records: next and previous level, unlock groups,
 * bonus unlocks, area type and index lookups. One instance is kept alive across scenes as a
 * singleton, and later duplicates destroy themselves. The class never fills LEVELS_DATA itself,
 * and every lookup scans that list in order. So the list order decides which level counts as next
 * or previous, how levels are grouped and which level counts as highest. Unlock and completion
 * checks ask OnlineProfile, so they reflect the player's current progress.
 */
using System.Collections.Generic;
using WelnoRo;
using UnityEngine;

/// <summary>
/// 
/// Stores static-like data regarding levels. These are pretty much only structs, and 
/// the only possible changes would be adding a level.
/// 
/// It also contains helper functions to check level validity (whether contains a certain id,
/// is a desert or snow level for tier rewards, etc).
/// 
/// </summary>
public class LevelsConfig : MonoBehaviour {

	/// <summary>
	/// Normal levels are split into consecutive groups of this size by their index among non-bonus
	/// levels: indices 0–2, 3–5, and so on.
	/// </summary>
	public const int LEVELS_UNLOCK_GROUP_SIZE = 3;
	public const int NUM_AREAS = 6;

	/// <summary>
	/// The non-negative values 0 to 5 are the area indices returned by getAreaIndexFromLevelId, six
	/// in all to match NUM_AREAS. The value none (-1) is used only as a starting marker.
	/// </summary>
	public enum LevelType {none=-1, desert1 = 0, snow1 = 1, forest1 = 2, snow2 = 3, forest2 = 4, forest3 = 5};

	private static LevelsConfig _INSTANCE = null;

	public List<LevelData> LEVELS_DATA;

	public LevelsConfig()
	{
	}

	//NOTE: We never use LevelConfig in the first level so it is safe
	private void Awake()
	{
		// The _INSTANCE == this case covers getInstance having already found this object before
		// its Awake ran.
		if(_INSTANCE == null || _INSTANCE == this)
		{
			_INSTANCE = this;
			DontDestroyOnLoad(this.gameObject);
			init();
		}
		else
		{
			DestroyImmediate(this.gameObject);
		}
	}

	private void init()
	{
	}

	/// <summary>
	/// Finds the object lazily if Awake has not run yet. Returns null if no LevelsConfig exists in
	/// the loaded scenes.
	/// </summary>
	public static LevelsConfig getInstance()
	{
		if(_INSTANCE == null)
		{
			_INSTANCE = FindObjectOfType<LevelsConfig>();
		}
		return _INSTANCE;
	}

    public List<LevelData> getAllNormalLevelDatas()
    {
        List<LevelData> returnList = new List<LevelData>();

        foreach(LevelData levelData in LEVELS_DATA)
        {
            if (!levelData._IsBonusLevel)
            {
                returnList.Add(levelData);
            }
        }

        return returnList;
    }

    public List<LevelData> getAllBonusLevelDatas()
    {
        List<LevelData> returnList = new List<LevelData>();

        foreach (LevelData levelData in LEVELS_DATA)
        {
            if (levelData._IsBonusLevel)
            {
                returnList.Add(levelData);
            }
        }

        return returnList;
    }

    /// <summary>
    /// Scans the full list, bonus levels included. Returns null for the last level or an unknown
    /// id.
    /// </summary>
    public string getNextLevelId(string currentLevelId)
    {
        for(int i=0; i < LEVELS_DATA.Count; i++)
        {
            LevelData levelData = LEVELS_DATA[i];

            if (levelData._LevelSceneId == currentLevelId && i < LEVELS_DATA.Count-1)
            {
                return LEVELS_DATA[i+1]._LevelSceneId;
            }
        }
        return null;
    }

    /// <summary>
    /// Example with 3 matching levels: when current is at index 2, wrap gives index (2+1)%3 = 0,
    /// while no wrap gives null. Also returns null when the current level is not in the filtered
    /// list, for instance when it is locked and unlockedOnly is true.
    /// </summary>
    public string getNextLevelOfType(string currentLevelId, LevelType levelType, bool wrap, bool unlockedOnly)
    {
        List<LevelData> levelsOfType = getLevelDatasOfType(levelType, true, true, unlockedOnly);
        for (int i = 0; i < levelsOfType.Count; i++)
        {
            if (levelsOfType[i]._LevelSceneId == currentLevelId)
            {
				if(i == levelsOfType.Count - 1 && !wrap)
					return null;
                return levelsOfType[(i+1)%levelsOfType.Count]._LevelSceneId;
            }
        }
        return null;
    }

    public string getPrevLevelOfType(string currentLevelId, LevelType levelType, bool wrap, bool unlockedOnly)
    {
        List<LevelData> levelsOfType = getLevelDatasOfType(levelType, true, true, unlockedOnly);
        for (int i = 0; i < levelsOfType.Count; i++)
        {
            if (levelsOfType[i]._LevelSceneId == currentLevelId)
            {
				if(i == 0 && !wrap)
					return null;
				// Adding Count keeps the operand non-negative: at i=0 with 4 levels, (4+0-1)%4 =
				// 3, the last level.
				return levelsOfType[(levelsOfType.Count + i - 1)%levelsOfType.Count]._LevelSceneId;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the ids of the group after the current level's group. Example: i=4 gives 4-1+3 = 6,
    /// so indices 6, 7 and 8. For FIRST_LEVEL_ID the current group itself is returned. Past the end
    /// of the list the result is an empty list. It is null only when the id is not a normal level.
    /// </summary>
    public List<string> getNextLevelGroupIds(string currentLevelId)
    {
        List<LevelData> normalLevels = getAllNormalLevelDatas();
        for (int i = 0; i < normalLevels.Count; i++)
        {
            if (normalLevels[i]._LevelSceneId == currentLevelId)
            {
				int groupStartIndex;
				if(currentLevelId == Config.FIRST_LEVEL_ID)
				{
					groupStartIndex = (i - i%LEVELS_UNLOCK_GROUP_SIZE);
				}
				else
				{
					groupStartIndex = (i - i%LEVELS_UNLOCK_GROUP_SIZE + LEVELS_UNLOCK_GROUP_SIZE);
				}
				List<string> lvlIds = new List<string>();
				for(int j=groupStartIndex; j < groupStartIndex+LEVELS_UNLOCK_GROUP_SIZE && j < normalLevels.Count; j++)
					lvlIds.Add(normalLevels[j]._LevelSceneId);
                return lvlIds;
            }
        }
        return null;
    }

    /// <summary>
    /// True only if every normal level in the completed level's own group is completed. Example:
    /// i=4 checks indices 3, 4 and 5. A short final group checks only the levels that exist.
    /// </summary>
    public bool checkForLevelGroupUnlocked(string levelIdCompleted)
    {
        List<LevelData> normalLevels = getAllNormalLevelDatas();
        for (int i = 0; i < normalLevels.Count; i++)
        {
            if (normalLevels[i]._LevelSceneId == levelIdCompleted)
            {
                int groupStartIndex = (i - i%LEVELS_UNLOCK_GROUP_SIZE);
                for (int j = groupStartIndex; j < groupStartIndex + LEVELS_UNLOCK_GROUP_SIZE && j < normalLevels.Count; j++)
                {
                    if (!OnlineProfile.getInstance().hasCompletedLevel(false, normalLevels[j]._LevelSceneId))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only the first bonus level whose criteria list the completed id is examined. It returns null
    /// if that level is already unlocked or if any criterion level is not yet completed; otherwise
    /// it returns that bonus level's id.
    /// </summary>
    public string checkForBonusLevelIdUnlocked(string levelIdCompleted)
    {
        List<LevelData> bonusLevels = getAllBonusLevelDatas();

        foreach(LevelData bonusLevelData in bonusLevels)
        {
            if (bonusLevelData._UnlockCriteria.Contains(levelIdCompleted))
            {
                if (OnlineProfile.getInstance().isLevelUnlocked(bonusLevelData._LevelSceneId)) //If this is true, the bonus level is unlocked some other way first
                {
                    return null;
                }
                foreach (string unlockCriteriaLevelId in bonusLevelData._UnlockCriteria)
                {
                    if (!OnlineProfile.getInstance().hasCompletedLevel(true, unlockCriteriaLevelId))
                    {
                        return null;
                    }
                }
                return bonusLevelData._LevelSceneId;
            }
        }
        return null;
    }

    /// <summary>
    /// With both normalLevels and bonusLevels false, the result is always empty.
    /// </summary>
    public List<LevelData> getLevelDatasOfType(LevelType levelType, bool normalLevels, bool bonusLevels, bool unlockedOnly)
    {
        List<LevelData> levelDatasOfType = new List<LevelData>();
        foreach (LevelData levelData in LEVELS_DATA)
        {
            if (levelData._LevelType == levelType)
            {
                if ((normalLevels && !levelData._IsBonusLevel) || (bonusLevels && levelData._IsBonusLevel))
                {
                    if (!unlockedOnly || OnlineProfile.getInstance().isLevelUnlocked(levelData._LevelSceneId))
                    {
                        levelDatasOfType.Add(levelData);
                    }
                }
            }
        }
        return levelDatasOfType;
    }

    /// <summary>
    /// Returns the enum's integer value, and -1 for an unknown id, which is the same as
    /// LevelType.none.
    /// </summary>
    public int getAreaIndexFromLevelId(string levelId)
    {
        foreach (LevelData levelData in LEVELS_DATA)
        {
            if (levelData._LevelSceneId == levelId)
            {
                return (int) levelData._LevelType;
            }
        }
        return -1;
    }

    public bool isDesertLevel(string levelId)
    {
        return isDesertLevel(getLevelTypeFromLevelId(levelId));
    }

    public bool isDesertLevel(LevelType levelType)
    {
        return levelType == LevelType.desert1;
    }

    public bool isSnowLevel(string levelId)
    {
        return isSnowLevel(getLevelTypeFromLevelId(levelId));
    }

    public bool isSnowLevel(LevelType levelType)
    {
        return levelType == LevelType.snow1 || levelType == LevelType.snow2;
    }

    public bool isForestLevel(string levelId)
    {
        return isForestLevel(getLevelTypeFromLevelId(levelId));
    }

    public bool isForestLevel(LevelType levelType)
    {
        return levelType == LevelType.forest1 || levelType == LevelType.forest2 || levelType == LevelType.forest3;
    }

    /// <summary>
    /// An unknown id falls back to forest1, so isForestLevel returns true for ids that do not
    /// exist.
    /// </summary>
    public LevelType getLevelTypeFromLevelId(string levelId)
    {
        foreach (LevelData levelData in LEVELS_DATA)
        {
            if (levelData._LevelSceneId == levelId)
            {
                return levelData._LevelType;
            }
        }
        return LevelType.forest1;
    }

    /// <summary>
    /// Counts runs of consecutive levels that share a type, with areaNum starting at 1. With types
    /// [desert1, desert1, snow1], areaNum 2 returns snow1. A type that appears again after a
    /// different type counts as a new area. Out-of-range numbers return the last level's type, or
    /// none for an empty list.
    /// </summary>
    public LevelType getLevelTypeFromAreaNum(int areaNum)
    {
		LevelType prevLevelType = LevelType.none;
		int countAreas = 0;
		foreach (LevelData levelData in LEVELS_DATA)
		{
			if(levelData._LevelType != prevLevelType)
			{
				countAreas++;
				prevLevelType = levelData._LevelType;
				if(countAreas == areaNum)
					return levelData._LevelType;
			}
		}
		return prevLevelType;
    }

    /// <summary>
    /// Scans from the end, so the last unlocked level in list order wins, bonus levels included.
    /// Falls back to FIRST_LEVEL_ID even when nothing reports as unlocked.
    /// </summary>
    public string getHighestLevelUnlocked()
    {
        for (int i = LEVELS_DATA.Count - 1; i >= 0; i--)
        {
			LevelData levelData = LEVELS_DATA[i];
            if(OnlineProfile.getInstance().isLevelUnlocked(levelData._LevelSceneId))
            {
                return levelData._LevelSceneId;
            }
        }
        return Config.FIRST_LEVEL_ID;
    }

    /// <summary>
    /// Returns null when no level, normal or bonus, is completed.
    /// </summary>
    public string getHighestLevelCompleted()
    {
        for (int i = LEVELS_DATA.Count - 1; i >= 0; i--)
        {
            LevelData levelData = LEVELS_DATA[i];
            if (OnlineProfile.getInstance().hasCompletedLevel(false, levelData._LevelSceneId))
            {
                return levelData._LevelSceneId;
            }
        }
        return null;
    }

    public LevelData getLevelDataFromId(string levelId)
    {
        foreach(LevelData levelData in LEVELS_DATA)
        {
            if(levelData._LevelSceneId == levelId)
            {
                return levelData;
            }
        }
        return null;
    }

    /// <summary>
    /// The same level can have different indices depending on includeBonusLevels, because bonus
    /// levels shift the positions in the full list.
    /// </summary>
    public int getLevelIndexFromId(string levelId, bool includeBonusLevels)
    {
        List<LevelData> levels;
        if (includeBonusLevels)
        {
            levels = LEVELS_DATA;
        }
        else
        {
            levels = getAllNormalLevelDatas();
        }

        for (int i = 0; i < levels.Count; i++)
        {
            if(levels[i]._LevelSceneId == levelId)
            {
                return i;
            }
        }
        return -1;
    }

    public string getLevelNameFromId(string levelId)
    {
        for (int i = 0; i < LEVELS_DATA.Count; i++)
        {
            if (LEVELS_DATA[i]._LevelSceneId == levelId)
            {
                return LEVELS_DATA[i]._LevelName;
            }
        }
        return null;
    }

    public bool levelExists(string levelId)
    {
        return getLevelDataFromId(levelId) != null;
    }
	
}
