using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// Builders of the level scenes (one per level id in LevelsConfig) and the car prefabs, doing what
/// each level's scene file did: CoreGameController and the controllers it looks up on its own
/// object, the level's LevelMetadata, cameras, cars and ghosts, and the plainest track: a straight
/// road up the y axis with a Start line and a Goal line, a few pickups and a wall to crash into,
/// and no scenery.
/// </summary>
public static class Levels
{
    /// <summary>The track: the car starts at the origin facing +y, the road runs along y.</summary>
    public const float START_Y = 1.5f;
    public const float GOAL_Y = 60f;
    /// <summary>The tutorial's track is longer: the race stops at each tutorial step.</summary>
    public const float TUTORIAL_GOAL_Y = 100f;
    public const float ROAD_HALF_WIDTH = 4f;
    /// <summary>
    /// Pickups up the player's lane (x 0): coins, then a sequence of nitros close enough to be driven through within
    /// the sequence interval, which with its bonus fills the boost meter; a wall off the road's left edge.
    /// </summary>
    public static readonly float[] COIN_YS = { 12f, 14f, 16f };
    public static readonly float[] NITRO_YS = { 18f, 19f, 20f, 21f, 22f, 23f };
    public const int NITRO_SEQUENCE_ID = 0;
    public const float WALL_X = -7f;

    /// <summary>The level's ghosts: top speed and time to it (units/s, s).</summary>
    public const float EASY_GHOST_SPEED = 5f;
    public const float HARD_GHOST_SPEED = 11f;
    public const float GHOST_ACCEL_TIME = 1f;
    public const float GHOST_FRAME_TIME = 0.02f;

    /// <summary>The tutorial level's trigger boxes: stage and y.</summary>
    private static readonly object[][] TUTORIAL_BOXES =
    {
        new object[] { TutorialController.TutorialStage.TapLeft, 10f },
        new object[] { TutorialController.TutorialStage.TapRight, 55f },
        new object[] { TutorialController.TutorialStage.HoldRight, 65f },
        new object[] { TutorialController.TutorialStage.BoostPickup, 75f },
        new object[] { TutorialController.TutorialStage.ActivateBoost, 85f },
    };

    private static GameObject _CarsList;
    private static GameObject _MainCameraPrefab;
    private static GameObject _MiniMapCameraPrefab;
    private static GameObject _SkidTrailPrefab;
    private static GameObject _ComicTextPrefab;
    private static GameObject _CrashComicTextPrefab;
    private static GameObject _MagnetEffectPrefab;
    private static Sprite _Blank;

    public static void Register()
    {
        foreach (LevelData level in Scenes.Data<List<LevelData>>("LevelsConfig.json"))
        {
            string id = level._LevelSceneId;
            Engine.RegisterScene(id, () => BuildLevel(id));
        }
    }

