/*
 * Wires a level's destructible items to the game. init subscribes to each item's car-collision
 * event and then initialises the item, and each hit is forwarded to CoreGameController before that
 * item's particles play. resetItems re-inits only the items that were hit, which restores them;
 * init must run first so that the list exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class DestructiblesController : MonoBehaviour
{
	//===========================================================
	private List< DestructibleLevelItem > _DestructibleItems = null;
	//===========================================================
	#region PUBLIC_INTERFACE
	//===========================================================
	public void init ( List< DestructibleLevelItem > items )
	{
		_DestructibleItems = items;

		foreach ( DestructibleLevelItem item in _DestructibleItems )
		{
			// Subscribing before item.init means the handler is in place before the item's
			// collider is enabled.
			item._OnCarDestructibleItemCollisionCallback += onCarDestructibleItemCollision;

			item.init( );
		}
	}

	public void resetItems ( )
	{
		foreach ( DestructibleLevelItem item in _DestructibleItems )
		{
			if ( item.isState( DestructibleLevelItem.State.Dead ) )
			{
				item.init( );
			}
		}
	}

	//===========================================================
	#endregion //PUBLIC_INTERFACE
	//===========================================================
	//===========================================================
	private void onCarDestructibleItemCollision ( DestructibleLevelItem item )
	{
		CoreGameController.getInstance( ).onCarDestructibleItemCollision( item );
		item.playCollisionParticles ( );
	}
	//===========================================================

}
