/*
 * Serializable record of a level's name, scene ID, type, bonus flag and unlock criteria strings.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class LevelData
{
	public string _LevelName;
	public string _LevelSceneId;
	public LevelsConfig.LevelType _LevelType;

	public bool _IsBonusLevel;

	public List< string > _UnlockCriteria;
}
