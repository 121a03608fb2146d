using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.StandIn;
using WelnoRo;

/// <summary>
/// Builders of the scenes the code loads, doing what Unity's scene files would: the objects each
/// scene holds, with the inspector values the code needs.
/// </summary>
public static partial class Scenes
{
    public const string FIRST_SCENE = "Preloader";

    /// <summary>Each screen id with its screen class and view class (null: the screen has none).</summary>
    private static readonly object[][] SCREENS =
    {
        new object[] { ScreenPrefabs.ID_SPLASH_SCREEN, typeof(SplashScreen), typeof(SplashScreenView) },
        new object[] { ScreenPrefabs.ID_PREGAME_BG, typeof(PregameBgScreen), null },
        new object[] { ScreenPrefabs.ID_MAIN_MENU, typeof(MainMenuScreen), typeof(MainMenuScreenView) },
        new object[] { ScreenPrefabs.ID_AREA_SELECT, typeof(AreaSelectScreen), typeof(AreaSelectScreenView) },
        new object[] { ScreenPrefabs.ID_TRACK_SELECT, typeof(TrackSelectScreen), typeof(TrackSelectScreenView) },
        new object[] { ScreenPrefabs.ID_TIER_SELECT, typeof(TierSelectScreen), typeof(TierSelectScreenView) },
        new object[] { ScreenPrefabs.ID_HUD, typeof(HUDScreen), typeof(HUDScreenView) },
        new object[] { ScreenPrefabs.ID_CAR_SELECT, typeof(CarSelectScreen), typeof(CarSelectScreenView) },
        new object[] { ScreenPrefabs.ID_GAME_OVER, typeof(GameOverScreen), typeof(GameOverScreenView) },
        new object[] { ScreenPrefabs.ID_PAUSE, typeof(PauseScreen), typeof(PauseScreenView) },
        new object[] { ScreenPrefabs.ID_LOGIN_OPTIONS, typeof(LoginOptionsScreen), typeof(LoginOptionsScreenView) },
        new object[] { ScreenPrefabs.ID_LOADING, typeof(LoadingScreen), null },
        new object[] { ScreenPrefabs.ID_CURRENCY_SHOP, typeof(CurrencyShopScreen), typeof(CurrencyShopScreenView) },
        new object[] { ScreenPrefabs.ID_SHOP_UPSELL, typeof(ShopUpsellScreen), typeof(ShopUpsellScreenView) },
        new object[] { ScreenPrefabs.ID_RATE_GAME, typeof(RateGameScreen), null },
        new object[] { ScreenPrefabs.ID_FB_LIKE, typeof(FacebookLikeScreen), null },
        new object[] { ScreenPrefabs.ID_TUTORIAL, typeof(TutorialScreen), null },
        new object[] { ScreenPrefabs.ID_LEADERBOARD, typeof(LeaderboardScreen), typeof(LeaderboardScreenView) },
        new object[] { ScreenPrefabs.ID_OPTIONS, typeof(OptionsScreen), typeof(OptionsScreenView) },
        new object[] { ScreenPrefabs.ID_DEBUG, typeof(DebugScreen), typeof(DebugScreenView) },
        new object[] { ScreenPrefabs.ID_CREDITS, typeof(CreditsScreen), null },
        new object[] { ScreenPrefabs.ID_AGENT_OFFER, typeof(AgentOfferScreen), typeof(AgentOfferScreenView) },
        new object[] { ScreenPrefabs.ID_MAX_CAR_SPECIAL_OFFER, typeof(MaxCarSpecialOfferScreen), typeof(MaxCarSpecialOfferScreenView) },
        new object[] { ScreenPrefabs.ID_REWARD_COMPLETE, typeof(RewardCompleteScreen), typeof(RewardCompleteScreenView) },
        new object[] { ScreenPrefabs.ID_POPUP, typeof(PopupScreen), typeof(PopupScreenView) },
        new object[] { ScreenPrefabs.ID_ERROR_POPUP, typeof(PopupScreen), typeof(PopupScreenView) },
        new object[] { ScreenPrefabs.ID_LOADING_POPUP, typeof(PopupScreen), typeof(PopupScreenView) },
        new object[] { ScreenPrefabs.ID_AREA_COMPLETE, typeof(AreaCompleteScreen), null },
        new object[] { ScreenPrefabs.ID_CAR_UPGRADE_INFO, typeof(CarUpgradeInfoScreen), null },
        new object[] { ScreenPrefabs.ID_CARD_SELECT, typeof(CardSelectScreen), typeof(CardSelectScreenView) },
        new object[] { ScreenPrefabs.ID_SHARE, typeof(ShareScreen), typeof(ShareScreenView) },
        // Nothing pushes ID_CHEATS and no class is its screen: a plain screen keeps the field set.
        new object[] { ScreenPrefabs.ID_CHEATS, typeof(SMScreen), null },
    };

