using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// What the menu screens' prefabs held beyond their screen and view: the area buttons, the track
/// button templates, the tier panels, and the leaderboard panel (also on the results screen).
/// </summary>
public static partial class Scenes
{
    static partial void SetUpMenuScreen(string id, GameObject prefab)
    {
        switch (id)
        {
            case ScreenPrefabs.ID_AREA_SELECT: MenuParts.AreaSelect(prefab); break;
            case ScreenPrefabs.ID_TRACK_SELECT: MenuParts.TrackSelect(prefab); break;
            case ScreenPrefabs.ID_TIER_SELECT: MenuParts.TierSelect(prefab); break;
            case ScreenPrefabs.ID_LEADERBOARD:
                LeaderboardScreen screen = prefab.GetComponent<LeaderboardScreen>();
                screen._LeaderboardPanel = MenuParts.LeaderboardPanel(prefab);
                screen._LeaderboardPanelView = prefab.GetComponent<LeaderboardScreenView>()._LeaderboardPanelView = screen._LeaderboardPanel._LeaderboardPanelView;
                break;
            case ScreenPrefabs.ID_GAME_OVER:
                GameOverScreen gameOver = prefab.GetComponent<GameOverScreen>();
                gameOver._LeaderboardPanel = MenuParts.LeaderboardPanel(prefab);
                gameOver._LeaderboardPanelView = gameOver._LeaderboardPanel._LeaderboardPanelView;
                gameOver._ChallengePanel = MenuParts.ChallengePanel(prefab);
                break;
        }
    }
}

/// <summary>A button's inspector-set click (a persistent call): calls the target's method with its argument.</summary>
public class MenuButtonCall : MonoBehaviour
{
    public MonoBehaviour _Target;
    public string _Method;
    public int _Arg;

    void Awake()
    {
        System.Reflection.MethodInfo method = _Target.GetType().GetMethod(_Method);
        GetComponent<Button>().onClick.AddListener(() => method.Invoke(_Target, method.GetParameters().Length == 0 ? null : new object[] { _Arg }));
    }
}

public static class MenuParts
{
    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.AddComponent<RectTransform>();
        return child;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>A button with its image, on the same object as Unity's button has.</summary>
    public static Button ImageButton(GameObject parent, string name)
    {
        GameObject button = Child(parent, name);
        button.AddComponent<Image>();
        return button.AddComponent<Button>();
    }

    /// <summary>A button whose click calls the target's handler (with an argument, for a handler that takes one).</summary>
    public static Button CallButton(GameObject parent, string name, MonoBehaviour target, string method, int arg = 0)
    {
        Button button = ImageButton(parent, name);
        MenuButtonCall call = button.gameObject.AddComponent<MenuButtonCall>();
        call._Target = target;
        call._Method = method;
        call._Arg = arg;
        return button;
    }

    /// <summary>A scroll view and its content, of the given width.</summary>
    public static GameObject Scroll(GameObject parent, out ScrollRect scrollRect, float width)
    {
        scrollRect = Child<ScrollRect>(parent, "_ScrollRect");
        RectTransform content = Child(scrollRect.gameObject, "Content").GetComponent<RectTransform>();
        content.sizeDelta = new Vector2(width, 0f);
        scrollRect.content = content;
        return content.gameObject;
    }

