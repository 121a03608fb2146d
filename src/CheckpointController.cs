/*
 * Keeps the level's checkpoints as an ordered list and re-arms all of them on reset. The first and
 * last entries serve as start and end for measuring progress along y.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckpointController : MonoBehaviour
{
    private List<Checkpoint>                _Checkpoints;
    private int                             _CurrentCheckpoint;

    public void init(List<Checkpoint> checkpoints, string levelId)
    {
        // The list is stored by reference, not copied.
        _Checkpoints = checkpoints;
        
        reset();
    }

    public void reset()
    {
        _CurrentCheckpoint = 1;

        foreach (Checkpoint cp in _Checkpoints)
            cp.init();
    }

    /// <summary>
    /// Fraction of the start-to-end y distance covered by the car, clamped to 0..1. For example,
    /// start y 0, end y 100 and car y 25 give 0.25, and a car below the start gives 0.
    /// </summary>
    public float getLevelProgressPercentage(Vector3 carPos)
    {
        Vector3 start = _Checkpoints[0].transform.position;
        Vector3 end = _Checkpoints[_Checkpoints.Count - 1].transform.position;

        return Mathf.Clamp((carPos.y - start.y) / (end.y - start.y), 0f, 1f);
    }

    public GameObject GetLastCheckpoint()
    {
        return _Checkpoints[_Checkpoints.Count - 1].gameObject;
    }
}
