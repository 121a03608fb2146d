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
                // A tab per car tier, by its index from 0.
                for (int i = 0, tiers = MenuParts.NumTiers(); i < tiers; i++)
                {
                    MenuParts.CallButton(prefab, "TierTab" + (i + 1), screen, "onTierTabPressed", i.ToString());
                }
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

/// <summary>
/// A button's inspector-set click (a persistent call): calls the target's method, with its argument (as the inspector
/// held it, read as the method's parameter type) for a method that takes one.
/// </summary>
public class MenuButtonCall : MonoBehaviour
{
    public MonoBehaviour _Target;
    public string _Method;
    public string _Arg;

    void Awake()
    {
        System.Reflection.MethodInfo method = System.Linq.Enumerable.First(_Target.GetType().GetMethods(), m => m.Name == _Method && m.GetParameters().Length <= 1);
        object[] args = null;
        if (method.GetParameters().Length == 1)
        {
            System.Type type = method.GetParameters()[0].ParameterType;
            args = new[] { type.IsEnum ? System.Enum.Parse(type, _Arg, true) : System.Convert.ChangeType(_Arg, type, System.Globalization.CultureInfo.InvariantCulture) };
        }
        GetComponent<Button>().onClick.AddListener(() => method.Invoke(_Target, args));
    }
}

/// <summary>
/// Stands in for a list's inspector-set end-drag call (an EventTrigger on the scroll view): letting go of a drag calls
/// the target's method.
/// </summary>
public class ListEndDragCall : MonoBehaviour, UnityEngine.EventSystems.IEndDragHandler
{
    public MonoBehaviour _Target;
    public string _Method;

    public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        _Target.GetType().GetMethod(_Method).Invoke(_Target, null);
    }
}

/// <summary>
/// Stands in for a list content's layout group and size fitter (VerticalLayoutGroup, ContentSizeFitter): as the
/// canvases update, the shown rows are stacked down from the top, and the content takes their height.
/// </summary>
public class ListLayout : MonoBehaviour
{
    void OnEnable()
    {
        Canvas.willRenderCanvases += Layout;
    }

    void OnDisable()
    {
        Canvas.willRenderCanvases -= Layout;
    }

    void Layout()
    {
        float y = 0f;
        foreach (Transform child in transform)
        {
            RectTransform row = child as RectTransform;
            if (row != null && row.gameObject.activeSelf)
            {
                row.anchorMin = row.anchorMax = new Vector2(0.5f, 1f);
                row.anchoredPosition = new Vector2(row.anchoredPosition.x, -y - row.rect.yMax);
                y += row.rect.height;
            }
        }
        RectTransform content = (RectTransform)transform;
        content.sizeDelta = new Vector2(content.sizeDelta.x, y);
    }
}

public static class MenuParts
{
    /// <summary>The number of car tiers, as the cars' data holds them (the prefabs are made before Config is read).</summary>
    public static int NumTiers()
    {
        return System.Linq.Enumerable.Max(Scenes.Data<List<CarData>>("CarConfig.json"), car => car._TierNum);
    }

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
    public static Button CallButton(GameObject parent, string name, MonoBehaviour target, string method, string arg = null)
    {
        return Call(ImageButton(parent, name), target, method, arg);
    }

    /// <summary>The button's click calls the target's handler (with an argument, for a handler that takes one).</summary>
    public static Button Call(Button button, MonoBehaviour target, string method, string arg = null)
    {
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
            Button button = CallButton(view._ScrollContentObj, ((LevelsConfig.LevelType)i).ToString(), prefab.GetComponent<AreaSelectScreen>(), "onAreaSelected", i.ToString());
            button.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -100f - 260f * i);
            button.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 240f);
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
        // The areas still to come, below the last.
        CallButton(view._ScrollContentObj, "ComingSoon", prefab.GetComponent<AreaSelectScreen>(), "onComingSoonSelected")
            .GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -100f - 260f * ((int)LevelsConfig.LevelType.forest3 + 1));
        view._QuickplayBtn = CallButton(prefab, "_QuickplayBtn", prefab.GetComponent<AreaSelectScreen>(), "onQuickplayPressed");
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
            // The unlock ceremony: its animator and the clip that ends it.
            GameObject ceremony = Child<Image>(template, "_UnlockCeremonyController").gameObject;
            button._UnlockCeremonyController = ceremony.AddComponent<BonusTrackCeremonyController>();
            button._UnlockCeremonyController._CeremonyAnims = new List<Animator> { ceremony.AddComponent<Animator>() };
            ceremony.AddComponent<CeremonyClip>();
        }
        return template;
    }

    /// <summary>One panel per car tier, tier 1 first, each a button that selects its tier.</summary>
    public static void TierSelect(GameObject prefab)
    {
        TierSelectScreenView view = prefab.GetComponent<TierSelectScreenView>();
        view._LoadingWidget = Child<LoadingWidget>(prefab, "_LoadingWidget");
        view._TierObjects = new GameObject[NumTiers()];
        for (int i = 0; i < view._TierObjects.Length; i++)
        {
            view._TierObjects[i] = CallButton(prefab, "Tier" + (i + 1), prefab.GetComponent<TierSelectScreen>(), "OnTierSelected", (i + 1).ToString()).gameObject;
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
        view._RaceBtn = CallButton(view._ChallengeElementsObj, "ChallengeRaceBtn", panel, "onRacePressed");
        return panel;
    }

    /// <summary>
    /// The leaderboard panel and its view: the World/Country/Friends tab buttons beside the tabs' background,
    /// the scrolling list (its rows stacked, a drag's end asking for more) and its row template, and the sign-in
    /// and invite buttons shown in their places. The screens call into it while waking, so what the view reads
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
        Call(view._WorldTabBtn, panel, "onWorldSelected");
        Call(view._CountryTabBtn, panel, "onCountrySelected");
        Call(view._FriendsTabBtn, panel, "onFriendsSelected");
        // The list shows ten rows; its content hangs from the top of the view.
        view._ScrollContentObj = Scroll(panelObj, out view._ScrollRect, 600f);
        view._ScrollRect.horizontal = false;
        view._ScrollRect.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 800f);
        RectTransform content = view._ScrollContentObj.GetComponent<RectTransform>();
        content.anchorMin = content.anchorMax = content.pivot = new Vector2(0.5f, 1f);
        view._ScrollContentObj.AddComponent<ListLayout>();
        ListEndDragCall dragEnd = view._ScrollRect.gameObject.AddComponent<ListEndDragCall>();
        dragEnd._Target = view;
        dragEnd._Method = "OnScrollDragEnd";
        view._LeaderboardEntryPrefab = Engine.CreatePrefab("LeaderboardEntry");
        view._LeaderboardEntryPrefab.AddComponent<RectTransform>().sizeDelta = new Vector2(600f, 80f);
        view._LeaderboardEntryPrefab.AddComponent<LeaderboardEntry>();
        view._LoginObj = Child(panelObj, "_LoginObj");
        CallButton(view._LoginObj, "SocialConnectBtn", panel, "OnSocialConnectClicked");
        view._InviteFriendsObj = Child(panelObj, "_InviteFriendsObj");
        CallButton(view._InviteFriendsObj, "InviteBtn", panel, "OnInviteClicked");
        view._NoConnectionText = Child<TextMeshProUGUI>(panelObj, "_NoConnectionText");
        view._NoScoresText = Child<TextMeshProUGUI>(panelObj, "_NoScoresText");
        view._LoadingWidget = Child<LoadingWidget>(panelObj, "_LoadingWidget");
        return panel;
    }
}
