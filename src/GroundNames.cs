/*
 * Static string IDs for six ground surface types: dust, muck, oil, water, ice and swamp.
 */
using UnityEngine;

public class GroundNames
{
	public static string GROUND_DUST	= "Dust";
	public static string GROUND_MUCK	= "Muck";
	public static string GROUND_OIL		= "Oil";
	public static string GROUND_WATER	= "Water";
	public static string GROUND_ICE		= "Ice";
	public static string GROUND_SWAMP	= "Swamp";
}
