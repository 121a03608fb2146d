/*
 * Serializable recording of one car run, made of a flat list of (x, y, z-rotation) triples plus
 * the final time, the visibility toggle frames, the keyframe spacing and the start side.
 * _useFullPrecision picks whether the triples go into a float list or into a list of
 * half-precision bit patterns, and every read and write checks the same flag. Recording appends
 * one triple per call. Playback either walks a private cursor with getNextEvent or reads any
 * triple directly with GetPosAtEvent. Event counts in triples are the active list's element count
 * divided by 3.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class Ghost
{
    public int                                   _Version = 1;   
    /// <summary>
    /// Only the list matching _useFullPrecision is filled, and the other stays empty.
    /// </summary>
    public List<ushort>                          _GhostPositionHalf;
    public List<float>                           _GhostPositionFull;
    /// <summary>
    /// Cursor counted in triples, not in list elements, and used only by getNextEvent and
    /// eventAvailable.
    /// </summary>
    private int                                  _CurrentIndex;
    public string                                _CarId;
    public CarConfig.SkinIds                     _SkinId;
    public float                                 _GhostTime;
    public List<int>                             _ToggleVisibilityFrame;
    public int                                   _KeyframeFrequency;
    public bool                                  _useFullPrecision;
    public bool                                  _StartPosLeft;

    public Ghost(string carId, CarConfig.SkinIds skinId, bool useFullPrecision)
    {
        _CarId = carId;
        _SkinId = skinId;
        _GhostPositionHalf = new List<ushort>();
        _GhostPositionFull = new List<float>();
        _ToggleVisibilityFrame = new List<int>();
        _CurrentIndex = 0;
        _useFullPrecision = useFullPrecision;
        _StartPosLeft = false;
    }

    /// <summary>
    /// A null carId keeps the current car. _GhostTime, _KeyframeFrequency and _StartPosLeft are
    /// left untouched, so the caller must set them. The lists are replaced with new ones rather
    /// than cleared.
    /// </summary>
    public void reset(string carId, CarConfig.SkinIds skinId, bool useFullPrecision)
    {
        if(carId != null)
            _CarId = carId;

        _SkinId = skinId;
        _GhostPositionHalf = new List<ushort>();
        _GhostPositionFull = new List<float>();
        _ToggleVisibilityFrame = new List<int>();
        _useFullPrecision = useFullPrecision;
        _CurrentIndex = 0;
    }

    public string getCarId()
    {
        return _CarId;
    }

    public int getCarTier()
    {
        return CarConfig.getInstance().getCarData(_CarId)._TierNum;
    }

    public CarConfig.SkinIds getSkinId()
    {
        // A ghost saved with SkinIds.None falls back to the car's first listed skin.
        return (_SkinId != CarConfig.SkinIds.None) ? _SkinId : CarConfig.getInstance().getCarData(_CarId)._SkinIds[0];
    }

    public void setEventIndex(int index)
    {
        _CurrentIndex = index;
    }

    /// <summary>
    /// i is a triple index, so i = 2 reads elements 6 and 7. The rotation is dropped and z is 0. An
    /// index past the end returns Vector3.zero instead of throwing.
    /// </summary>
    public Vector3 GetPosAtEvent(int i)
    {
        float x, y;

        if (i < (getEventCount() / 3))
        {
            int index = i * 3;

            if (_useFullPrecision)
            {
                x = _GhostPositionFull[index];
                y = _GhostPositionFull[index + 1];
            }
            else
            {
                x = HalfHelper.HalfToSingle(Half.ToHalf(_GhostPositionHalf[index]));
                y = HalfHelper.HalfToSingle(Half.ToHalf(_GhostPositionHalf[index + 1]));
            }

            return new Vector3(x, y, 0f);
        }

        return Vector3.zero;
    }

    /// <summary>
    /// With incrementIndex false this only peeks. The element index is taken before the cursor
    /// moves, so the returned triple is always the one at the old cursor.
    /// </summary>
    public Vector3 getNextEvent(bool incrementIndex)
    {
        float x, y, z;

        if(_CurrentIndex < (getEventCount() / 3))
        {
            int index = _CurrentIndex * 3;

            if(incrementIndex)
                _CurrentIndex++;

            if(_useFullPrecision)
            {
                x = _GhostPositionFull[index];
                y = _GhostPositionFull[index + 1];
                z = _GhostPositionFull[index + 2];
            }
            else
            {
                x = HalfHelper.HalfToSingle(Half.ToHalf(_GhostPositionHalf[index]));
                y = HalfHelper.HalfToSingle(Half.ToHalf(_GhostPositionHalf[index + 1]));
                z = (float)Half.ToHalf(_GhostPositionHalf[index + 2]);
            }

            return new Vector3(x, y, z);
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Appends one triple. The rotation is Euler z in degrees, in the range 0 to 360.
    /// </summary>
    public void recordGhostEvent(Transform carTransform, float time)
    {
        if(_useFullPrecision)
        {
            _GhostPositionFull.Add(carTransform.position.x);
            _GhostPositionFull.Add(carTransform.position.y);
            _GhostPositionFull.Add(carTransform.transform.rotation.eulerAngles.z);
        }
        else
        {
            _GhostPositionHalf.Add(Half.GetBits(new Half(carTransform.position.x)));
            _GhostPositionHalf.Add(Half.GetBits(new Half(carTransform.position.y)));
            _GhostPositionHalf.Add(Half.GetBits(new Half(carTransform.transform.rotation.eulerAngles.z)));
        }
    }

    /// <summary>
    /// Frame values come from GhostController's recording counter, which counts fixed steps.
    /// </summary>
    public void recordVisibilityFrameChange(int frame)
    {
        _ToggleVisibilityFrame.Add(frame);
    }

    public int getEventCount()
    {
        // This is an element count, not a triple count, and the callers divide it by 3.
        return (_useFullPrecision == true ? _GhostPositionFull.Count : _GhostPositionHalf.Count);
    }

    public bool eventAvailable()
    {
        // For example, 9 floats make 3 events, so a cursor of 3 returns false.
        return _CurrentIndex < (getEventCount() / 3);
    }

    public bool eventAvailableAtIndex(int i)
    {
        return i < (getEventCount() / 3);
    }
}
