/*
 * Serializable 2D point with float x and y that converts to and from Unity vectors; converting
 * from a Vector3 drops z, and converting back uses a given z, default 0.
 */
using System;
using UnityEngine;

[Serializable]
public class SMPoint {

    public float x;
    public float y;

    public SMPoint(float x = 0, float y = 0) {
        this.x = x;
        this.y = y;
    }

    public static SMPoint fromVector2(Vector2 vec) {
        return new SMPoint(vec.x, vec.y);
    }

    public static SMPoint fromVector3(Vector3 vec) {
        return new SMPoint(vec.x, vec.y);
    }

    public Vector2 toVector2() {
        return new Vector2(x, y);
    }

    public Vector3 toVector3(float z = 0) {
        return new Vector3(x, y, z);
    }
}
