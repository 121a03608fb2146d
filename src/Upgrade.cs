/*
 * Serializable record of an upgrade id, type, and arrays of values and costs.
 */
using UnityEngine;

[System.Serializable]
public class Upgrade
{
    public string _Id;
    public string _Type;
    public float[] _Values;
    public float[] _Costs;
}
