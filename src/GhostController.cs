/*
 * Plays back one Ghost and records another for the current run. Recording happens in
 * manualFixedUpdate, which samples the car transform on every keyframe-frequency-th fixed step.
 * Playback spawns a sprite-only copy of the ghost's car with a trigger collider and a drop shadow.
 * ManualUpdate moves it every frame by interpolating x and y from elapsed time. manualFixedUpdate
 * sets its rotation, applies visibility toggles and proximity fading, and reports level completion
 * once the playback time reaches the ghost's time. A DOTween tween slides a horizontal start
 * offset to zero, so the ghost first appears in the player's grid lane and then drifts onto its
 * recorded line. initGhostToPlay and initGhostToSave must run before the matching per-step calls.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class GhostController
{
    public enum   GhostType
    {
        Me,
        Basic,
        Advanced,
        Leaderboard,
        Retarded,
        Player = Me,
    }

    /// <summary>
    /// Shadow alpha used while the ghost is 2 units or more from the car.
    /// </summary>
    public const float SHADOW_ALPHA = 0.5f;

    /// <summary>
    /// Fixed steps since initGhostToSave. Recording happens when it is a multiple of the keyframe
    /// frequency, and visibility changes are stamped with it.
    /// </summary>
    private int                                     _RecordFreqFrameCounter;
    /// <summary>
    /// Fixed steps since initGhostToPlay, on the same scale as the recording counter, so toggle
    /// frames replay on the step they were recorded.
    /// </summary>
    private int                                     _PlayFreqFrameCounter;

    private Ghost                                   _GhostToSave;
    private Ghost                                   _GhostToPlay;
    private GhostType                               _GhostType;

    private GameObject                              _GhostCarObj;
    private GameObject                              _GhostCarShadowObj;
    private CarsListPrefab                          _CarsListPrefab;
    private SpriteRenderer                          _GhostSpriteRenderer;
    private SpriteRenderer                          _GhostShadowSpriteRenderer;

    /// <summary>
    /// The two keyframes around the current fixed step. Their z holds the rotation in degrees, not
    /// depth.
    /// </summary>
    private Vector3                                 _GhostPosPrev;
    private Vector3                                 _GhostPosNext;

    private bool                                    _GhostPlayFinished;

    /// <summary>
    /// A toggle that arrives while the ghost is hidden does not show it at once; it is shown at the
    /// next keyframe boundary instead.
    /// </summary>
    private bool                                    _MakeVisibleNextKeyframe;
    /// <summary>
    /// Latch so that a played ghost reaching its time calls doLevelComplete(true) only once per
    /// playback.
    /// </summary>
    private bool                                    _GhostToPlayFinishedLevel;

    /// <summary>
    /// Seconds accumulated by ManualUpdate and converted to fixed-step frames for smooth per-frame
    /// interpolation.
    /// </summary>
    public double                                   _TotalElapsedTime;

    /// <summary>
    /// Stays at MaxValue until UpdateGhostAlpha first measures a distance.
    /// </summary>
    public float                                    _LastGhostToCarDistance = float.MaxValue;
    /// <summary>
    /// Added to the ghost's x on every interpolation. It is tweened from _StartOffset down to 0.
    /// </summary>
    private float                                   _GhostOffset;

    private Tweener                                 _Tween;

    /// <summary>
    /// Tween seconds per unit of offset. An offset of 0.4 slides over 2 seconds.
    /// </summary>
    public const float                              START_OFFSET_TWEENTIME_PER_UNIT = 5f;

    private CoreGameController.GridPos              _GridPos;

    /// <summary>
    /// These two settings apply to ghosts recorded here. A played ghost uses its own stored
    /// _KeyframeFrequency and _useFullPrecision.
    /// </summary>
    public const bool                               TEMP_GLOBAL_GHOST_USE_FULL_PRECISION = true;
    public const int                                TEMP_GLOBAL_GHOST_KEYFRAMEFREQ = 8;
    private float                                   _StartOffset;

    private Sprite                                  _GhostProfilePic;
    private string                                  _GhostProfileName;

    /// <summary>
    /// Mirrors the 0.02f literals in updateGhostInterpolate2, so the two must change together or
    /// the per-frame position will not line up with the keyframes.
    /// </summary>
    const double FIXED_FRAME_TIME = 0.02f;


    public GhostController(CarsListPrefab carsListPrefab)
    {
        _GhostToPlay = null;
        _GhostToPlayFinishedLevel = false;
        _MakeVisibleNextKeyframe = false;
        _GhostToSave = null;
        _GhostProfilePic = null;
        _GhostProfileName = "RIVAL";

        _CarsListPrefab = carsListPrefab;
    }

    /// <summary>
    /// Pausing the game pauses the offset tween so the offset does not shrink while play is paused.
    /// Other states leave the tween alone.
    /// </summary>
    public void setState(CoreGameController.State state)
    {
        if(state == CoreGameController.State.Paused)
        {
            if(_Tween != null)
                _Tween.Pause();
        }

        else if(state == CoreGameController.State.Playing)
        {
            if (_Tween != null)
                _Tween.Play();
        }
    }


    public void initGhostToPlayWithBytes(TextAsset ghostData, 
                                         Sprite ghostSprite, 
                                         Quaternion carRotation, 
                                         CoreGameController.GridPos gridPos, 
                                         GhostType ghostType, 
                                         LeaderboardRow lbRow = null)
    {
        object obj = SMTextAssetObjectLoader.LoadAsset(ghostData);

        // The as-cast gives null when the asset does not deserialize to a Ghost. initGhostToPlay
        // then resets its counters and profile data but spawns no car.
        Ghost ghost = obj as Ghost;
        initGhostToPlay(ghost, ghostSprite, carRotation, gridPos, ghostType, lbRow);
    }

    /// <summary>
    /// Kills any running tween so that two tweens never write _GhostOffset at once. The new tween
    /// starts paused and is started by the first non-initialising updateGhostInterpolate2.
    /// OnComplete clears _Tween, so setState skips it after that. A zero offset gives a zero-length
    /// tween.
    /// </summary>
    public void SetStartOffset()
    {
        DG.Tweening.Core.DOSetter<float> _offsetterSetter = delegate(float value)
        {
            _GhostOffset = value;
        };

        _GhostOffset = _StartOffset;

        if (_Tween != null)
            _Tween.Kill();

        _Tween = DOTween.To(_offsetterSetter, _StartOffset, 0f, Math.Abs(START_OFFSET_TWEENTIME_PER_UNIT * (_StartOffset))).OnComplete(() => _Tween = null);
        _Tween.Pause();
    }

    public void initGhostToPlay(Ghost ghost, 
                                Sprite ghostSprite, 
                                Quaternion carRotation, 
                                CoreGameController.GridPos gridPos, 
                                GhostType ghostType, 
                                LeaderboardRow lbRow, 
                                string objectNameOverride = null)
    {
        _GhostOffset = 0f;
        _PlayFreqFrameCounter = 0;
        _GhostToPlayFinishedLevel = false;
        _TotalElapsedTime = 0;
        _GhostToPlay = ghost;
        _GhostType = ghostType;
        _GridPos = gridPos;

        // This relies on _GhostType having been assigned just above.
        setGhostProfileData(lbRow);

        if (ghost != null)
        {
            _GhostPlayFinished = false;
            _GhostToPlay.setEventIndex(0);

            string carId = _GhostToPlay.getCarId();

            // The previous ghost is destroyed at once, so re-initialising replaces the car instead
            // of adding a second one.
            if (_GhostCarObj != null)
                GameObject.DestroyImmediate(_GhostCarObj);

            string objName = "GhostCarBasic";
            if (_GhostType == GhostType.Advanced)
            {
                objName = "GhostCarAdvanced";
            }
            else if(_GhostType == GhostType.Leaderboard)
            {
                objName = "GhostCarLB";
            }

            if (objectNameOverride != null)
                objName = objectNameOverride;

            _GhostCarObj = new GameObject(objName);

            // A full car is instantiated only to copy its sprite renderer settings and skin
            // sprite, and it is destroyed at the end of this method.
            GameObject carObj = GameObject.Instantiate(_CarsListPrefab.getCarById(carId));
            CarController carController = carObj.GetComponent<CarController>();

            SpriteRenderer carSprite = carController.getSpriteRenderer();
            _GhostSpriteRenderer = SMUtils.AddComponent<SpriteRenderer>(_GhostCarObj, carSprite);

            BoxCollider2D bc2D = _GhostCarObj.gameObject.AddComponent<BoxCollider2D>();
            bc2D.isTrigger = true;
            bc2D.tag = "Ghost";
            _GhostCarObj.gameObject.layer = PhysicsLayers.GHOST;

            if (ghostSprite != null)
            {
                _GhostSpriteRenderer.sprite = ghostSprite;
            }
            else
            {
                int index = CarConfig.getInstance().getCarData(carId).getSkinIndex(_GhostToPlay.getSkinId());
                _GhostSpriteRenderer.sprite = carObj.GetComponent<CarModel>().getStraightSprite(index);
            }

            _GhostSpriteRenderer.sortingLayerID = carSprite.sortingLayerID;
            _GhostSpriteRenderer.sortingLayerName = carSprite.sortingLayerName;
            // One below the player car's order draws the ghost behind it. The shadow uses two
            // below, so it sits behind the ghost.
            _GhostSpriteRenderer.sortingOrder = carSprite.sortingOrder - 1;

            // The world scale is copied because the ghost object has no parent.
            _GhostCarObj.transform.localScale = carSprite.transform.lossyScale;
            _GhostCarObj.transform.rotation = carRotation;

            // The shadow is built only when no name override is given.
            if (string.IsNullOrEmpty(objectNameOverride))
            {
                if (_GhostCarShadowObj != null)
                    GameObject.DestroyImmediate(_GhostCarShadowObj);

                _GhostCarShadowObj = new GameObject("GhostCarShadow");
                _GhostShadowSpriteRenderer = SMUtils.AddComponent<SpriteRenderer>(_GhostCarShadowObj, carSprite);

                if (ghostSprite != null)
                {
                    _GhostShadowSpriteRenderer.sprite = ghostSprite;
                }
                else
                {
                    int index = CarConfig.getInstance().getCarData(carId).getSkinIndex(_GhostToPlay.getSkinId());
                    _GhostShadowSpriteRenderer.sprite = carObj.GetComponent<CarModel>().getStraightSprite(index);
                }

                _GhostShadowSpriteRenderer.sortingLayerID = carSprite.sortingLayerID;
                _GhostShadowSpriteRenderer.sortingLayerName = carSprite.sortingLayerName;
                _GhostShadowSpriteRenderer.sortingOrder = carSprite.sortingOrder - 2;

                _GhostShadowSpriteRenderer.color = new Color(0, 0, 0, SHADOW_ALPHA);

                updateGhostCarShadow();
            }


            // The first pass runs with _GhostOffset at 0, so the ghost lands exactly on its
            // recorded first position, which the offset below is measured from. initialising =
            // true keeps the tween paused.
            updateGhostInterpolate2(0, 0, true);



            // For example, a grid lane x of 1.0 and a recorded start x of 0.6 give an offset of
            // 0.4, so the ghost is drawn at 1.0 and then slides back to 0.6.
            _StartOffset = CoreGameController.getInstance().getCarPosFromGridPos(_GridPos).x - _GhostCarObj.transform.position.x;
            SetStartOffset();
            // The second pass places the ghost again with the new offset applied.
            updateGhostInterpolate2(0, 0, true);


            // Resets the cursor so that the first updateGhostInterpolateFixed call reads events 0
            // and 1.
            _GhostToPlay.setEventIndex(0);
            GameObject.DestroyImmediate(carObj);
        }
    }

    /// <summary>
    /// Places the shadow 0.08 units below the ghost with the same scale and rotation. The Retarded
    /// type gets no shadow update.
    /// </summary>
    void updateGhostCarShadow()
    {
        if(_GhostType != GhostType.Retarded)
        {
            _GhostCarShadowObj.transform.position = new Vector3(_GhostCarObj.transform.position.x, 
                                                                _GhostCarObj.transform.position.y - 0.08f, 
                                                                _GhostCarObj.transform.position.z);

            _GhostCarShadowObj.transform.localScale = _GhostCarObj.transform.localScale;
            _GhostCarShadowObj.transform.rotation = _GhostCarObj.transform.rotation;
        }
    }

    /// <summary>
    /// An existing recording is reused through reset, which gives it new lists, so a Ghost obtained
    /// earlier from getGhostToSave is emptied too.
    /// </summary>
    public void initGhostToSave(string carId, CarConfig.SkinIds skinId, CoreGameController.GridPos gridPos)
    {
        _RecordFreqFrameCounter = 0;

        if(_GhostToSave == null)
        {
            _GhostToSave = new Ghost(carId, skinId, TEMP_GLOBAL_GHOST_USE_FULL_PRECISION);
            _GhostToSave._KeyframeFrequency = TEMP_GLOBAL_GHOST_KEYFRAMEFREQ;
        }
        else
        {
            _GhostToSave.reset(carId, skinId, TEMP_GLOBAL_GHOST_USE_FULL_PRECISION);
        }

        _GhostToSave._StartPosLeft = gridPos == CoreGameController.GridPos.Left;
    }

    public Ghost getGhostToPlay()
    {
        return _GhostToPlay;
    }

    public Ghost getGhostToSave()
    {
        return _GhostToSave;
    }

    public void recordGhostEvent(Transform carTransform, float time)
    {
        _GhostToSave.recordGhostEvent(carTransform, time);
    }

    public void recordGhostFinalTime(float time)
    {
        _GhostToSave._GhostTime = time;
    }

    public float getPlayedGhostTime()
    {
        // Returns MaxValue when no ghost is playing, so any real time compares lower.
        return (_GhostToPlay != null ? _GhostToPlay._GhostTime : float.MaxValue);
    }

    /// <summary>
    /// frameCount / frequency picks the segment. With frequency 8, frameCount 19 and delta 0.01,
    /// the segment is 2 to 3, playTime is 3 × 0.02 + 0.01 = 0.07 out of 0.16, and the progress is
    /// 0.4375. Only x and y are set here, since GetPosAtEvent drops the rotation. Once the next
    /// event is missing, the ghost stays where it last was.
    /// </summary>
    void updateGhostInterpolate2(int frameCount, float delta, bool initialising)
    {
        int ghostPositionIndex = frameCount / _GhostToPlay._KeyframeFrequency;
        int nextPositionIndex = ghostPositionIndex + 1;

        if(_GhostToPlay.eventAvailableAtIndex(nextPositionIndex))
        {
            float ghostPlaybackTime = _GhostToPlay._KeyframeFrequency * 0.02f;
            float playTime = ((float)(frameCount % _GhostToPlay._KeyframeFrequency) * 0.02f) + delta;
            float ghostCurrentProgress =  playTime / ghostPlaybackTime;

            Vector3 a = _GhostToPlay.GetPosAtEvent(ghostPositionIndex);
            Vector3 b = _GhostToPlay.GetPosAtEvent(nextPositionIndex);

            _GhostCarObj.transform.position = Vector3.Lerp(a, b, ghostCurrentProgress);

            float f = _GhostCarObj.transform.position.x + _GhostOffset;
            _GhostCarObj.transform.position = new Vector3(f, _GhostCarObj.transform.position.y, _GhostCarObj.transform.position.z);

            updateGhostCarShadow();
        }

        // The tween starts on the first runtime call after init, so the lane offset begins
        // shrinking when playback starts.
        if(_Tween != null)
        if(!_Tween.IsPlaying() && !initialising)
        {
            _Tween.Play();
        }
    }

    /// <summary>
    /// Meant to run once per fixed step. With frequency 8 it records on counter values 0, 8, 16 and
    /// so on, then advances the playback by one step.
    /// </summary>
    public void manualFixedUpdate(Transform carTransform, float time)
    {
        if(_GhostToSave != null)
        {
            if (_RecordFreqFrameCounter % GetGhostKeyFrameFreq() == 0)
            {
                recordGhostEvent(carTransform, time);
            }

            _RecordFreqFrameCounter++;
        }

        if(_GhostToPlay != null)
        {
            updateGhostInterpolateFixed(_PlayFreqFrameCounter);
            updateGhostVisibility(_PlayFreqFrameCounter);

            UpdateGhostAlpha(carTransform.position);

            _PlayFreqFrameCounter++;

            // Completion is reported with true here, unlike the goal checkpoint's false.
            if(_GhostToPlayFinishedLevel == false && time >= _GhostToPlay._GhostTime)
            {
                _GhostToPlayFinishedLevel = true;
                CoreGameController.getInstance().doLevelComplete(true);
            }
        }
    }

    /// <summary>
    /// Per-frame driver. For example, 0.05 seconds elapsed gives frame 2 with about 0.01 seconds
    /// carried into the interpolation.
    /// </summary>
    public void ManualUpdate()
    {
        if (_GhostToPlay != null)
        {
            _TotalElapsedTime += Time.deltaTime;
            int frameCount = (int)(_TotalElapsedTime / FIXED_FRAME_TIME);

            double delta = _TotalElapsedTime % FIXED_FRAME_TIME;

            updateGhostInterpolate2(frameCount, (float)delta, false);
        }
    }

    /// <summary>
    /// Below 2 units, the ghost's alpha runs from 0.5 up to 1 and the shadow's from 0 up to 0.5. A
    /// distance of 1 gives 0.75 and 0.25. At 2 units or more the values are 1 and SHADOW_ALPHA,
    /// which matches the near formula at the boundary.
    /// </summary>
    void UpdateGhostAlpha(Vector3 carPos)
    {
        if(_GhostType != GhostType.Retarded)
        {
            float d = (_LastGhostToCarDistance = Vector3.Distance(_GhostCarObj.transform.position, carPos));

            if(d < 2f)
            {
                _GhostSpriteRenderer.color = new Color(_GhostSpriteRenderer.color.r, _GhostSpriteRenderer.color.g, _GhostSpriteRenderer.color.b, 0.5f + (d / 4f));
                _GhostShadowSpriteRenderer.color = new Color(0, 0, 0, (d / 4));
            }
            else
            {
                _GhostSpriteRenderer.color = new Color(_GhostSpriteRenderer.color.r, _GhostSpriteRenderer.color.g, _GhostSpriteRenderer.color.b, 1f);
                _GhostShadowSpriteRenderer.color = new Color(0, 0, 0, SHADOW_ALPHA);
            }
        }
    }

    public int GetGhostKeyFrameFreq()
    {
        return TEMP_GLOBAL_GHOST_KEYFRAMEFREQ;
    }

    public bool UseFullPrecision()
    {
        return TEMP_GLOBAL_GHOST_USE_FULL_PRECISION;
    }



    /// <summary>
    /// Stamps the change with the recording frame counter.
    /// </summary>
    public void recordGhostVisibilityChange()
    {
        // Does nothing when no recording is active.
        if (_GhostToSave != null)
            _GhostToSave.recordVisibilityFrameChange(_RecordFreqFrameCounter);
    }

    void updateGhostVisibility(int frame)
    {
        // A toggle frame hides a visible ghost at once, or marks a hidden ghost to reappear at the
        // next keyframe.
        if (_GhostType != GhostType.Retarded && _GhostToPlay._ToggleVisibilityFrame.Contains(frame))
        {
            if (_GhostSpriteRenderer.enabled)
            {
                _GhostSpriteRenderer.enabled = false;
                _GhostShadowSpriteRenderer.enabled = false;
            }
            else
            {
                _MakeVisibleNextKeyframe = true;
            }
        }
    }

    /// <summary>
    /// Frame 0 loads the first two keyframes, and each later multiple of the frequency shifts the
    /// pair forward by one event. When no events remain, _GhostPlayFinished stops any further
    /// rotation updates.
    /// </summary>
    void updateGhostInterpolateFixed(int frameCount)
    {
        if (frameCount == 0)
        {
            _GhostPosPrev = _GhostToPlay.getNextEvent(true);
            _GhostPosNext = _GhostToPlay.getNextEvent(true);
        }
        else if (frameCount % _GhostToPlay._KeyframeFrequency == 0)
        {
            if (_MakeVisibleNextKeyframe)
            {
                _MakeVisibleNextKeyframe = false;
                _GhostSpriteRenderer.enabled = true;                
                _GhostShadowSpriteRenderer.enabled = true;
            }

            if (_GhostToPlay.eventAvailable())
            {
                _GhostPosPrev = _GhostPosNext;
                _GhostPosNext = _GhostToPlay.getNextEvent(true);
            }
            else
            {
                _GhostPlayFinished = true;
            }
        }

        if (_GhostPlayFinished == false)
        {
            // For example, frequency 8 and frame 12 give t = 0.5. LerpAngle takes the short way
            // round, so 350 to 10 degrees passes through 0.
            float t = (float)(frameCount % _GhostToPlay._KeyframeFrequency) / (float)_GhostToPlay._KeyframeFrequency;

            Vector3 ghostPos = Vector3.Lerp(_GhostPosPrev, _GhostPosNext, t);
            float ghostRot = Mathf.LerpAngle(_GhostPosPrev.z, _GhostPosNext.z, t);
            _GhostCarObj.transform.rotation = Quaternion.Euler(new Vector3(0, 0, ghostRot));
            ghostPos.z = 0f;
        }
    }

    public Vector3 getGhostPosition()
    {
        if(_GhostToPlay != null && _GhostCarObj != null)
        {
            return _GhostCarObj.transform.position;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Basic and Advanced use fixed text ids and pictures from CoreGameController. Leaderboard
    /// shows the row's name at once and fills the picture later, when the async load calls back.
    /// Other types, and Leaderboard without a row, keep the previous name and picture.
    /// </summary>
    public void setGhostProfileData(LeaderboardRow lbRow)
    {
        if(_GhostType == GhostType.Basic)
        {
            _GhostProfileName = MasterText.GetText(143, string.Empty, string.Empty, string.Empty);
            _GhostProfilePic = CoreGameController.getInstance()._BasicGhostProfilePic;
        }
        else if(_GhostType == GhostType.Advanced)
        {
            _GhostProfileName = MasterText.GetText(144, string.Empty, string.Empty, string.Empty);
            _GhostProfilePic = CoreGameController.getInstance()._AdvancedGhostProficPic;
        }
        else if(_GhostType == GhostType.Leaderboard)
        {
            if(lbRow != null)
            {
                _GhostProfilePic = null;
                _GhostProfileName = lbRow._UserName;

                Action<Texture2D> profilePicLoadAction = delegate (Texture2D texture)
                {
                    if(this != null)
                    {
                        // Uses the whole texture with a centred pivot.
                        _GhostProfilePic = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    }
                };

                SocialHelper.LoadPictureFromRow(lbRow, profilePicLoadAction);
            }
        }
    }

    public string getGhostName()
    {
        return _GhostProfileName;
    }

    public Sprite getGhostProfilePic()
    {
        return _GhostProfilePic;
    }

    public GhostType getGhostType()
    {
        return _GhostType;
    }

    public CoreGameController.GridPos getGhostGridPos()
    {
        return _GridPos;
    }

    public bool isEasyGhost()
    {
        return _GhostType == GhostType.Basic;
    }

    public bool isHardGhost()
    {
        return _GhostType == GhostType.Advanced;
    }
}
