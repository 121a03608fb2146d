/*
 * Result of a finished run: the game type, level and car, the player's time and coins, and the
 * race result for each ghost. Each helper scans _RaceResultData in order and uses the first entry
 * whose ghost type matches.
 */
using System.Collections.Generic;

public class LevelEndData
{
	public CoreGameController.GameType _GameType;
	public string _LevelId;
	public int _CarTier;
	public LevelsConfig.LevelType _LevelType;
	public float _MyTime;
	public int _CurrencyEarned;
	public int _WinCoinBonusAmout;

	public CarData _CarData;
	public CarModel _CarModel;

	public Ghost _ChallengeGhost;
	public LeaderboardRow _ChallengeLBRow;

	public List< RaceResultData > _RaceResultData;

	public bool beatGhostType ( GhostController.GhostType ghostType )
	{
		for ( int i = 0; i < _RaceResultData.Count; i ++ )
		{
			if ( _RaceResultData[ i ]._GhostType == ghostType )
			{
				// Only a strictly faster time wins: 42.5 against 43.0 returns true, while an equal
				// time returns false, as does a ghost type with no entry.
				return this._MyTime < _RaceResultData[ i ]._Time;
			}
		}

		return false;
	}

	public RaceResultData getRaceResultDataForGhostType ( GhostController.GhostType ghostType )
	{
		for ( int i = 0; i < _RaceResultData.Count; i ++ )
		{
			if ( _RaceResultData[ i ]._GhostType == ghostType )
			{
				return _RaceResultData[ i ];
			}
		}
		return null;
	}

	public float getTimeForGhostType ( GhostController.GhostType ghostType )
	{
		for ( int i = 0; i < _RaceResultData.Count; i ++ )
		{
			if ( _RaceResultData[ i ]._GhostType == ghostType )
			{
				return _RaceResultData[ i ]._Time;
			}
		}
		// -1 marks a ghost type with no entry, both here and in getTierForGhostType.
		return -1f;
	}

	public float getTierForGhostType( GhostController.GhostType ghostType )
	{
		for ( int i = 0; i < _RaceResultData.Count; i ++ )
		{
			if ( _RaceResultData[ i ]._GhostType == ghostType )
			{
				return _RaceResultData[ i ]._GhostCarTier;
			}
		}
		return -1f;
	}
}
