/*
 * Holds Unity layer numbers used for physics and rendering. These are plain indices, so masks need
 * 1 << value, and the fields are mutable statics rather than constants.
 */
using UnityEngine;

public class PhysicsLayers
{
    public static int TRANSPARENT_FX = 1;
    public static int DEFAULT = 0;
    public static int IGNORE_RAYCAST = 2;
    public static int WATER = 4;
    public static int UI = 5;
    public static int TRACK_EDGE = 8;
    public static int CAR = 9;
	public static int HUD = 10;
    public static int GROUND_TYPE = 11;
    public static int NAVMESH_MOVEMENT = 12;
    public static int NAVMESH_OBSTRUCTION = 13;
    public static int NON_SELECTABLE = 14;
    public static int GHOST = 15;
    public static int MINIMAP = 16;
}