    private static void BuildLevel(string levelId)
    {
        MakePrefabs();
        Scenes.AddScreenPrefabs(false, "Ingame");
        Scenes.Add<ScreenshotSingleton>("ScreenshotSingleton");
        Scenes.AddEffectsManager();
        Scenes.Add<InGameEffectsManager>("InGameEffectsManager")._MagnetEffectPrefab = _MagnetEffectPrefab;

        LevelMetadata metadata = BuildTrack(levelId == Config.FIRST_LEVEL_ID);

        // The controller's object wakes last, with everything it looks up in place.
        GameObject game = new GameObject("CoreGameController");
        game.SetActive(false);
        game.AddComponent<DestructiblesController>();
        game.AddComponent<BoosterController>()._CoinSprites = new List<Sprite> { _Blank };
        game.AddComponent<CheckpointController>();
        SkidTrailController skids = game.AddComponent<SkidTrailController>();
        skids._SkidTrailRoadObject = skids._SkidTrailDirtRoadObject = skids._SkidTrailOffroadObject = skids._SkidTrailIceObject = _SkidTrailPrefab;
        skids._SkidTrailWaterObject = skids._SkidTrailOilObject = skids._SkidTrailSwampObject = skids._SkidTrailMudObject = _SkidTrailPrefab;
        TutorialController tutorial = game.AddComponent<TutorialController>();
        tutorial._TutorialBoxs = Array.ConvertAll(GameObject.FindGameObjectsWithTag(Tags.TUTORIAL), b => b.GetComponent<BoxCollider2D>());
        ComicTextController comics = game.AddComponent<ComicTextController>();
        comics._WaterImpactTextPrefab = comics._MudImpactTextPrefab = comics._OilImpactTextPrefab = _ComicTextPrefab;
        comics._SwampImpactTextPrefab = comics._SkidComicTextPrefab = _ComicTextPrefab;
        comics._CrashComicTextPrefab = _CrashComicTextPrefab;
        game.AddComponent<FreeRacingScreenshotController>();
        CoreGameController core = game.AddComponent<CoreGameController>();
        core._LevelOutputObject = metadata.gameObject;
        core._CarsListPrefabObject = _CarsList;
        core._MainGameCameraPrefab = _MainCameraPrefab;
        core._MiniMapCameraPrefab = _MiniMapCameraPrefab;
        // Set in Awake from Camera.main; given here so the field fill adds no stray controller.
        core._CameraController = _MainCameraPrefab.GetComponent<InGameCameraController>();
        game.SetActive(true);
    }

    /// <summary>
    /// The level object: LevelMetadata with the start position, level rect, respawn points and
    /// ghosts, and the track under it: the road, off-road strips either side, the Start, midway
    /// Checkpoint and Goal lines (tagged as LevelMetadata.setCheckpoints finds them), the pickups,
    /// the wall and the tutorial triggers.
    /// </summary>
    private static LevelMetadata BuildTrack(bool tutorial)
    {
        float goalY = tutorial ? TUTORIAL_GOAL_Y : GOAL_Y;
        GameObject level = new GameObject("Level");
        Child(level, "Road", Tags.BOUNDARY, PhysicsLayers.DEFAULT, 0f, goalY / 2, ROAD_HALF_WIDTH * 2, goalY + 80f);
        Child(level, "TrackEdgeLeft", Tags.TRACK_EDGE, PhysicsLayers.TRACK_EDGE, -ROAD_HALF_WIDTH - 50f, goalY / 2, 100f, goalY + 80f);
        Child(level, "TrackEdgeRight", Tags.TRACK_EDGE, PhysicsLayers.TRACK_EDGE, ROAD_HALF_WIDTH + 50f, goalY / 2, 100f, goalY + 80f);
        Line(level, "Start", Tags.START, START_Y);
        Line(level, "Checkpoint", Tags.CHECKPOINT, goalY / 2);
        Line(level, "Goal", Tags.GOAL, goalY);
        foreach (float y in COIN_YS)
        {
            Pickup(level, BoosterController.BOOST_COIN, y);
        }
        foreach (float y in NITRO_YS)
        {
            Pickup(level, BoosterController.BOOST_NITRO, y)._SequenceId = NITRO_SEQUENCE_ID;
        }
        Child(level, "Wall", Tags.NON_DESTRUCTIBLE, PhysicsLayers.DEFAULT, WALL_X, goalY / 2, 1f, goalY).isTrigger = false;
        if (tutorial)
        {
            foreach (object[] box in TUTORIAL_BOXES)
            {
                Child(level, "Tutorial" + box[0], Tags.TUTORIAL, PhysicsLayers.DEFAULT, 0f, (float)box[1], 200f, 1f)
                    .gameObject.AddComponent<TutorialBox>()._Stage = (TutorialController.TutorialStage)box[0];
            }
        }

        LevelMetadata metadata = level.AddComponent<LevelMetadata>();
        metadata._LevelAudioHolder = Scenes.Clips(level.AddComponent<AudioHolder>(), "Level");
        metadata._TutorialLevel = tutorial;
        metadata.setCarData(Vector3.zero, Quaternion.identity);
        metadata.setLevelRect(new SMRect(-60f, -20f, 60f, goalY + 60f));
        metadata.setMiniMapScale(Vector3.one);
        metadata._SkidColor = new Color(0f, 0f, 0f, 0.5f);
        metadata._GhostDataEasy = GhostData(Config.CAR_LIST[0], CoreGameController.START_POS_RIGHT_OFFSET_X, EASY_GHOST_SPEED, goalY, out metadata._BasicStarTime);
        metadata._GhostDataHard = GhostData(Config.CAR_LIST[1], CoreGameController.START_POS_RIGHT_OFFSET_X * 2, HARD_GHOST_SPEED, goalY, out metadata._AdvanceStarTime);

        // Respawn points: a chain of vertices up the middle of the road, every 10 units.
        SpawnVertex root = null;
        for (float y = goalY + 40f; y >= 0f; y -= 10f)
        {
            SpawnVertex vertex = new SpawnVertex();
            vertex._Vert = new SMPoint(0f, y);
            vertex._RejoinVert = SMPoint.fromVector2(SpawnVertex.IGNORE_VERTEX);
            vertex._ChildVerts = root == null ? new List<SpawnVertex>() : new List<SpawnVertex> { root };
            root = vertex;
        }
        metadata.setRootSpawnVertex(root);
        return metadata;
    }

