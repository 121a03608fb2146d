/*
 * Tree of respawn points, serialized to JSON under one-letter names. findClosestSpawnPoint walks
 * the tree depth-first from this vertex and records the nearest vertex not flagged
 * _IgnoreForRespawn in a static field shared by all instances, then returns its position.
 * getSpawnTransformUp reads that same field, so it must be called after a search.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class SpawnVertex
{
	[JsonProperty( PropertyName = "v" )]
	public SMPoint _Vert;
	[JsonProperty( PropertyName = "r" )]
	public SMPoint _RejoinVert;
	[JsonProperty( PropertyName = "c" )]
	public List< SpawnVertex > _ChildVerts;
	[JsonProperty( PropertyName = "i" )]
	public bool _IgnoreForRespawn = false;

	private static SpawnVertex _ClosestSpawnVertex;

    /// <summary>
    /// A rejoin vertex equal to this sentinel means there is none; a vertex with any other rejoin
    /// vertex ends the search there, and its children are not visited.
    /// </summary>
    public static Vector2 IGNORE_VERTEX = new Vector2( -99999f, -99999f );

    public Vector2 getSpawnTransformUp ( )
	{
        if ( _ClosestSpawnVertex._RejoinVert.x != IGNORE_VERTEX.x ||
             _ClosestSpawnVertex._RejoinVert.y != IGNORE_VERTEX.y )
		{
            // Points toward the rejoin vertex, else toward the first child, else straight up: a
            // vertex at (0,0) with a rejoin at (3,4) gives (0.6, 0.8).
            Vector2 spawnUp = new Vector2( _ClosestSpawnVertex._RejoinVert.x - _ClosestSpawnVertex._Vert.x,
                                           _ClosestSpawnVertex._RejoinVert.y - _ClosestSpawnVertex._Vert.y ).normalized;
            return spawnUp;
		}
        else if ( _ClosestSpawnVertex._ChildVerts.Count > 0 )
		{
            Vector2 spawnUp = new Vector2( _ClosestSpawnVertex._ChildVerts[ 0 ]._Vert.x - _ClosestSpawnVertex._Vert.x,
                                           _ClosestSpawnVertex._ChildVerts[ 0 ]._Vert.y - _ClosestSpawnVertex._Vert.y ).normalized;
	        return spawnUp;
        }

		return new Vector2( 0, 1 );
	}
	
	public Vector2 findClosestSpawnPoint ( Vector2 pos )
	{
		float currMinDistSq = float.MaxValue;
		findAndSetClosestSpawnVertex ( pos , ref currMinDistSq );
		return _ClosestSpawnVertex._Vert.toVector2();
	}
	
	private void findAndSetClosestSpawnVertex ( Vector2 pos , ref float currMinDistSq )
	{
		if ( !_IgnoreForRespawn )
		{
			Vector2 toVert = new Vector2 ( pos.x - this._Vert.x , pos.y - this._Vert.y );
			float sqrDist = toVert.sqrMagnitude;
			// The strict comparison keeps the first vertex found on a tie; squared distances keep
			// the same order as distances and avoid a square root.
			if ( sqrDist < currMinDistSq )
			{
				currMinDistSq = sqrDist;
				_ClosestSpawnVertex = this;
			}
		}

        if ( _RejoinVert.x != IGNORE_VERTEX.x ||
             _RejoinVert.y != IGNORE_VERTEX.y )
		{
			return;
		}

		for (int i = 0; i < _ChildVerts.Count; i++)
		{
			_ChildVerts[i].findAndSetClosestSpawnVertex( pos, ref currMinDistSq );
		}
	}
}