    /// <summary>One button per area (named after its level type, clicking onAreaSelected with it) in the scroll
    /// content, each with its award panel, completion label and (but the first) unlock ceremony cover.</summary>
    public static void AreaSelect(GameObject prefab)
    {
        AreaSelectScreenView view = prefab.GetComponent<AreaSelectScreenView>();
        view._ScrollContentObj = Scroll(prefab, out view._ScrollRect, 600f);
        view._AreaBtns = new List<Button>();
        view._AwardObjects = new List<AreaSelectScreenAward>();
        view._AreaUnlockCeremonyObjs = new List<GameObject>();
        for (int i = 0; i <= (int)LevelsConfig.LevelType.forest3; i++)
        {
            Button button = ImageButton(view._ScrollContentObj, ((LevelsConfig.LevelType)i).ToString());
            button.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -100f - 260f * i);
            button.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 240f);
            MenuButtonCall call = button.gameObject.AddComponent<MenuButtonCall>();
            call._Target = prefab.GetComponent<AreaSelectScreen>();
            call._Method = "onAreaSelected";
            call._Arg = i;
            view._AreaBtns.Add(button);
            view._AwardObjects.Add(Child<AreaSelectScreenAward>(button.gameObject, "Awards"));
            view._AreaCompleteLabels.Add(Child(button.gameObject, "AreaComplete").GetComponent<RectTransform>());
            if (i > 0)
            {
                Image cover = Child<Image>(button.gameObject, "UnlockCeremony");
                Child<ParticleSystem>(cover.gameObject, "Particles");
                view._AreaUnlockCeremonyObjs.Add(cover.gameObject);
            }
        }
        view._QuickplayBtn = ImageButton(prefab, "_QuickplayBtn");
        MenuButtonCall quickplay = view._QuickplayBtn.gameObject.AddComponent<MenuButtonCall>();
        quickplay._Target = prefab.GetComponent<AreaSelectScreen>();
        quickplay._Method = "onQuickplayPressed";
    }

    /// <summary>The scroll content and the normal and bonus track button templates.</summary>
    public static void TrackSelect(GameObject prefab)
    {
        TrackSelectScreenView view = prefab.GetComponent<TrackSelectScreenView>();
        view._LoadingWidget = Child<LoadingWidget>(prefab, "_LoadingWidget");
        view._ScrollContentContainer = Scroll(prefab, out view._ScrollRect, 600f);
        view._LevelBtnPrefab = TrackButton("LevelBtn", false, new Vector2(240f, 80f));
        view._BonusLevelBtnPrefab = TrackButton("BonusLevelBtn", true, new Vector2(300f, 300f));
    }

    static GameObject TrackButton(string name, bool bonus, Vector2 size)
    {
        GameObject template = Engine.CreatePrefab(name);
        template.AddComponent<RectTransform>().sizeDelta = size;
        TrackSelectBtn button = template.AddComponent<TrackSelectBtn>();
        button._IsBonusTrack = bonus;
        button._Btn = ImageButton(template, "_Btn");
        GameObject twinkle = Engine.CreatePrefab("AwardTwinkle");
        twinkle.AddComponent<ParticleSystem>();
        button._AwardTwinkleParticlePrefab = twinkle;
        if (bonus)
        {
            button._BonusUnlockTrophyImgs = new List<Image>();
            for (int i = 0; i < TrackSelectScreenView.NUM_LEVELS_PER_BONUS; i++)
            {
                button._BonusUnlockTrophyImgs.Add(Child<Image>(template, "UnlockTrophy" + i));
            }
            button._UnlockCeremonyController = Child<Image>(template, "_UnlockCeremonyController").gameObject.AddComponent<BonusTrackCeremonyController>();
        }
        return template;
    }

    /// <summary>One panel per car tier, tier 1 first.</summary>
    public static void TierSelect(GameObject prefab)
    {
        TierSelectScreenView view = prefab.GetComponent<TierSelectScreenView>();
        view._LoadingWidget = Child<LoadingWidget>(prefab, "_LoadingWidget");
        view._TierObjects = new GameObject[Config.NUM_CAR_TIERS];
        for (int i = 0; i < view._TierObjects.Length; i++)
        {
            view._TierObjects[i] = Child<Image>(prefab, "Tier" + (i + 1)).gameObject;
        }
    }

    /// <summary>The results' challenge panel: its race button (clicking onRacePressed) sits among the elements shown
    /// once a challenger is loaded.</summary>
    public static ChallengePanel ChallengePanel(GameObject prefab)
    {
        GameObject panelObj = Child(prefab, "ChallengePanel");
        ChallengePanelView view = panelObj.AddComponent<ChallengePanelView>();
        ChallengePanel panel = panelObj.AddComponent<ChallengePanel>();
        view._ChallengeElementsObj = Child(panelObj, "_ChallengeElementsObj");
        view._RaceBtn = ImageButton(view._ChallengeElementsObj, "ChallengeRaceBtn");
        MenuButtonCall call = view._RaceBtn.gameObject.AddComponent<MenuButtonCall>();
        call._Target = panel;
        call._Method = "onRacePressed";
        return panel;
    }

    /// <summary>
    /// The leaderboard panel and its view: the World/Country/Friends tab buttons beside the tabs' background,
    /// the scrolling list and its row template. The screens call into it while waking, so what the view reads
    /// then is set here, as the prefab held it.
    /// </summary>
    public static LeaderboardPanel LeaderboardPanel(GameObject prefab)
    {
        GameObject panelObj = Child(prefab, "LeaderboardPanel");
        LeaderboardPanelView view = panelObj.AddComponent<LeaderboardPanelView>();
        LeaderboardPanel panel = panelObj.AddComponent<LeaderboardPanel>();
        panel._LeaderboardPanelView = view;
        GameObject tabs = Child(panelObj, "Tabs");
        view._FriendsTabBtn = ImageButton(tabs, "_FriendsTabBtn");
        view._CountryTabBtn = ImageButton(tabs, "_CountryTabBtn");
        view._WorldTabBtn = ImageButton(tabs, "_WorldTabBtn");
        view._TabsBackgroundObj = Child<Image>(tabs, "_TabsBackgroundObj").gameObject;
        foreach (Button tab in new[] { view._WorldTabBtn, view._CountryTabBtn, view._FriendsTabBtn })
        {
            MenuButtonCall call = tab.gameObject.AddComponent<MenuButtonCall>();
            call._Target = panel;
            call._Method = tab == view._WorldTabBtn ? "onWorldSelected" : tab == view._CountryTabBtn ? "onCountrySelected" : "onFriendsSelected";
        }
        view._ScrollContentObj = Scroll(panelObj, out view._ScrollRect, 600f);
        view._LeaderboardEntryPrefab = Engine.CreatePrefab("LeaderboardEntry");
        view._LeaderboardEntryPrefab.AddComponent<RectTransform>().sizeDelta = new Vector2(600f, 80f);
        view._LeaderboardEntryPrefab.AddComponent<LeaderboardEntry>();
        view._LoginObj = Child(panelObj, "_LoginObj");
        view._InviteFriendsObj = Child(panelObj, "_InviteFriendsObj");
        view._NoConnectionText = Child<TextMeshProUGUI>(panelObj, "_NoConnectionText");
        view._NoScoresText = Child<TextMeshProUGUI>(panelObj, "_NoScoresText");
        view._LoadingWidget = Child<LoadingWidget>(panelObj, "_LoadingWidget");
        return panel;
    }
}