    /// <summary>The ScreenPrefabs field that holds each screen id's prefab.</summary>
    private static readonly Dictionary<string, string> FIELDS = new Dictionary<string, string>
    {
        { ScreenPrefabs.ID_SPLASH_SCREEN, "_ScreenSplashScreen" }, { ScreenPrefabs.ID_PREGAME_BG, "_ScreenPregameBg" },
        { ScreenPrefabs.ID_MAIN_MENU, "_ScreenMainMenu" }, { ScreenPrefabs.ID_AREA_SELECT, "_ScreenAreaSelect" },
        { ScreenPrefabs.ID_TRACK_SELECT, "_ScreenTrackSelect" }, { ScreenPrefabs.ID_TIER_SELECT, "_ScreenTierSelect" },
        { ScreenPrefabs.ID_HUD, "_ScreenHUD" }, { ScreenPrefabs.ID_CAR_SELECT, "_ScreenCarSelect" },
        { ScreenPrefabs.ID_GAME_OVER, "_ScreenGameOver" }, { ScreenPrefabs.ID_PAUSE, "_ScreenPause" },
        { ScreenPrefabs.ID_LOGIN_OPTIONS, "_ScreenLoginOptions" }, { ScreenPrefabs.ID_LOADING, "_ScreenLoading" },
        { ScreenPrefabs.ID_CURRENCY_SHOP, "_ScreenCurrencyShop" }, { ScreenPrefabs.ID_SHOP_UPSELL, "_ScreenShopUpsell" },
        { ScreenPrefabs.ID_RATE_GAME, "_ScreenRateGame" }, { ScreenPrefabs.ID_FB_LIKE, "_ScreenFBLike" },
        { ScreenPrefabs.ID_TUTORIAL, "_ScreenTutorial" }, { ScreenPrefabs.ID_LEADERBOARD, "_ScreenLeaderboard" },
        { ScreenPrefabs.ID_OPTIONS, "_ScreenOptions" }, { ScreenPrefabs.ID_DEBUG, "_ScreenDebug" },
        { ScreenPrefabs.ID_CREDITS, "_ScreenCredits" }, { ScreenPrefabs.ID_AGENT_OFFER, "_ScreenAgentOffer" },
        { ScreenPrefabs.ID_MAX_CAR_SPECIAL_OFFER, "_ScreenMaxCarSpecialOffer" }, { ScreenPrefabs.ID_REWARD_COMPLETE, "_ScreenRewardComplete" },
        { ScreenPrefabs.ID_POPUP, "_ScreenPopup" }, { ScreenPrefabs.ID_ERROR_POPUP, "_ScreenErrorPopup" },
        { ScreenPrefabs.ID_LOADING_POPUP, "_ScreenLoadingPopup" }, { ScreenPrefabs.ID_AREA_COMPLETE, "_ScreenAreaComplete" },
        { ScreenPrefabs.ID_CAR_UPGRADE_INFO, "_ScreenCarUpgradeInfo" }, { ScreenPrefabs.ID_CARD_SELECT, "_ScreenCardSelect" },
        { ScreenPrefabs.ID_SHARE, "_ScreenShare" }, { ScreenPrefabs.ID_CHEATS, "_ScreenCheat" },
    };

    // What a screen's prefab holds beyond its screen and view, by the jobs that need it (start/Screens.*.cs).
    static partial void SetUpRaceScreen(string id, GameObject prefab);
    static partial void SetUpMenuScreen(string id, GameObject prefab);
    static partial void SetUpShopScreen(string id, GameObject prefab);

    private static Dictionary<string, SMScreen> _Prefabs;
    private static GameObject _LoadingWidgetPrefab;
    private static GameObject _SpinningTextPrefab;

    public static void Register()
    {
        Engine.RegisterScene(FIRST_SCENE, BuildFirstScene);
        Engine.RegisterScene(ScreenPrefabs.ID_SCENE_MAIN, BuildMainScene);
        Levels.Register();
    }

