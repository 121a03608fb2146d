/*
 * Decides during a race whether an event is worth a screenshot and starts the delayed capture.
 * Each event must pass the enabled flag, a check that no capture is in progress, an 8-second gap
 * since the last capture, and a score test. The score test keeps a record of the best shot so far:
 * a new event must beat the last score, multiplied by a random factor from 0 to 2. reset clears
 * that record. It runs on Awake, and any later call starts a fresh comparison round. DrawOverlay
 * shows the default overlay and captures it through the overlay camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeRacingScreenshotController : ScreenshotController 
{
    public const string EVENT_NONE = "EVENT_NONE";
    public const string EVENT_FINISH_LINE = "EVENT_FINISH_LINE";
    public const string EVENT_SKID = "EVENT_SKID";
    public const string EVENT_GROUND_COMIC_TEXT = "EVENT_GROUND_COMIC_TEXT";
    public const string EVENT_GROUND_NO_COMIC_TEXT = "EVENT_GROUND_NO_COMIC_TEXT";
    public const string EVENT_EXPLOSION = "EVENT_EXPLOSION";

    public const float CLOSE_TO_GHOST_DISTANCE = 5f;
    public const float MIN_ORTHO_SIZE_CLOSEUP = 2f;
    public const float MIN_ORTHO_SIZE_DEFAULT = 6f;
    public const float MIN_SCREENSHOT_TIME_SECS = 8f;

    public static bool _ScreenshotsEnabled = true;
    public Camera _OverlayCamera;
    public ScreenshotOverlay _OverlayContainerSocial;
    public ScreenshotOverlay _OverlayContainerDefault;
    public ScreenshotOverlay _OverlayContainerLeaderboard;

    public string _LastScreenshotEvent;
    public float _LastScreenshotDistanceToGhost;
    public float _LastScreenshotOrthoSize;
    public float _LastScreenshotPoints;
	
    /// <summary>
    /// Starts at -1 so the first event always passes the 8-second gap check.
    /// </summary>
    private double _LastScreenshotTakenTimestampSecs = -1;

    public void Awake()
    {
        reset();
    }

    public override void ScreenshotEvent(string screenshotEvent, GameObject obj1, GameObject obj2)
    {
        double currentTimeSecs = SMUtils.getTimeSinceEpochSecs();
        // CompareScreenshot is last in the && chain, so its record update only happens once the
        // other checks pass.
        if (_ScreenshotsEnabled && !ScreenshotSingleton.GetInstance()._TakingScreenhot && 
            currentTimeSecs >= _LastScreenshotTakenTimestampSecs + MIN_SCREENSHOT_TIME_SECS &&
            CompareScreenshot(screenshotEvent, obj1, obj2))
        {
            float minOrthoSize = MIN_ORTHO_SIZE_DEFAULT;
            if (ForceDoCloseup(screenshotEvent))
            {
                // A close-up drops the second object, so only the first object is framed, and it
                // allows a smaller minimum ortho size.
                obj2 = null;
                minOrthoSize = MIN_ORTHO_SIZE_CLOSEUP;
            }

            // The timestamp is stored before the coroutine starts, so events during the delay fail
            // the time gate.
            _LastScreenshotTakenTimestampSecs = currentTimeSecs;
            StartCoroutine(ScreenshotSingleton.GetInstance().TakeScreenShotWithDelayObj(obj1, obj2, 
                Camera.main, null, GetScreenshotDelay(screenshotEvent), minOrthoSize));
        }
    }

    private void InitOverlay(LevelEndData levelEndData)
    {
        _OverlayContainerSocial.gameObject.SetActive(false);
        _OverlayContainerDefault.gameObject.SetActive(false);
        _OverlayContainerLeaderboard.gameObject.SetActive(false);

        // All three overlays are first turned off and then only the default one is turned on.
        _OverlayContainerDefault.gameObject.SetActive(true);
    }

    public void DrawOverlay(LevelEndData levelEndData)
    {
        InitOverlay(levelEndData);
        ScreenshotSingleton.GetInstance().TakeScreenshot(_OverlayCamera, true);
    }

    public bool CompareScreenshot(string screenshotEvent, GameObject car, GameObject obj2)
    {
        bool doScreenShot = false;

        // The ortho size is always measured with the default minimum, even for events that later
        // become close-ups.
        float currentOrthoSize = ScreenshotSingleton.GetInstance().GetCameraOrthoSize(car, obj2, MIN_ORTHO_SIZE_DEFAULT);
        float currentDistanceToGhost = GetDistanceToOpponant();

        float newScreenshotPoints = CalculateScreenshotPoints(
            screenshotEvent, car, obj2, currentDistanceToGhost, currentOrthoSize);

        if (_LastScreenshotEvent == EVENT_NONE)
        {
            doScreenShot = true;
        }
        else
        {
            // Random.Range with floats picks a value from 0 to 2. For example, with new points 15
            // and last points 20, the shot is taken only if the factor is above about 1.33.
            float randomFactor = Random.Range(0f, 2f);
            if (newScreenshotPoints * randomFactor > _LastScreenshotPoints)
            {
                doScreenShot = true;
            }
        }

        if (doScreenShot)
        {
            _LastScreenshotEvent = screenshotEvent;
            _LastScreenshotOrthoSize = currentOrthoSize;
            _LastScreenshotDistanceToGhost = currentDistanceToGhost;
            _LastScreenshotPoints = newScreenshotPoints;
        }

        return doScreenShot;
    }

    public float CalculateScreenshotPoints(string screenshotEvent, GameObject car, GameObject obj2, 
        float distanceToGhost, float orthoSize)
    {
        // Example: a finish line with the ghost 3 units away, after a previous shot at 10 units
        // and a wider ortho size, scores 20 × 1.5 × 1.2 = 36.
        float points = 0;
        if (screenshotEvent == EVENT_GROUND_NO_COMIC_TEXT)
        {
            points += 10;
        }
        else if (screenshotEvent == EVENT_FINISH_LINE)
        {
            if (distanceToGhost > CLOSE_TO_GHOST_DISTANCE)
                points += 5;
            else
                points += 20;
        }
        else if (screenshotEvent == EVENT_GROUND_COMIC_TEXT || screenshotEvent == EVENT_SKID)
        {
            points += 15;
        }
        else
        {
            points += 5;
        }

        // The closeness bonus needs both under 5 units and closer than the last stored shot. After
        // reset the stored distance is float.MaxValue, so only the 5-unit limit matters.
        if (distanceToGhost < CLOSE_TO_GHOST_DISTANCE && distanceToGhost < _LastScreenshotDistanceToGhost)
        {
            points *= 1.5f;
        }

        // After reset the stored ortho size is float.MaxValue, so the first scored shot always
        // gets this bonus.
        if (orthoSize < _LastScreenshotOrthoSize)
        {
            points *= 1.2f;
        }

        return points;
    }

    /// <summary>
    /// Random.Range(int, int) excludes the upper bound. For a new-skin car the two rolls combine to
    /// 1/6 + 5/6 × 1/10 = 1/4 chance of a close-up.
    /// </summary>
    public bool ForceDoCloseup(string screenshotEvent)
    {
        // dont closeup for the following events
        if (screenshotEvent == EVENT_EXPLOSION || screenshotEvent == EVENT_FINISH_LINE)
            return false;

        // 1/6 chance of closing up the camera if special car
        if (CoreGameController.getInstance().isPlayersCarNewSkin() && Random.Range(0, 6) < 1)
        {
            return true;
        }

        // 1/10 change of closing up the camera regardless of skin
        if (Random.Range(0, 10) < 1)
        {
            return true;
        }
        return false;
    }

    public float GetDistanceToOpponant()
    {
        float result = CoreGameController.getInstance()._GhostController._LastGhostToCarDistance;
        return result;
    }

    /// <summary>
    /// Skid and comic-text events use a slightly shorter delay, 0.45 seconds. All other events use
    /// 0.5.
    /// </summary>
    public float GetScreenshotDelay(string screenshotEvent)
    {
        if (screenshotEvent == EVENT_FINISH_LINE)
            return 0.5f;
        if (screenshotEvent == EVENT_SKID || screenshotEvent == EVENT_GROUND_COMIC_TEXT)
            return 0.45f;
        return 0.5f;
    }

    /// <summary>
    /// EVENT_NONE makes the next CompareScreenshot accept without scoring. The MaxValue fields make
    /// the first distance and ortho comparisons succeed.
    /// </summary>
    public void reset()
    {
        _LastScreenshotPoints = 0;
        _LastScreenshotEvent = EVENT_NONE;
        _LastScreenshotDistanceToGhost = float.MaxValue;
        _LastScreenshotOrthoSize = float.MaxValue;
    }
}
