/*
 * Per-scene level settings plus the runtime lookup of level objects. Awake fixes the level ID from
 * the loaded scene name. init registers the level's audio holder and gathers boosters,
 * destructibles and checkpoints by tag, and OnDestroy deregisters the audio holder. The other
 * members hold timings, the car start pose, minimap data, level bounds and the root spawn vertex,
 * which is kept as a JSON string.
 */
using UnityEngine;
using System.Collections.Generic;

//=======================================
public class LevelMetadata : MonoBehaviour
{	
	public int _levelVersion;
	
	private string _LevelId;

	public bool _TutorialLevel = false;

	//=======================================
	// all times are in seconds
	//=======================================
	public float _LevelStartTime;
	public float _CheckpointTimeInc;
	public float _BasicStarTime;
	public float _AdvanceStarTime;
	public Color _SkidColor;

	//=======================================
	public Vector3 _CarPosition;
	public Quaternion _CarRotation;
	
	//=======================================
	private List< BoosterItem > _Boosters = null;
	//=======================================
	private List< DestructibleLevelItem > _DestructibleItems = null;
	//=======================================
	private List< Checkpoint > _Checkpoints = null;
	

	//=======================================
	public TextAsset _GhostDataEasy;
	public TextAsset _GhostDataHard;
	public Sprite _MiniMapImage = null;
	public Vector3 _MiniMapScale;

	//=======================================
	public SMRect _LevelRect;

	//=======================================
	public AudioHolder _LevelAudioHolder = null;

	public string _RootSpawnVertexJSON;
	
	//=======================================
	#region PUBLIC_INTERFACE
	//=======================================
	void Awake ( )
	{
		// The ID is derived only while it is still empty, so an ID that is already set is kept.
		if ( string.IsNullOrEmpty( _LevelId ) )
		{
			_LevelId = Application.loadedLevelName;
			// The check is case-insensitive: a scene named Preloader_Main maps to
			// Config.FIRST_LEVEL_ID instead of to its own name.
			if ( _LevelId.ToLower().Contains( "preloader" ) )
			{
				_LevelId = Config.FIRST_LEVEL_ID;
			}
		}
	}
	//=======================================
	public void init ( )
	{
		// The holder registered here is deregistered in OnDestroy when this object is destroyed.
		AudioManager.getInstance( ).registerAudioHolder( _LevelAudioHolder );

		setBoosterData( );
		setDestructiblesItems ( );
		setCheckpoints ( );
	}
	//=======================================
	public string getLevelId ( )
	{
		return _LevelId;
	}

	public Color getSkidColor()
	{
		return _SkidColor;
	}
	//=======================================
	public void setLevelRect ( SMRect rect )
	{
		_LevelRect = rect;
	}

	public SMRect getLevelRect ( )
	{
		return _LevelRect;
	}

	//=======================================
	public void setRootSpawnVertex ( SpawnVertex vert )
	{
		// The vertex tree lives only as this JSON string until getRootSpawnVertex reads it.
		_RootSpawnVertexJSON = SMUtils.SerializeToString< SpawnVertex >( vert );
	}

	public SpawnVertex getRootSpawnVertex ()
	{
		if ( !string.IsNullOrEmpty ( _RootSpawnVertexJSON ) )
		{
			SpawnVertex vert = SMUtils.DeserializeFromString< SpawnVertex >( _RootSpawnVertexJSON );
			// Clearing the string makes this a one-shot read: the first call returns a fresh
			// vertex tree, and later calls return null until setRootSpawnVertex runs again.
			_RootSpawnVertexJSON = null;
			return vert;
		}
		
		return null;
	}

	public void setCarData ( Vector3 position , Quaternion rotation )
	{
		_CarPosition = position;
		_CarRotation = rotation;
	}

	public Vector3 getCarStartPosition ( )
	{
		return _CarPosition;
	}
	
	public Quaternion getCarRotation ( )
	{
		return _CarRotation;
	}
	//=======================================
	public void setBoosterData ( )
	{
		if ( _Boosters == null )
		{
			_Boosters = new List< BoosterItem > ( );
		}
		else
		{
			// Clearing keeps the same list object, so a list already handed out by getBoosters is
			// refilled in place; destructibles and checkpoints get a new list each time instead.
			_Boosters.Clear( );
		}

		GameObject[] allBoosters = GameObject.FindGameObjectsWithTag( "Booster" );

		foreach ( GameObject boosterItem in allBoosters )
		{
			// A tagged object without the component adds a null entry.
			_Boosters.Add( boosterItem.GetComponent< BoosterItem >( ) );	
		}
	}
	public List< BoosterItem > getBoosters ( )
	{
		return _Boosters;
	}

	public void setDestructiblesItems ( )
	{
		_DestructibleItems = new List< DestructibleLevelItem >( );

		GameObject[] allDestructibleObjects = GameObject.FindGameObjectsWithTag( "Destructible" );
		foreach ( GameObject destructibleItem in allDestructibleObjects )
		{
			_DestructibleItems.Add( destructibleItem.GetComponent< DestructibleLevelItem >( ) );
		}
	}
	public List< DestructibleLevelItem > getDestructibleItems ( )
	{
		return _DestructibleItems;
	}

	//=======================================
	public void setCheckpoints ( )
	{
		// Order matters here: the Start object comes first when present, then the
		// Checkpoint-tagged objects in the order Unity returns them, then the Goal last when
		// present.
		_Checkpoints = new List< Checkpoint > ( );

		GameObject startPoint = GameObject.FindGameObjectWithTag( "Start" );
		if ( startPoint )
		{
			_Checkpoints.Add( startPoint.GetComponent< Checkpoint >( ) );
		}
		GameObject[] checkpoints = GameObject.FindGameObjectsWithTag( "Checkpoint" );
		foreach ( GameObject checkpoint in checkpoints )
		{
			_Checkpoints.Add ( checkpoint.GetComponent< Checkpoint >( ) );
		}
		GameObject goal = GameObject.FindGameObjectWithTag ( "Goal" );
		if ( goal )
		{
			_Checkpoints.Add ( goal.GetComponent< Checkpoint >( ) );
		}
	}

	public List< Checkpoint > getCheckpoints ( )
	{
		return _Checkpoints;
	}
	//=======================================
	public float getLevelStartTime ( )
	{
		return _LevelStartTime;
	}

	public float getCheckpointIncTime ( )
	{
		return _CheckpointTimeInc;
	}

	//=======================================
	public bool isTutorialLevel ( )
	{
		return _TutorialLevel;
	}

	public float getBasicStarTime ( )
	{
		return _BasicStarTime;
	}

	public float getAdvancedStarTime ( )
	{
		return _AdvanceStarTime;
	}
	//=======================================
	void OnDestroy ( )
	{
		AudioManager.getInstance( ).deRegisterAudioHolder( _LevelAudioHolder );
	}

	public void setMiniMapScale(Vector3 scale)
	{
		_MiniMapScale = scale;
	}
	//=======================================
	#endregion //PUBLIC_INTERFACE
	//=======================================
}
