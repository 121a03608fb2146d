/*
 * Draws skid marks and wakes behind the car by moving pooled TrailRenderer objects, with one pool
 * per ground type. init builds the pools once, or resets them on a restart. Update reads the
 * ground type and the wheel or centre positions from CoreGameController and passes them to
 * UpdateSkids. UpdateSkids either keeps extending the current trails or takes fresh slots when a
 * skid starts or the ground changes. Slots are reused round-robin, and a reused slot is cleared by
 * a one-frame coroutine that zeroes and then restores its time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkidTrailController : MonoBehaviour
{

    /// <summary>
    /// Sizes of the round-robin pools. A new two-wheel skid takes two slots, so the 16 road slots
    /// hold 8 separate road skids before the oldest is reused.
    /// </summary>
    public const int ROAD_TRAILS_POOL_SIZE = 16; //How many roadTrails(skids) will be active at the same time for each tyre
    public const int ICE_TRAILS_POOL_SIZE = 8;
    public const int MUD_TRAILS_POOL_SIZE = 8;
    public const int OIL_TRAILS_POOL_SIZE = 5;
    public const int SWAMP_TRAILS_POOL_SIZE = 5;
    public const int WATER_TRAILS_POOL_SIZE = 1;

    /// <summary>
    /// Trail prefabs per ground type. The dirt-road one replaces the road one on forest levels.
    /// </summary>
    public GameObject _SkidTrailRoadObject, _SkidTrailDirtRoadObject, _SkidTrailOffroadObject, _SkidTrailIceObject, _SkidTrailWaterObject, _SkidTrailOilObject, _SkidTrailSwampObject, _SkidTrailMudObject;
    /// <summary>
    /// Static, so it affects every instance. While false, Update does nothing: trails already drawn
    /// stay as they are and the last-frame state is not updated.
    /// </summary>
    public static bool _SkidsEnabled = true;

    /// <summary>
    /// Together with _GroundTypeLastFrame, this tells UpdateSkids whether to keep drawing with the
    /// current trails or to start new ones.
    /// </summary>
    bool _WasSkiddingLastFrame;
    GroundType _GroundTypeLastFrame;

    /// <summary>
    /// One array per ground type, filled once by initPools and reused on restarts.
    /// </summary>
    TrailRenderer[] _RoadTrailPool, _IceTrailPool, _MudTrailPool, _OilTrailPool, _SwampTrailPool, _WaterTrailPool;
    /// <summary>
    /// Cursor into each pool, pointing at the slot most recently taken by getNextTrailRenderer.
    /// </summary>
    int _RoadTrailPoolIndex, _IceTrailPoolIndex, _MudTrailPoolIndex, _OilTrailPoolIndex, _SwampTrailPoolIndex, _WaterTrailPoolIndex;
    /// <summary>
    /// Prefab widths read from slot 0 of each pool. Resets restore these widths, since single-trail
    /// wakes double them.
    /// </summary>
    float _RoadTrailStartWidth, _RoadTrailEndWidth, _IceTrailStartWidth, _IceTrailEndWidth, _MudTrailStartWidth,
        _MudTrailEndWidth, _OilTrailStartWidth, _OilTrailEndWidth, _SwampTrailStartWidth, _SwampTrailEndWidth, _WaterTrailStartWidth, _WaterTrailEndWidth;

    /// <summary>
    /// Parent of every pooled trail, created only on a first init and kept across restarts.
    /// </summary>
    private GameObject _SkidsContainer;

    // Each trail's own time, kept from before its first reset, so overlapping resets restore it.
    static readonly Dictionary<TrailRenderer, float> _TrailBaseTimes = new Dictionary<TrailRenderer, float>();

    /// <summary>
    /// Must first be called with restarting false, which builds the container and pools. Later
    /// calls with true reuse them and only clear trails and cursors.
    /// </summary>
    public void init(bool restarting)
    {
        if (!restarting)
        {
            // Saved base times belong to trails from an earlier build, so they are dropped before
            // new trails are made.
            _TrailBaseTimes.Clear();
            _SkidsContainer = new GameObject("SkidsContainer");
            _SkidsContainer.tag = "Skids";
        }

        // Treating the last frame as not skidding makes the next skid start on fresh slots.
        _WasSkiddingLastFrame = false;
        _GroundTypeLastFrame = GroundType.ROAD;

        initPools(restarting);
    }

    /// <summary>
    /// For each ground type, this either instantiates the pool under the container, setting sorting
    /// and capturing base widths, or on a restart resets every existing slot. In both cases the
    /// cursor goes back to 0.
    /// </summary>
    void initPools(bool restarting)
    {
        if ( !restarting )
        {
            _RoadTrailPool = new TrailRenderer[ROAD_TRAILS_POOL_SIZE];
            _IceTrailPool = new TrailRenderer[ICE_TRAILS_POOL_SIZE];
            _MudTrailPool = new TrailRenderer[MUD_TRAILS_POOL_SIZE];
            _OilTrailPool = new TrailRenderer[OIL_TRAILS_POOL_SIZE];
            _SwampTrailPool = new TrailRenderer[SWAMP_TRAILS_POOL_SIZE];
            _WaterTrailPool = new TrailRenderer[WATER_TRAILS_POOL_SIZE];
        }        

        _RoadTrailPoolIndex = 0;        
        for (int i = 0; i < ROAD_TRAILS_POOL_SIZE; i++)
        {
            // On a restart the slot is cleared through ResetTrailRenderer, which also hides it.
            // The arrays must already be filled by a first init.
            if ( restarting )
            {
                ResetTrailRenderer(_RoadTrailPool[i], GroundType.ROAD);                
                continue;
            }

            GameObject newSkid = null;
            // Forest levels get the dirt-road prefab for every road slot.
            if (isDirtRoadLevelType())
            {
                newSkid = Instantiate(_SkidTrailDirtRoadObject);
            }
            else
            {
                newSkid = Instantiate(_SkidTrailRoadObject);
            }
            newSkid.transform.SetParent(_SkidsContainer.transform);
            _RoadTrailPool[i] = newSkid.GetComponent<TrailRenderer>();
            _RoadTrailPool[i].GetComponent<Renderer>().sortingLayerName = SortingOrderConfig.SORTING_LAYER_UNDERLAY_GENERIC;
            // Offsetting the order by slot index draws later slots above earlier ones where trails
            // overlap.
            _RoadTrailPool[i].GetComponent<Renderer>().sortingOrder = SortingOrderConfig.SORTING_ORDER_SKID + i;
            // Every slot comes from the same prefab, so slot 0's widths serve as the base for the
            // whole pool.
            if (i == 0)
            {
                _RoadTrailStartWidth = _RoadTrailPool[i].startWidth;
                _RoadTrailEndWidth = _RoadTrailPool[i].endWidth;
            }
            // The slot stays hidden until getCurrentTrailRenderer first hands it out.
            _RoadTrailPool[i].GetComponent<Renderer>().enabled = false;
        }        

        _IceTrailPoolIndex = 0;        
        for (int i = 0; i < ICE_TRAILS_POOL_SIZE; i++)
        {
            if ( restarting )
            {
                ResetTrailRenderer(_IceTrailPool[i], GroundType.ICE);
                continue;
            }

            GameObject newSkid = Instantiate(_SkidTrailIceObject);
            newSkid.transform.SetParent(_SkidsContainer.transform);
            _IceTrailPool[i] = newSkid.GetComponent<TrailRenderer>();
            _IceTrailPool[i].GetComponent<Renderer>().sortingLayerName = SortingOrderConfig.SORTING_LAYER_UNDERLAY_GENERIC;
            _IceTrailPool[i].GetComponent<Renderer>().sortingOrder = SortingOrderConfig.SORTING_ORDER_SKID + i;
            if (i == 0)
            {
                _IceTrailStartWidth = _IceTrailPool[i].startWidth;
                _IceTrailEndWidth = _IceTrailPool[i].endWidth;
            }
            _IceTrailPool[i].GetComponent<Renderer>().enabled = false;
        }        

        _MudTrailPoolIndex = 0;        
        for (int i = 0; i < MUD_TRAILS_POOL_SIZE; i++)
        {
            if ( restarting )
            {
                ResetTrailRenderer(_MudTrailPool[i], GroundType.MUD);
                continue;
            }

            GameObject newSkid = Instantiate(_SkidTrailMudObject);
            newSkid.transform.SetParent(_SkidsContainer.transform);
            _MudTrailPool[i] = newSkid.GetComponent<TrailRenderer>();
            _MudTrailPool[i].GetComponent<Renderer>().sortingLayerName = SortingOrderConfig.SORTING_LAYER_UNDERLAY_GENERIC;
            _MudTrailPool[i].GetComponent<Renderer>().sortingOrder = SortingOrderConfig.SORTING_ORDER_SKID + i;
            if (i == 0)
            {
                _MudTrailStartWidth = _MudTrailPool[i].startWidth;
                _MudTrailEndWidth = _MudTrailPool[i].endWidth;
            }
            _MudTrailPool[i].GetComponent<Renderer>().enabled = false;
        }        

        _OilTrailPoolIndex = 0;        
        for (int i = 0; i < OIL_TRAILS_POOL_SIZE; i++)
        {
            if ( restarting )
            {
                ResetTrailRenderer(_OilTrailPool[i], GroundType.OIL);
                continue;
            }

            GameObject newSkid = Instantiate(_SkidTrailOilObject);
            newSkid.transform.SetParent(_SkidsContainer.transform);
            _OilTrailPool[i] = newSkid.GetComponent<TrailRenderer>();
            _OilTrailPool[i].GetComponent<Renderer>().sortingLayerName = SortingOrderConfig.SORTING_LAYER_UNDERLAY_GENERIC;
            _OilTrailPool[i].GetComponent<Renderer>().sortingOrder = SortingOrderConfig.SORTING_ORDER_SKID + i;
            if (i == 0)
            {
                _OilTrailStartWidth = _OilTrailPool[i].startWidth;
                _OilTrailEndWidth = _OilTrailPool[i].endWidth;
            }
            _OilTrailPool[i].GetComponent<Renderer>().enabled = false;
        }        

        _SwampTrailPoolIndex = 0;        
        for (int i = 0; i < SWAMP_TRAILS_POOL_SIZE; i++)
        {
            if ( restarting )
            {
                ResetTrailRenderer(_SwampTrailPool[i], GroundType.SWAMP);
                continue;
            }

            GameObject newSkid = Instantiate(_SkidTrailSwampObject);
            newSkid.transform.SetParent(_SkidsContainer.transform);
            _SwampTrailPool[i] = newSkid.GetComponent<TrailRenderer>();
            _SwampTrailPool[i].GetComponent<Renderer>().sortingLayerName = SortingOrderConfig.SORTING_LAYER_UNDERLAY_GENERIC;
            _SwampTrailPool[i].GetComponent<Renderer>().sortingOrder = SortingOrderConfig.SORTING_ORDER_SKID + i;
            if (i == 0)
            {
                _SwampTrailStartWidth = _SwampTrailPool[i].startWidth;
                _SwampTrailEndWidth = _SwampTrailPool[i].endWidth;
            }
            _SwampTrailPool[i].GetComponent<Renderer>().enabled = false;
        }        

        _WaterTrailPoolIndex = 0;
        for (int i = 0; i < WATER_TRAILS_POOL_SIZE; i++)
        {
            if ( restarting )
            {
                ResetTrailRenderer(_WaterTrailPool[i], GroundType.WATER);
                continue;
            }

            GameObject newSkid = Instantiate(_SkidTrailWaterObject);
            newSkid.transform.SetParent(_SkidsContainer.transform);
            _WaterTrailPool[i] = newSkid.GetComponent<TrailRenderer>();
            _WaterTrailPool[i].GetComponent<Renderer>().sortingLayerName = SortingOrderConfig.SORTING_LAYER_UNDERLAY_GENERIC;
            _WaterTrailPool[i].GetComponent<Renderer>().sortingOrder = SortingOrderConfig.SORTING_ORDER_SKID + i;
            if (i == 0)
            {
                _WaterTrailStartWidth = _WaterTrailPool[i].startWidth;
                _WaterTrailEndWidth = _WaterTrailPool[i].endWidth;
            }
            _WaterTrailPool[i].GetComponent<Renderer>().enabled = false;
        }
    }

    /// <summary>
    /// Acts only when skids are enabled and a CoreGameController instance exists.
    /// </summary>
    void Update()
    {
        if (_SkidsEnabled 
            && CoreGameController.getInstance() != null)
        {
            GroundType currentGroundType = CoreGameController.getInstance().GetGroundType();

            // && binds tighter than ||, so mud, oil, water and swamp always leave a trail, while
            // road and ice leave one only when showSkidmarks is true. Any other ground type leaves
            // none.
            bool isSkidding = IsSupportedWakeGroundType(currentGroundType) || CoreGameController.getInstance().showSkidmarks() && IsSupportedSkidGroundType(currentGroundType);

            Vector3 skidPosLeft = Vector3.zero;
            Vector3 skidPosRight = Vector3.zero;
            // Mud counts as a wake type but still gets two trails at the wheel positions.
            if (currentGroundType == GroundType.ROAD || currentGroundType == GroundType.MUD || currentGroundType == GroundType.ICE)
            {
                skidPosLeft = CoreGameController.getInstance().getCarWheelPosition(true);
                skidPosRight = CoreGameController.getInstance().getCarWheelPosition(false);
            }
            else if (currentGroundType == GroundType.WATER || currentGroundType == GroundType.OIL || currentGroundType == GroundType.SWAMP)
            {
                // Water, oil and swamp use a single trail at the car centre. posRight stays zero,
                // which UpdateSkids reads as one trail only.
                skidPosLeft = CoreGameController.getInstance().getCarCentrePos();  // Position to put wake at
            }

            // Ground types in neither branch pass zero positions, but isSkidding is false for
            // them, so no trail is moved.
            UpdateSkids(isSkidding, skidPosLeft, skidPosRight, currentGroundType);

            // Saved after UpdateSkids, because it compares against the previous frame's values to
            // decide whether a skid is new.
            _WasSkiddingLastFrame = isSkidding;
            _GroundTypeLastFrame = currentGroundType;
        }
    }

    /// <summary>
    /// Wake types get a trail whether or not skidmarks are shown.
    /// </summary>
    public bool IsSupportedWakeGroundType(GroundType groundType)
    {
        return groundType == GroundType.MUD || groundType == GroundType.OIL || groundType == GroundType.WATER  || groundType == GroundType.SWAMP ;
    }

    public bool IsSupportedSkidGroundType(GroundType groundType)
    {
        return groundType == GroundType.ROAD  || groundType == GroundType.ICE;
    }

    /// <summary>
    /// Returns the slot at the pool's cursor. With firstTyreFromPair it returns the slot just
    /// before the cursor, where the left wheel's trail sits when two slots were taken. It can
    /// optionally reset the slot, and then makes sure the renderer is shown.
    /// </summary>
    TrailRenderer getCurrentTrailRenderer(GroundType groundType, bool firstTyreFromPair, bool reset)
    {
        TrailRenderer skid = null;
        int skidPoolIndex = 0;
        if (groundType == GroundType.ROAD)
        {
            // Adding the pool size before subtracting keeps the index non-negative: road cursor 0
            // gives (0 + 16 - 1) % 16 = 15.
            skidPoolIndex = firstTyreFromPair ? ((_RoadTrailPoolIndex + ROAD_TRAILS_POOL_SIZE) - 1) % ROAD_TRAILS_POOL_SIZE : _RoadTrailPoolIndex;
            skid = _RoadTrailPool[skidPoolIndex];
        }
        else if (groundType == GroundType.ICE)
        {
            skidPoolIndex = firstTyreFromPair ? ((_IceTrailPoolIndex + ICE_TRAILS_POOL_SIZE) - 1) % ICE_TRAILS_POOL_SIZE : _IceTrailPoolIndex;
            skid = _IceTrailPool[skidPoolIndex];
        }
        else if (groundType == GroundType.MUD)
        {
            skidPoolIndex = firstTyreFromPair ? ((_MudTrailPoolIndex + MUD_TRAILS_POOL_SIZE) - 1) % MUD_TRAILS_POOL_SIZE : _MudTrailPoolIndex;
            skid = _MudTrailPool[skidPoolIndex];
        }
        else if (groundType == GroundType.OIL)
        {
            skidPoolIndex = firstTyreFromPair ? ((_OilTrailPoolIndex + OIL_TRAILS_POOL_SIZE) - 1) % OIL_TRAILS_POOL_SIZE : _OilTrailPoolIndex;
            skid = _OilTrailPool[skidPoolIndex];
        }
        else if (groundType == GroundType.SWAMP)
        {
            skidPoolIndex = firstTyreFromPair ? ((_SwampTrailPoolIndex + SWAMP_TRAILS_POOL_SIZE) - 1) % SWAMP_TRAILS_POOL_SIZE : _SwampTrailPoolIndex;
            skid = _SwampTrailPool[skidPoolIndex];
        }
        else if (groundType == GroundType.WATER)
        {
            skidPoolIndex = firstTyreFromPair ? ((_WaterTrailPoolIndex + WATER_TRAILS_POOL_SIZE) - 1) % WATER_TRAILS_POOL_SIZE : _WaterTrailPoolIndex;
            skid = _WaterTrailPool[skidPoolIndex];
        }

        // The reset's first step runs at once and hides the renderer. The check below shows it
        // again, so a reused slot draws in the same frame with its old points gone.
        if (skid != null && reset)
        {
            ResetTrailRenderer(skid, groundType);
        }       
        // make sure it is enabled
        if( skid.GetComponent<Renderer>().enabled == false )
            skid.GetComponent<Renderer>().enabled = true;
        
        return skid;
    }

    /// <summary>
    /// Advances the pool's cursor by one, wrapping at the pool size, and returns that slot reset to
    /// base widths. For example, road cursor 15 becomes 0.
    /// </summary>
    TrailRenderer getNextTrailRenderer(GroundType groundType)
    {
        if (groundType == GroundType.ROAD)
        {
            _RoadTrailPoolIndex = (_RoadTrailPoolIndex + 1) % ROAD_TRAILS_POOL_SIZE;
        }
        else if (groundType == GroundType.ICE)
        {
            _IceTrailPoolIndex = (_IceTrailPoolIndex + 1) % ICE_TRAILS_POOL_SIZE;
        }
        else if (groundType == GroundType.MUD)
        {
            _MudTrailPoolIndex = (_MudTrailPoolIndex + 1) % MUD_TRAILS_POOL_SIZE;
        }
        else if (groundType == GroundType.OIL)
        {
            _OilTrailPoolIndex = (_OilTrailPoolIndex + 1) % OIL_TRAILS_POOL_SIZE;
        }
        else if (groundType == GroundType.SWAMP)
        {
            _SwampTrailPoolIndex = (_SwampTrailPoolIndex + 1) % SWAMP_TRAILS_POOL_SIZE;
        }
        else if (groundType == GroundType.WATER)
        {
            _WaterTrailPoolIndex = (_WaterTrailPoolIndex + 1) % WATER_TRAILS_POOL_SIZE;
        }

        return getCurrentTrailRenderer(groundType, false, true);
    }

    /// <summary>
    /// Base start width captured in initPools. Ground types without a pool get 0.
    /// </summary>
    float getTrailRendererStartWidth(GroundType groundType)
    {
        if (groundType == GroundType.ROAD)
        {
            return _RoadTrailStartWidth;
        }
        else if (groundType == GroundType.ICE)
        {
            return _IceTrailStartWidth;
        }
        else if (groundType == GroundType.MUD)
        {
            return _MudTrailStartWidth;
        }
        else if (groundType == GroundType.OIL)
        {
            return _OilTrailStartWidth;
        }
        else if (groundType == GroundType.SWAMP)
        {
            return _SwampTrailStartWidth;
        }
        else if (groundType == GroundType.WATER)
        {
            return _WaterTrailStartWidth;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Base end width, matching getTrailRendererStartWidth.
    /// </summary>
    float getTrailRendererEndWidth(GroundType groundType)
    {
        if (groundType == GroundType.ROAD)
        {
            return _RoadTrailEndWidth;
        }
        else if (groundType == GroundType.ICE)
        {
            return _IceTrailEndWidth;
        }
        else if (groundType == GroundType.MUD)
        {
            return _MudTrailEndWidth;
        }
        else if (groundType == GroundType.OIL)
        {
            return _OilTrailEndWidth;
        }
        else if (groundType == GroundType.SWAMP)
        {
            return _SwampTrailEndWidth;
        }
        else if (groundType == GroundType.WATER)
        {
            return _WaterTrailEndWidth;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Draws only while showTrail is true. It never hides trails, which stay until their points
    /// expire.
    /// </summary>
    public void UpdateSkids(bool showTrail, Vector3 posLeft, Vector3 posRight, GroundType groundType)
    {
        if (showTrail)
        {
            TrailRenderer leftSkid = null, rightSkid = null;

            // A new skid or a change of ground takes fresh slots, so the old trail is left behind.
            // Otherwise the slots in use keep extending.
            if (!_WasSkiddingLastFrame || groundType != _GroundTypeLastFrame)
            {
                leftSkid = getNextTrailRenderer(groundType);

                // A zero posRight means a single centre trail, as set in Update.
                if (posRight != Vector3.zero)
                {
                    rightSkid = getNextTrailRenderer(groundType);
                }
                else
                {
                    // Single wakes are drawn at twice the base width. This runs after the reset in
                    // getNextTrailRenderer has already applied base widths, so the doubling is not
                    // overwritten.
                    leftSkid.startWidth = getTrailRendererStartWidth(groundType) * 2;
                    leftSkid.endWidth = getTrailRendererEndWidth(groundType) * 2;
                }
            }
            else
            {
                // With two wheels, the left trail is the slot before the cursor. Example: at road
                // cursor 3, a new skid takes 4 for the left and 5 for the right. On later frames
                // the cursor is 5, so the left is (5 + 16 - 1) % 16 = 4 and the right is 5.
                leftSkid = getCurrentTrailRenderer(groundType, posRight != Vector3.zero, false);

                if (posRight != Vector3.zero)
                {
                    rightSkid = getCurrentTrailRenderer(groundType, false, false);
                }
            }

            // Moving the trail's transform is what adds new points to it.
            leftSkid.transform.position = posLeft;
            if (rightSkid != null)
            {
                rightSkid.transform.position = posRight;
            }
        }
    }

    /// <summary>
    /// Widths are looked up here by ground type, so a reset slot gets its own pool's base widths.
    /// </summary>
    public void ResetTrailRenderer(TrailRenderer trail, GroundType groundType)
    {
        //have to start a coroutine to do this because trail time reset isn't possible with 1 frame wait
        StartCoroutine(ResetTrailRendererCoroutine(trail, getTrailRendererStartWidth(groundType), getTrailRendererEndWidth(groundType)));
    }

    /// <summary>
    /// Hides the trail, sets its time to 0 to drop all points and applies the widths at once. It
    /// restores the saved time one frame later.
    /// </summary>
    static IEnumerator ResetTrailRendererCoroutine(TrailRenderer trail, float startWidth, float endWidth)
    {
        trail.GetComponent<Renderer>().enabled = false;

        float trailTime;
        if (!_TrailBaseTimes.TryGetValue(trail, out trailTime))
        {
            trailTime = trail.time;
            _TrailBaseTimes[trail] = trailTime;
        }
        trail.time = 0;
        trail.startWidth = startWidth;
        trail.endWidth = endWidth;
        // Yielding 0 resumes in the next frame.
        yield return 0;
        trail.time = trailTime;
    }

    /// <summary>
    /// True on forest levels, which switches road slots to the dirt-road prefab.
    /// </summary>
    bool isDirtRoadLevelType()
    {
        return LevelsConfig.getInstance().isForestLevel(CoreGameController.getInstance().getLevelId() );
    }
}
