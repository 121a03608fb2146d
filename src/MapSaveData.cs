/*
 * Serializable record of reached map node and path ids; each list passes through SMUtils.Clone
 * before it is stored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class MapSaveData {
	
	public List<int> _NodesReached;
	public List<int> _PathsReached;
	
	public MapSaveData( List<int> nodes, List<int> paths) {
		_NodesReached = SMUtils.Clone<List<int>>(nodes);
		_PathsReached = SMUtils.Clone<List<int>>(paths);
		
	}
	
	

}