    /// <summary>A trigger box under the level object, tagged and layered as the car's code checks.</summary>
    private static BoxCollider2D Child(GameObject parent, string name, string tag, int layer, float x, float y, float width, float height)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = new Vector3(x, y, 0f);
        child.tag = tag;
        child.layer = layer;
        BoxCollider2D box = child.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(width, height);
        return box;
    }

    /// <summary>A checkpoint line across the whole level at y.</summary>
    private static void Line(GameObject parent, string name, string tag, float y)
    {
        Child(parent, name, tag, PhysicsLayers.DEFAULT, 0f, y, 120f, 1f).gameObject.AddComponent<Checkpoint>()._CheckpointID = name;
    }

    /// <summary>A pickup (BoosterItem, found by its tag) in the player's lane at y.</summary>
    private static BoosterItem Pickup(GameObject parent, string id, float y)
    {
        GameObject item = Child(parent, id, Tags.BOOSTER, PhysicsLayers.DEFAULT, 0f, y, 0.5f, 0.5f).gameObject;
        item.AddComponent<SpriteRenderer>().sprite = _Blank;
        BoosterItem booster = item.AddComponent<BoosterItem>();
        booster._Id = id;
        return booster;
    }

    /// <summary>
    /// A level ghost as the game saves one (Ghost, BinaryFormatter): a car driving straight up its
    /// grid slot, speeding up to a steady speed, a keyframe every 8 fixed frames, on past the goal.
    /// Its time is when it crosses the goal.
    /// </summary>
    private static TextAsset GhostData(string carId, float x, float speed, float goalY, out float goalTime)
    {
        Ghost ghost = new Ghost(carId, CarConfig.SkinIds.None, true);
        ghost._KeyframeFrequency = GhostController.TEMP_GLOBAL_GHOST_KEYFRAMEFREQ;
        goalTime = 0f;
        float y = 0f;
        float v = 0f;
        for (int frame = 0; y < goalY + 40f; frame++)
        {
            if (frame % ghost._KeyframeFrequency == 0)
            {
                ghost._GhostPositionFull.AddRange(new[] { x, y, 0f });
            }
            v = Mathf.Min(speed, v + speed / GHOST_ACCEL_TIME * GHOST_FRAME_TIME);
            y += v * GHOST_FRAME_TIME;
            if (goalTime == 0f && y >= goalY)
            {
                goalTime = (float)Math.Round((frame + 1) * GHOST_FRAME_TIME, 3);
            }
        }
        ghost._GhostTime = goalTime;
        MemoryStream stream = new MemoryStream();
        new BinaryFormatter().Serialize(stream, ghost);
        // The engine stand-in makes a TextAsset of raw bytes (a .bytes file) only inside itself.
        return (TextAsset)Activator.CreateInstance(typeof(TextAsset), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { stream.ToArray() }, null);
    }

    /// <summary>The prefabs the level scenes share, made once: templates that survive scene loads.</summary>
    private static void MakePrefabs()
    {
        if (_CarsList != null)
        {
            return;
        }
        _Blank = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));

        _MainCameraPrefab = Engine.CreatePrefab("MainGameCamera");
        _MainCameraPrefab.tag = "MainCamera";
        Camera camera = _MainCameraPrefab.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 8f;
        _MainCameraPrefab.AddComponent<InGameCameraController>();

        _MiniMapCameraPrefab = Engine.CreatePrefab("MiniMapCamera");
        camera = _MiniMapCameraPrefab.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 30f;
        _MiniMapCameraPrefab.AddComponent<MiniMapCameraController>();

        _SkidTrailPrefab = Engine.CreatePrefab("SkidTrail");
        _SkidTrailPrefab.AddComponent<TrailRenderer>();

        _ComicTextPrefab = ComicTextPrefab("ComicText");
        _CrashComicTextPrefab = Engine.CreatePrefab("CrashComicText");
        ComicTextPrefab("SubText").transform.SetParent(_CrashComicTextPrefab.transform, false);
        _CrashComicTextPrefab.AddComponent<SpriteRenderer>();
        _CrashComicTextPrefab.AddComponent<Animator>();
        _CrashComicTextPrefab.AddComponent<ComicText>();

        _MagnetEffectPrefab = Engine.CreatePrefab("MagnetEffect");
        _MagnetEffectPrefab.AddComponent<SpriteRenderer>().sprite = _Blank;

        _CarsList = Engine.CreatePrefab("CarsList");
        _CarsList.AddComponent<CarsListPrefab>()._Cars = Config.CAR_LIST.ConvertAll(CarPrefab).ToArray();
    }

    private static GameObject ComicTextPrefab(string name)
    {
        GameObject prefab = Engine.CreatePrefab(name);
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<ComicText>();
        return prefab;
    }

    /// <summary>
    /// A car: the body (Rigidbody2D, a box collider tagged Car on the car layer, the parent
    /// animator, the car's AudioHolder), CarModel with one skin per CarConfig skin id, and
    /// CarController with the child objects it uses: the sprite and its shadow, the two wheels and
    /// the particle controller.
    /// </summary>
    private static GameObject CarPrefab(string carId)
    {
        GameObject car = Engine.CreatePrefab(carId);
        car.tag = Tags.CAR;
        car.layer = PhysicsLayers.CAR;
        GameObject sprite = NewChild(car, "CarSprite", 0f, 0f);
        sprite.AddComponent<SpriteRenderer>().sortingLayerName = SortingOrderConfig.SORTING_LAYER_CAR;
        GameObject shadow = NewChild(car, "CarShadow", 0f, -CarController.SHADOW_OFFSET_Y);
        shadow.AddComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0.5f);
        GameObject leftWheel = NewChild(car, "LeftWheel", -0.25f, -0.4f);
        GameObject rightWheel = NewChild(car, "RightWheel", 0.25f, -0.4f);
        ParticleController particles = ParticlesChild(car);

        Rigidbody2D body = car.AddComponent<Rigidbody2D>();
        body.gravityScale = 0f;
        body.mass = 1f;
        body.drag = 0.5f;
        body.angularDrag = 5f;
        car.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 1f);
        Animator animator = car.AddComponent<Animator>();
        // Before CarController: its Awake registers the holder, which has woken by then.
        AudioHolder audio = Scenes.Clips(car.AddComponent<AudioHolder>(), "Car");

        CarModel model = car.AddComponent<CarModel>();
        model._CarID = carId;
        model._ShowroomSprite = _Blank;
        model._Skins = CarConfig.getInstance().getCarData(carId)._SkinIds.ConvertAll(id => new SkinData
        {
            _SkinId = id, _SkinName = id.ToString(), _StraightSprite = _Blank, _LeftSprite = _Blank, _RightSprite = _Blank,
        });

        CarController controller = car.AddComponent<CarController>();
        controller._CarSprite = sprite.transform;
        controller._CarShadowTrans = shadow.transform;
        controller._CarParentAnimator = animator;
        controller._LeftWheelObject = leftWheel;
        controller._RightWheelObject = rightWheel;
        controller._ParticleController = particles;
        controller._Audioholder = audio;
        return car;
    }

    /// <summary>
    /// The car's particle controller: each particle system field its own child with a renderer,
    /// the kick-out systems with their ParticleKickOut, and the spray sprites.
    /// </summary>
    private static ParticleController ParticlesChild(GameObject car)
    {
        GameObject holder = NewChild(car, "Particles", 0f, 0f);
        Dictionary<string, ParticleSystem> systems = new Dictionary<string, ParticleSystem>();
        foreach (string name in new[] { "Dust", "Snow", "Leaf", "LeafPile", "SkidLeft", "SkidRight", "OilImpact", "OilL", "OilR",
                                        "WaterImpact", "WaterL", "WaterR", "MuckImpact", "MuckL", "MuckR", "Ice" })
        {
            GameObject child = NewChild(holder, name, 0f, 0f);
            ParticleSystem system = child.AddComponent<ParticleSystem>();
            child.AddComponent<ParticleSystemRenderer>();
            if (name == "Dust" || name == "Snow" || name.StartsWith("Leaf") || name.StartsWith("Skid"))
            {
                child.AddComponent<ParticleKickOut>()._LeafColors = new Color[0];
            }
            systems[name] = system;
        }
        GameObject bowWave = NewChild(holder, "WaterBowWave", 0f, 0.5f);
        GameObject sprayL = NewChild(holder, "SprayL", -0.25f, -0.4f);
        GameObject sprayR = NewChild(holder, "SprayR", 0.25f, -0.4f);
        foreach (GameObject spray in new[] { bowWave, sprayL, sprayR })
        {
            spray.AddComponent<SpriteRenderer>().sprite = _Blank;
        }

        ParticleController particles = holder.AddComponent<ParticleController>();
        particles._ParticleDust = systems["Dust"];
        particles._ParticleSnow = systems["Snow"];
        particles._ParticleLeaf = systems["Leaf"];
        particles._ParticleLeafPile = systems["LeafPile"];
        particles._ParticleSkidLeft = systems["SkidLeft"];
        particles._ParticleSkidRight = systems["SkidRight"];
        particles._ParticleOilImpact = systems["OilImpact"];
        particles._ParticleOilL = systems["OilL"];
        particles._ParticleOilR = systems["OilR"];
        particles._ParticleWaterImpact = systems["WaterImpact"];
        particles._ParticleWaterL = systems["WaterL"];
        particles._ParticleWaterR = systems["WaterR"];
        particles._ParticleMuckImpact = systems["MuckImpact"];
        particles._ParticleMuckL = systems["MuckL"];
        particles._ParticleMuckR = systems["MuckR"];
        particles._ParticleIce = systems["Ice"];
        particles._WaterBowWave = bowWave;
        particles._SprayL = sprayL;
        particles._SprayR = sprayR;
        return particles;
    }

    private static GameObject NewChild(GameObject parent, string name, float x, float y)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = new Vector3(x, y, 0f);
        return child;
    }
}
