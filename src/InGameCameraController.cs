using UnityEngine;

/// <summary>
/// Race camera on the main camera: follows the car, kept inside the level rect; zooms out from
/// close in at level start and zooms in during slow motion. CoreGameController drives it from its
/// LateUpdate (manualLateUpdate).
/// </summary>
public class InGameCameraController : MonoBehaviour
{
    /// <summary>Size at level start, as a factor of the normal orthographic size.</summary>
    public float _StartZoomFactor = 0.6f;
    public float _StartZoomOutSecs = 1.5f;
    /// <summary>Size during slow motion, as a factor of the normal orthographic size.</summary>
    public float _SlowMoZoomFactor = 0.8f;
    public float _SlowMoZoomSecs = 0.3f;

    private Camera _Camera;
    private SMRect _LevelRect;
    private float _NormalSize;

    private float _ZoomFrom;
    private float _ZoomTo;
    private float _ZoomDuration;
    private float _ZoomTime;

    private void Awake()
    {
        _Camera = GetComponent<Camera>();
        _NormalSize = _Camera.orthographicSize;
        _ZoomTo = _NormalSize;
    }

    private void Update()
    {
        if (_ZoomTime < _ZoomDuration)
        {
            _ZoomTime += Time.deltaTime;
            _Camera.orthographicSize = Mathf.Lerp(_ZoomFrom, _ZoomTo, _ZoomTime / _ZoomDuration);
        }
    }

    private void zoomTo(float size, float duration)
    {
        _ZoomFrom = _Camera.orthographicSize;
        _ZoomTo = size;
        _ZoomDuration = duration;
        _ZoomTime = 0f;
    }

    public void setLevelRect(SMRect rect)
    {
        _LevelRect = rect;
    }

    /// <summary>
    /// Centres the camera on pos, moved in so the view stays inside the level rect (centred on a
    /// level smaller than the view).
    /// </summary>
    public void setCameraBoundedPos(Vector3 pos)
    {
        float x = pos.x;
        float y = pos.y;
        if (_LevelRect != null)
        {
            float halfHeight = _Camera.orthographicSize;
            float halfWidth = halfHeight * _Camera.aspect;
            x = boundedCoord(x, _LevelRect.minX + halfWidth, _LevelRect.maxX - halfWidth);
            y = boundedCoord(y, _LevelRect.minY + halfHeight, _LevelRect.maxY - halfHeight);
        }
        transform.position = new Vector3(x, y, transform.position.z);
    }

    private static float boundedCoord(float value, float min, float max)
    {
        return min > max ? (min + max) * 0.5f : Mathf.Clamp(value, min, max);
    }

    public void manualLateUpdate()
    {
        setCameraBoundedPos(CoreGameController.getInstance().getCarPosition());
    }

    public void doStartLevelZoomOut()
    {
        _Camera.orthographicSize = _NormalSize * _StartZoomFactor;
        zoomTo(_NormalSize, _StartZoomOutSecs);
    }

    public void setSlowMoCameraZoom(bool zoomIn)
    {
        zoomTo(zoomIn ? _NormalSize * _SlowMoZoomFactor : _NormalSize, _SlowMoZoomSecs);
    }

    public void resetCamera()
    {
        _ZoomDuration = 0f;
        _Camera.orthographicSize = _NormalSize;
        manualLateUpdate();
    }
}
