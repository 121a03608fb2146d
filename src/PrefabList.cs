/*
 * Component that only holds a list of prefab GameObjects.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabList : MonoBehaviour 
{
	public List< GameObject > _Prefabs;
}
