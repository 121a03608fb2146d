/*
 * Builds skid trails as strip meshes: each manualUpdate while skids show adds a pair of vertices
 * across the object's right axis and rebuilds the mesh from the accumulated lists. A gap in
 * showing starts a new skid GameObject through initNewSkid; at most SKID_POOL_SIZE are kept, and
 * older ones move to a fade list where their vertex alpha falls each call until they are
 * destroyed. Colour comes from setSkidColor, and ground-type trails keep rows being added after
 * normal skidding ends, until a delayed coroutine switches them off. Update is empty, so an owner
 * has to call manualUpdate each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkidsController : MonoBehaviour
{
    /// <summary>
    /// The tween name gets the instance ID appended so each controller stops only its own colour
    /// tween.
    /// </summary>
    public const string SKID_COLOR_TWEEN_NAME = "SkidColorTween";
    #region Editor Properties
    /// <summary>
    /// Cap on vertices per skid mesh; past it the oldest pair is dropped, leaving at most 400
    /// vertices, that is 200 rows and 199 quads.
    /// </summary>
    private const int NUM_SKID_POLYS = 400;
    /// <summary>
    /// Live skids kept before the oldest is handed over for fading.
    /// </summary>
    private const int SKID_POOL_SIZE = 50;
    /// <summary>
    /// Alpha removed per manualUpdate call; a skid at alpha 40/255, about 0.157, needs 32 calls to
    /// reach zero and is destroyed on the next one.
    /// </summary>
    private const float SKID_FADE_SPEED = 0.005f;


    public Material _RoadMark;
    /// <summary>
    /// Shared by all instances; the first getSkidMaterial call fixes it.
    /// </summary>
    public static Material _RoadMarkStatic = null;
    public float _SkidWidth;
    #endregion

    /// <summary>
    /// Colour given to newly added vertices; _PrevColor holds the one before the last setSkidColor,
    /// for revertToPrevSkidColor.
    /// </summary>
    private Color _SkidColor;
    private Color _PrevColor;

    #region Private SkidMesh Properties
    /// <summary>
    /// Per-vertex data for the skid being built; all lists grow by two per row and are cleared when
    /// a new skid starts.
    /// </summary>
    List<Vector3> _VertList = new List<Vector3>(2028);
    List<Vector2> _UVList = new List<Vector2>(2048);
    List<Vector3> _NormList = new List<Vector3>(2048);
    List<int> _TriangleList = new List<int>(2048);
    List<Color> _ColorList = new List<Color>(2048);
    #endregion

    /// <summary>
    /// Each row takes either the bottom or the top pair of UV corners, so the texture spans two
    /// rows.
    /// </summary>
    private Vector2 _UVBtmLeft = new Vector2(0, 0);
    private Vector2 _UVBtmRight = new Vector2(1, 0);
    private Vector2 _UVTopLeft = new Vector2(0, 1);
    private Vector2 _UVTopRight = new Vector2(1, 1);

    /// <summary>
    /// Live skid objects, oldest first, and those handed over for fading.
    /// </summary>
    private List<GameObject> _SkidList;
    private List<GameObject> _SkidsToFade;
    private GameObject _SkidObject;
    /// <summary>
    /// Set by startGroundTypeTrail; keeps rows being added even when manualUpdate is told not to
    /// show skids.
    /// </summary>
    private bool _ShowGroundTypeTrail;
    private Color _GroundTypeSkidColor;

    private Mesh _Mesh;

    /// <summary>
    /// Which UV row comes next; flips after each row.
    /// </summary>
    private bool _UVBaseline;
    /// <summary>
    /// False after a frame with nothing shown, so the next shown frame starts a fresh skid instead
    /// of bridging the gap.
    /// </summary>
    private bool _WasShowingSkidLastFrame;

    private Color _MeshColor;

    /// <summary>
    /// Ground ID to trail colour, filled in Awake; an unlisted ID yields the default colour, whose
    /// alpha is zero.
    /// </summary>
    private Dictionary<string, Color> _GroundTypeSkidColours = new Dictionary<string, Color>();

    public GameObject getSkidsContainer()
    {
        return null;
    }

    /// <summary>
    /// Stops this instance's colour tween, records the current colour as previous, then switches to
    /// clr immediately.
    /// </summary>
    public void setSkidColor(Color clr, float time = 0.0f)
    {
        iTween.StopByName(this.gameObject, SKID_COLOR_TWEEN_NAME + this.gameObject.GetInstanceID());
        _PrevColor = _SkidColor;
        if (time > 0f)
        {
            _SkidColor = clr;
        }
        else
        {
            _SkidColor = clr;
        }
    }

    /// <summary>
    /// Two calls in a row swap back and forth, since setSkidColor stores the current colour as
    /// previous each time.
    /// </summary>
    public void revertToPrevSkidColor(float time = 0.0f)
    {
        setSkidColor(_PrevColor, time);
    }

    private void onUpdateColorCallback(Color newColor)
    {
        _SkidColor = newColor;
    }

	/// <summary>
	/// Returns the shared static material, taking this instance's _RoadMark if none is stored yet.
	/// </summary>
	public Material getSkidMaterial()
	{
		if (_RoadMarkStatic == null)
		{
			_RoadMarkStatic = _RoadMark;
		}
		return _RoadMarkStatic;
	}

    /// <summary>
    /// At the pool limit the oldest live skid moves to the fade list. Vertex data is reset, a new
    /// parented object and mesh are made, and the previous skid is marked static since it no longer
    /// changes; _MeshColor records the colour at this start.
    /// </summary>
    public void initNewSkid()
    {
        if (_SkidList.Count >= SKID_POOL_SIZE)
        {
            _SkidsToFade.Add(_SkidList[0]);
            _SkidList.RemoveAt(0);
        }

        _VertList.Clear();
        _ColorList.Clear();
        _UVList.Clear();
        _NormList.Clear();
        _TriangleList.Clear();

        _SkidObject = new GameObject();
        _SkidObject.transform.SetParent(getSkidsContainer().transform);
		_SkidObject.name = "skidmark";

        if (_SkidList.Count != 0)
        {
            _SkidList[_SkidList.Count - 1].isStatic = true;
        }

        _SkidList.Add(_SkidObject);

        _Mesh = new Mesh();

        _MeshColor = _SkidColor;

        // Set here so the next manualUpdate does not call initNewSkid again.
        _WasShowingSkidLastFrame = true;
    }

    private void Awake()
    {
        _SkidList  = new List<GameObject>();
        _SkidsToFade  = new List<GameObject>();
        _UVBaseline = true;
        _ShowGroundTypeTrail = false;

        // Color32 takes 0 to 255 byte components and converts to a 0 to 1 Color, as for ice.
        Color waterSkidColour = new Color32(0, 135, 154, 40);
        // An alpha of 40 out of 255 keeps ground-type trails at about 16% opacity.
        _GroundTypeSkidColours.Add(GroundNames.GROUND_WATER, waterSkidColour);
        Color muckSkidColour = new Color32(81, 56, 29, 40);
        _GroundTypeSkidColours.Add(GroundNames.GROUND_MUCK, muckSkidColour);
        Color oilSkidColour = new Color32(0, 0, 0, 40);
        _GroundTypeSkidColours.Add(GroundNames.GROUND_OIL, oilSkidColour);
        Color iceSkidColour = new Color32(62, 109, 144, 40);
        _GroundTypeSkidColours.Add(GroundNames.GROUND_ICE, iceSkidColour);
    }
    
    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Each call first fades handed-over skids, then, if skids or a ground-type trail are shown,
    /// appends one row under the object and rebuilds the current mesh from all rows.
    /// </summary>
    public void manualUpdate(bool showSkidmarks)
    {       
        // Update existing meshes to fade out skid
        for (int i = _SkidsToFade.Count - 1; i >= 0; i--)
        {
            GameObject skidToDestroy = _SkidsToFade[i];
            // A faded skid with no renderer never had a mesh drawn, so it is destroyed at once.
            if(skidToDestroy.GetComponent<Renderer>() != null)
            {
				Mesh skidMesh = skidToDestroy.GetComponent<MeshFilter>().mesh;
                Color[] colors = skidMesh.colors;
              
                // The fade amount comes from the first vertex, then is written to every vertex.
                Color targetColor = colors[0];
                if (targetColor.a >0.0f)
                {
                    targetColor.a -= SKID_FADE_SPEED;
                    for (int j=0; j< colors.Length; j++)
                    {
                        colors[j].a = targetColor.a;
                    }
                    skidMesh.colors = colors;
                }
                else
                {
                    // The mesh is destroyed explicitly together with its object.
                    Destroy(skidMesh);
                    Destroy(skidToDestroy);
                    _SkidsToFade.RemoveAt(i);
                }
            }
            else
            {
                Destroy(skidToDestroy);
                _SkidsToFade.RemoveAt(i);
            }
        }
        if (showSkidmarks || _ShowGroundTypeTrail)
        {
            if(!_WasShowingSkidLastFrame)
            {
                initNewSkid();
            }

            Vector3 helperPoint = transform.position;
            // Half-width offsets along the right axis; for example, at (10, 5) with right (1, 0)
            // and _SkidWidth 0.2, the row is (9.8, 5) and (10.2, 5).
            Vector3 sideVector = transform.right * _SkidWidth;
            
            Vector2 helperPoint1 = new Vector2(helperPoint.x - sideVector.x, helperPoint.y - sideVector.y);
            Vector2 helperPoint2 = new Vector2(helperPoint.x + sideVector.x, helperPoint.y + sideVector.y);
            
            
            _VertList.Add(new Vector3(helperPoint1.x, helperPoint1.y, transform.position.z));
            _VertList.Add(new Vector3(helperPoint2.x, helperPoint2.y, transform.position.z));
            
            _NormList.Add(-Vector3.forward);
            _NormList.Add(-Vector3.forward);
            
            _ColorList.Add(_SkidColor);
            _ColorList.Add(_SkidColor);
            
            if (_UVBaseline)
            {
                _UVList.Add(_UVBtmLeft);
                _UVList.Add(_UVBtmRight);
                _UVBaseline = false;
            }
            else
            {
                _UVList.Add(_UVTopLeft);
                _UVList.Add(_UVTopRight);
                _UVBaseline = true;
            }
            
            // Two entries leave every per-vertex list together so they stay aligned, and UVs leave
            // in pairs so rows keep alternating.
            if (_VertList.Count > NUM_SKID_POLYS)
            {
                _VertList.RemoveRange(0, 2);
                _NormList.RemoveRange(0, 2);
                _UVList.RemoveRange(0, 2);
                _ColorList.RemoveRange(0, 2);
            }

            // A quad needs two rows, so triangles start at four vertices.
            if (_VertList.Count > 3)
            {
                _TriangleList.Clear();
                // Rows i,i+1 (left, right) and i+2,i+3 make two triangles; for example, four
                // vertices give (0,2,3) and (3,1,0).
                for (var i = 0; i < _VertList.Count - 3; i += 2)
                {
                    _TriangleList.Add(i);
                    _TriangleList.Add(i + 2);
                    _TriangleList.Add(i + 3);
                    
                    _TriangleList.Add(i + 3);
                    _TriangleList.Add(i + 1);
                    _TriangleList.Add(i);
                }
                // Clearing first keeps old triangle indices from pointing past a new vertex array.
                _Mesh.Clear();
                _Mesh.vertices = _VertList.ToArray();
                _Mesh.triangles = _TriangleList.ToArray();
                _Mesh.uv = _UVList.ToArray();
                _Mesh.normals = _NormList.ToArray();
                _Mesh.colors = _ColorList.ToArray();

                //draw mesh
                MeshRenderer renderer = _SkidObject.GetComponent<MeshRenderer>();
                // The renderer and filter are only added on the first rebuild of each skid object.
                if (renderer == null)
                {
                    renderer = _SkidObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
                }
                renderer.sortingLayerName = SortingOrderConfig.SORTING_LAYER_UNDERLAY_GENERIC;
                renderer.sortingOrder = SortingOrderConfig.SORTING_ORDER_GROUND_TYPE_ITEMS_EDGE;
                
                MeshFilter filter = _SkidObject.GetComponent<MeshFilter>();
                if (filter == null)
                {
                    filter = _SkidObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
                }
                filter.mesh = null;
                filter.mesh = _Mesh;

                renderer.sharedMaterial = getSkidMaterial();
                renderer.castShadows = false;
                renderer.receiveShadows = false;
            }

        }
        else
        {
            _WasShowingSkidLastFrame = false;
        }
    }

    /// <summary>
    /// Cancels any pending resetGroundTypeTrail so an earlier stop cannot end this trail, then
    /// colours new rows by ground ID.
    /// </summary>
    public void startGroundTypeTrail(string groundID, float time)
    {
        StopAllCoroutines();
        _ShowGroundTypeTrail = true;
        Color skidColour;
        _GroundTypeSkidColours.TryGetValue(groundID, out skidColour);
        _GroundTypeSkidColor = skidColour;
        setSkidColor(skidColour, time);
    }

    /// <summary>
    /// Returns to the given colour right away, but rows keep being added for time seconds until the
    /// coroutine clears the flag.
    /// </summary>
    public void stopGroundTypeTrail(Color defaultSkidColor, float time)
    {
        setSkidColor(defaultSkidColor, time);
        StartCoroutine(resetGroundTypeTrail(time));
    }

    private IEnumerator resetGroundTypeTrail(float time)
    {
        yield return new WaitForSeconds(time);
        _ShowGroundTypeTrail = false;
    }

    private void OnDestroy()
    {
        // Stops every iTween running on this object.
        iTween.Stop(this.gameObject);
    }
}
