/*
 * Holds one level's save record: unlock and completion flags, best time, a ghost-posted flag, and
 * start, finish and per-mode play counters. The type is marked Serializable for saving.
 * migrateDataToVersion6 folds the older per-key dictionaries into the single _BestTime and
 * _PrevPostedGhost fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;

[Serializable]
public class LevelSaveData
{
    public bool _IsUnlocked;
    public bool _NewlyUnlocked;
    public bool _PrevPostedGhost;

    /// <summary>
    /// Zero means no best time is recorded; hasBestTime tests for exactly 0.
    /// </summary>
    public float _BestTime;

    public bool _BasicLevelComplete;
    public bool _AdvancedLevelComplete;
    public bool _NewlyAwardedBasic;
    public bool _NewlyAwardedAdvanced;

    public int _NumLevelStarts;     //always increment
    public int _NumLevelFinishes;   //always and only increment if complete

    // the following fields are only being used for analytics game data
    // once these fields are no longer needed they can be removed.
    public int _NumPlaysBasic;
    public int _NumPlaysAdvanced;
    public int _NumPlaysQuickplay;
    public int _NumPlaysMultiplayer;
    public int _NumPlaysChallenge;

    // data to be cleaned up in migration to version 6

    public Dictionary<int, bool> _PrevPostedGhosts;
    public Dictionary<int, float> _BestTimes;
    
    /// <summary>
    /// _PrevPostedGhost, _BestTime and both dictionaries are not set here, so they keep their
    /// defaults of false, 0 and null.
    /// </summary>
    public LevelSaveData()
    {
        _IsUnlocked             = false;
        _NewlyUnlocked          = false;
        _BasicLevelComplete     = false;
        _AdvancedLevelComplete  = false;
        _NewlyAwardedBasic      = false;
        _NewlyAwardedAdvanced   = false;
        _NumLevelStarts         = 0;
        _NumLevelFinishes       = 0;

        _NumPlaysBasic          = 0;
        _NumPlaysAdvanced       = 0;
        _NumPlaysQuickplay      = 0;
        _NumPlaysMultiplayer    = 0;
        _NumPlaysChallenge      = 0;
    }

    /// <summary>
    /// Set posted to true to indicate that a ghost has been posted for this level.
    /// Set to false to clear.
    /// </summary>
    public void setPrevPostGhost( bool posted )
    {
        _PrevPostedGhost = posted;
    }

    /// <summary>
    /// Retrieve whether a ghost has been previously posted for this level.
    /// </summary>
    /// <returns>True if ghost was posted.</returns>
    public bool havePrevPostedGhost() 
    { 
        return _PrevPostedGhost; 
    }

    /// <summary>
    /// Set the best time for the user on this level.
    /// </summary>
    /// <param name="time">Best time.</param>
    public void setBestTime( float time )
    {
        _BestTime = time;
    }

    /// <summary>
    /// Retrieve the player's best time for this level.
    /// </summary>
    /// <returns>Best time for this level.</returns>
    public float getBestTime() 
    {
        return _BestTime;
    }

    /// <summary>
    /// Has best time been set for this level.
    /// </summary>
    /// <returns>True if best time exists for this level.</returns>
    public bool hasBestTime()
    {
        return 0.0f != _BestTime;
    }

    /// <summary>
    /// Has level been played.
    /// </summary>
    public bool hasBeenPlayed()
    {
        return _NumLevelStarts > 0;
    }

    /// <summary>
    /// Keeps the smallest old best time, so {1: 42.5, 2: 39.0} gives 39.0; a null or empty
    /// dictionary gives 0, meaning no best time. The ghost flag becomes true when the old
    /// dictionary has any true entry. Both dictionaries are then set to null, so a second call would
    /// reset _BestTime to 0 and _PrevPostedGhost to false; run it only once per record.
    /// </summary>
    public void migrateDataToVersion6()
    {
        _BestTime = ( null != _BestTimes && 0 < _BestTimes.Keys.Count ) ? 
            System.Linq.Enumerable.Min<float>(
                System.Linq.Enumerable.Select<KeyValuePair<int,float>,float>( 
                    _BestTimes, ( KeyValuePair<int,float> kp ) => kp.Value )
            )
            : 0.0f;
        _BestTimes = null;

        _PrevPostedGhost = ( null != _PrevPostedGhosts && _PrevPostedGhosts.ContainsValue(true) );
        _PrevPostedGhosts = null;
    }
}