    /// <summary>A data file that ships with the game (src/Data), as the scene's inspector held it.</summary>
    public static T Data<T>(string name)
    {
        return JsonConvert.DeserializeObject<T>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name)));
    }

    public static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    private static void BuildFirstScene()
    {
        Add<Defines>("Defines");
        Add<AppManager>("AppManager");
        MasterText masterText = Add<MasterText>("MasterText");
        masterText._MasterTextContainer = masterText.gameObject.AddComponent<FRTextContainer>();
        Add<LevelsConfig>("LevelsConfig").LEVELS_DATA = Data<List<LevelData>>("LevelsConfig.json");
        Add<CarConfig>("CarConfig").CARS_DATA = Data<List<CarData>>("CarConfig.json");
        Clips(Add<AudioHolder>("AudioManager"), "Global").gameObject.AddComponent<AudioManager>();
        Add<ToastyController>("ToastyController");
        Camera camera = Add<Camera>("UICamera");
        camera.gameObject.AddComponent<UICameraController>();
        AddScreenPrefabs(true);
    }

    private static void BuildMainScene()
    {
        Add<MainSceneEntryPoint>("MainSceneEntryPoint");
        AddEffectsManager();
        AddScreenPrefabs(false);
    }

    /// <summary>
    /// The scene's EffectsManager, which the singleton finds before it would make a bare one, with its floating text
    /// prefab (a SpinningTextController on its particle system).
    /// </summary>
    public static void AddEffectsManager()
    {
        if (_SpinningTextPrefab == null)
        {
            _SpinningTextPrefab = Engine.CreatePrefab("SpinningText");
            _SpinningTextPrefab.AddComponent<ParticleSystem>();
            _SpinningTextPrefab.AddComponent<SpinningTextController>().duration = 1f;
        }
        Add<EffectsManager>("EffectsManager")._SpinningTextPrefab = _SpinningTextPrefab;
    }

    /// <summary>
    /// An AudioHolder with the clips of one inspector section ([Header]) of its fields: the others
    /// are left empty, each a clip destroyed at once, which reads as null to the game as a missing
    /// reference does in Unity (and a set field is not filled by the engine).
    /// </summary>
    public static AudioHolder Clips(AudioHolder holder, string section)
    {
        string current = null;
        foreach (System.Reflection.FieldInfo field in typeof(AudioHolder).GetFields())
        {
            HeaderAttribute header = (HeaderAttribute)Attribute.GetCustomAttribute(field, typeof(HeaderAttribute));
            current = header != null ? header.header : current;
            if (field.FieldType == typeof(AudioClip) && current != section)
            {
                AudioClip empty = AudioClip.Create(field.Name, 1, 1, 44100, false);
                UnityEngine.Object.DestroyImmediate(empty);
                field.SetValue(holder, empty);
            }
        }
        return holder;
    }

    /// <summary>A scene's ScreenPrefabs, every screen field given its prefab; its AudioHolder has the scene's clips.</summary>
    public static ScreenPrefabs AddScreenPrefabs(bool preloader, string screens = "Pregame")
    {
        // The AudioHolder wakes before the ScreenPrefabs that registers it.
        AudioHolder audioHolder = Clips(Add<AudioHolder>(preloader ? "PreloaderScreenPrefabs" : "ScreenPrefabs"), screens);
        ScreenPrefabs screenPrefabs = audioHolder.gameObject.AddComponent<ScreenPrefabs>();
        screenPrefabs._Preloader = preloader;
        // The preloader's holder goes once the scene after it has registered the same clips.
        screenPrefabs._DeregisterAudioOnDestroy = !preloader;
        screenPrefabs._AudioHolder = audioHolder;
        foreach (KeyValuePair<string, SMScreen> prefab in Prefabs())
        {
            typeof(ScreenPrefabs).GetField(FIELDS[prefab.Key]).SetValue(screenPrefabs, prefab.Value);
        }
        screenPrefabs._LoadingWidgetPrefab = _LoadingWidgetPrefab;
        return screenPrefabs;
    }

    /// <summary>
    /// The screen prefabs, made once: each a GameObject with a Canvas, the screen class of its id
    /// and its view class. Prefabs are templates that survive scene loads.
    /// </summary>
    private static Dictionary<string, SMScreen> Prefabs()
    {
        if (_Prefabs == null)
        {
            _Prefabs = new Dictionary<string, SMScreen>();
            foreach (object[] screen in SCREENS)
            {
                GameObject prefab = Engine.CreatePrefab((string)screen[0]);
                prefab.AddComponent<Canvas>();
                _Prefabs[(string)screen[0]] = (SMScreen)prefab.AddComponent((Type)screen[1]);
                if (screen[2] != null)
                {
                    prefab.AddComponent((Type)screen[2]);
                }
                SetUpRaceScreen((string)screen[0], prefab);
                SetUpMenuScreen((string)screen[0], prefab);
                SetUpShopScreen((string)screen[0], prefab);
                SetUpButtons(prefab);
            }
            _LoadingWidgetPrefab = Engine.CreatePrefab("LoadingWidget");
            _LoadingWidgetPrefab.AddComponent<LoadingWidget>();
        }
        return _Prefabs;
    }
}
