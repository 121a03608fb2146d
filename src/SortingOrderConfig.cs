/*
 * Static render ordering settings: z depths for each ground layer, sorting layer names, and
 * sorting order indexes within a layer. The z values fall from 50 for the road background to 9 for
 * shoreline edges, while the sorting orders rise from 0 to 6.
 */
using UnityEngine;

public class SortingOrderConfig
{
	/// <summary>
	/// With no initializer, these two stay 0 unless other code assigns them.
	/// </summary>
	public static float	BG_SCENERY_Z;
	public static float CAR_Z;
	public static float ROAD_BACKGROUND_1_Z			=50.0f;
	public static float OFFROAD_BACKGROUND_0_Z		=40.0f;
	public static float OFFROAD_ISLANDS_Z			=40.0f;
	public static float OFFROAD_ISLANDS_EDGES_Z		=30.0f;
	public static float GROUND_TYPE_BASE_Z			=20.0f;
	public static float GROUND_TYPE_EDGES_Z			=10.0f;
	public static float GROUND_TYPE_SHORELINE_EDGE_Z=9.0f;

	/// <summary>
	/// These strings must match sorting layer names defined in the Unity project, since layers are
	/// looked up by name.
	/// </summary>
	public static string SORTING_LAYER_UNDERLAY_DESERT				= "UnderlayDesert";
	public static string SORTING_LAYER_UNDERLAY_SNOW					= "UnderlaySnow";
	public static string SORTING_LAYER_UNDERLAY_GENERIC				= "UnderlayGeneric";
	public static string SORTING_LAYER_CAR							= "Car";
	public static string SORTING_LAYER_OVERLAY_GENERIC_UNCOMMON		= "OverlayGenericUncommon";
	public static string SORTING_LAYER_OVERLAY						= "Overlay";
	public static string SORTING_LAYER_OVERLAY_DESERT				= "OverlayDesert";
	public static string SORTING_LAYER_OVERLAY_SNOW					= "OverlaySnow";
	public static string SORTING_LAYER_OVERLAY_MAX					= "OverlayMax";

	public static int	SORTING_ORDER_GROUND_BOUNDS_BG			= 0;
	public static int	SORTING_ORDER_GROUND_ROAD				= 1;
	public static int	SORTING_ORDER_GROUND_OFFROAD_ISLANDS	= 2;
	public static int	SORTING_ORDER_GROUND_OFFROAD_ISLANDS_EDGE = 3;
	public static int	SORTING_ORDER_GROUND_TYPE_ITEMS			= 4;
	public static int	SORTING_ORDER_GROUND_TYPE_ITEMS_EDGE	= 5;
	public static int	SORTING_ORDER_GROUND_TYPE_ITEM_SHORELINE	= 6;
	/// <summary>
	/// Shares order 6 with the shoreline edge, so these numbers alone do not separate the two.
	/// </summary>
	public static int	SORTING_ORDER_SKID						= 6;
}
