using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the race screens' prefabs hold beyond their screen and view: the car
/// select carousel, one image per car with its purchase ceremony, and the HUD's animator, racer
/// banners and countdown clip.
/// </summary>
public static partial class Scenes
{
    static partial void SetUpRaceScreen(string id, GameObject prefab)
    {
        if (id == ScreenPrefabs.ID_CAR_SELECT)
        {
            RaceParts.CarCarousel(prefab);
            RaceParts.UpgradeRows(prefab.GetComponent<CarSelectScreenView>());
        }
        else if (id == ScreenPrefabs.ID_TUTORIAL)
        {
            // The turn prompts' hold animations.
            TutorialScreen tutorial = prefab.GetComponent<TutorialScreen>();
            tutorial.TapLeft = MenuParts.Child(prefab, "TapLeft");
            tutorial.TapLeft.AddComponent<Animator>();
            tutorial.TapRight = MenuParts.Child(prefab, "TapRight");
            tutorial.TapRight.AddComponent<Animator>();
        }
        else if (id == ScreenPrefabs.ID_GAME_OVER)
        {
            RaceParts.GameOverPanels(prefab.GetComponent<GameOverScreenView>());
        }
        else if (id == ScreenPrefabs.ID_HUD)
        {
            // The animator its view drives, the racer banners and the countdown clip's events.
            prefab.AddComponent<Animator>();
            prefab.AddComponent<RacerToastyController>();
            prefab.AddComponent<HUDCountdownClip>();
        }
    }
}

public static class RaceParts
{
    /// <summary>The carousel's spacing, as the car select prefab's inspector held it.</summary>
    public const float CAR_SCROLL_EDGE_PADDING = 100f;
    public const float CAR_SCROLL_OBJECT_PADDING = 20f;

    /// <summary>
    /// The car select screen's four upgrade rows, each with the upgrade type its info button
    /// shows, its info button and its own upgrade button.
    /// </summary>
    public static void UpgradeRows(CarSelectScreenView view)
    {
        GameObject holder = MenuParts.Child(view.gameObject, "_UpgradeObjsContainer");
        view._UpgradeObjsContainer = holder;
        view._EngineUpgradeMenuItem = UpgradeRow(holder, "Engine", CarUpgradeInfoScreen.UpgradeType.TOP_SPEED);
        view._OffroadUpgradeMenuItem = UpgradeRow(holder, "Offroad", CarUpgradeInfoScreen.UpgradeType.OFFROAD);
        view._MagnetUpgradeMenuItem = UpgradeRow(holder, "Magnet", CarUpgradeInfoScreen.UpgradeType.MAGNET);
        view._RecoveryUpgradeMenuItem = UpgradeRow(holder, "Recovery", CarUpgradeInfoScreen.UpgradeType.RESPAWN_TIME);
    }

    private static UpgradeMenuItem UpgradeRow(GameObject parent, string name, CarUpgradeInfoScreen.UpgradeType type)
    {
        UpgradeMenuItem item = MenuParts.Child(parent, name + "UpgradeMenuItem").AddComponent<UpgradeMenuItem>();
        item._UpgradeType = type;
        MenuParts.CallButton(item.gameObject, name + "InfoBtn", item, "onUpgradeInfoPressed");
        item._UpgradeBtn = MenuParts.Child(item.gameObject, name + "UpgradeBtn").AddComponent<Button>();
        return item;
    }

    /// <summary>
    /// The results screen: the panels its snap scroll steps through (the race results, then the
    /// online panel), the buttons that step through them, retry and leave, a row per racer, and
    /// the racer animations with their events.
    /// </summary>
    public static void GameOverPanels(GameOverScreenView view)
    {
        GameObject holder = MenuParts.Child(view.gameObject, "_SnapToItemScrollRect");
        ScrollRect scrollRect = holder.AddComponent<ScrollRect>();
        scrollRect.vertical = false;
        scrollRect.content = MenuParts.Child(holder, "Content").GetComponent<RectTransform>();
        scrollRect.content.sizeDelta = new Vector2(200f, 100f);
        scrollRect.content.gameObject.AddComponent<HorizontalLayoutGroup>();
        view._MainPanel = MenuParts.Child(scrollRect.content.gameObject, "_MainPanel");
        view._MainPanel.AddComponent<LayoutElement>();
        view._OnlinePanel = MenuParts.Child(scrollRect.content.gameObject, "_OnlinePanel");
        view._OnlinePanel.AddComponent<LayoutElement>();
        view._SnapToItemScrollRect = holder.AddComponent<SnapToItemScrollRect>();
        view._SnapToItemScrollRect._ScrollRect = scrollRect;
        view._SnapToItemScrollRect.OnItemChanged = new SnapToItemScrollRect.UnityEventWithInt();
        holder.AddComponent<GameOverPanelEvents>();
        GameOverScreenButtons buttons = MenuParts.Child(view.gameObject, "_GameOverScreenButtons").AddComponent<GameOverScreenButtons>();
        view._GameOverScreenButtons = buttons;
        GameOverScreen screen = view.GetComponent<GameOverScreen>();
        buttons._PrevButton = MenuParts.CallButton(buttons.gameObject, "_PrevButton", buttons, "OnPreviousPressed");
        buttons._NextButton = MenuParts.CallButton(buttons.gameObject, "_NextButton", buttons, "OnNextPressed");
        buttons._RetryLeftButton = MenuParts.CallButton(buttons.gameObject, "_RetryLeftButton", screen, "HandleRetry");
        buttons._RetryRightButton = MenuParts.CallButton(buttons.gameObject, "_RetryRightButton", screen, "HandleRetry");
        buttons._MenuLeftButton = MenuParts.CallButton(buttons.gameObject, "_MenuLeftButton", buttons, "OnMenuPressed");
        buttons._MenuRightButton = MenuParts.CallButton(buttons.gameObject, "_MenuRightButton", buttons, "OnMenuPressed");

        // One row each for the player and the two ghosts.
        view._ResultsEntries = new List<ResultsEntry>();
        for (int i = 0; i < 3; i++)
        {
            view._ResultsEntries.Add(MenuParts.Child(view._MainPanel, "ResultsEntry" + i).AddComponent<ResultsEntry>());
        }
        view._WinAnimObj = RacerAnim(view._MainPanel, "_WinAnimObj", true);
        view._LoseAnimObj = RacerAnim(view._MainPanel, "_LoseAnimObj", false);
        view._SunburstImg = MenuParts.Child(view._MainPanel, "_SunburstImg").AddComponent<Image>();
        view._SunburstImg.gameObject.AddComponent<Animator>();
        GameObject winCoin = MenuParts.Child(view._MainPanel, "_WinCoinText");
        view._WinCoinText = winCoin.AddComponent<TMPro.TextMeshProUGUI>();
        winCoin.AddComponent<Animator>();
    }

    private static GameObject RacerAnim(GameObject parent, string name, bool win)
    {
        GameObject racer = MenuParts.Child(parent, name);
        racer.AddComponent<Animator>();
        racer.AddComponent<GameOverAnimEvent>();
        racer.AddComponent<RacerAnimClip>()._Win = win;
        return racer;
    }

    /// <summary>
    /// The car select carousel: a scroll view whose content holds one slot per car of the car
    /// config (in Config.CAR_LIST's order, as CarScroller indexes them), each with the car's picture
    /// and its purchase ceremony (an animator and the clip that ends it).
    /// </summary>
    public static void CarCarousel(GameObject prefab)
    {
        GameObject holder = MenuParts.Child(prefab, "_CarScroller");
        ScrollRect scrollRect = holder.AddComponent<ScrollRect>();
        scrollRect.vertical = false;
        scrollRect.content = MenuParts.Child(holder, "Content").GetComponent<RectTransform>();
        CarScroller scroller = holder.AddComponent<CarScroller>();
        scroller._ScrollRect = scrollRect;
        scroller._EdgePadding = CAR_SCROLL_EDGE_PADDING;
        scroller._ObjectPadding = CAR_SCROLL_OBJECT_PADDING;
        foreach (CarData car in Scenes.Data<List<CarData>>("CarConfig.json"))
        {
            GameObject item = MenuParts.Child(scrollRect.content.gameObject, car._CarID);
            CarImg carImg = item.AddComponent<CarImg>();
            carImg._RectTransform = item.GetComponent<RectTransform>();
            // The picture is a child of its slot (CarImg scales the picture by the slot's own scale), so the
            // selected car's zoom leaves the slot's width, which the carousel lays out and steps by, alone.
            carImg._CarImg = MenuParts.Child<Image>(item, "_CarImg");
            GameObject ceremony = MenuParts.Child(item, "UnlockCeremony");
            carImg._UnlockCeremonyController = ceremony.AddComponent<CarSelectBuyCeremonyController>();
            carImg._UnlockCeremonyController._CeremonyAnims = new List<Animator> { ceremony.AddComponent<Animator>() };
            ceremony.AddComponent<CeremonyClip>();
            scroller._ScrollImgs.Add(carImg);
        }
        prefab.GetComponent<CarSelectScreenView>()._CarScroller = scroller;
    }
}

/// <summary>
/// Stands in for the results screen's persistent listener: the snap scroll's item change shows
/// the screen's new panel (GameOverScreen.OnNewPanelShown).
/// </summary>
public class GameOverPanelEvents : MonoBehaviour
{
    private void Awake()
    {
        GetComponent<SnapToItemScrollRect>().OnItemChanged.AddListener(GetComponentInParent<GameOverScreen>().OnNewPanelShown);
    }
}

/// <summary>
/// Stands in for the results screen's racer animation (GameOverAnimEvent's clip): on its trigger
/// the clip plays for LENGTH seconds; a win starts the sunburst as it begins; at its end the clip
/// reports the racer animation complete and starts the phone animation.
/// </summary>
public class RacerAnimClip : MonoBehaviour
{
    public const float LENGTH = 1f;
    public bool _Win;
    private float _Time = -1f;

    private void Update()
    {
        Animator animator = GetComponent<Animator>();
        GameOverAnimEvent events = GetComponent<GameOverAnimEvent>();
        string trigger = _Win ? GameOverScreenView.ANIM_RACER_WIN_TRIGGER : GameOverScreenView.ANIM_RACER_LOSE_TRIGGER;
        if (animator.GetBool(trigger))
        {
            animator.ResetTrigger(trigger);
            _Time = 0f;
            if (_Win)
            {
                events.startSunburstAnim();
            }
        }
        else if (_Time >= 0f && (_Time += Time.deltaTime) >= LENGTH)
        {
            _Time = -1f;
            if (_Win)
            {
                events.onRacerWinAnimComplete();
            }
            else
            {
                events.onRacerLoseAnimComplete();
            }
            events.startPhoneAnim();
        }
    }
}

/// <summary>
/// Stands in for a ceremony animation (AggregateAnimController): when its first animator's
/// AnimStart goes on, the clip plays for LENGTH seconds, its events turning the car image on and,
/// at its end, calling OnAnimFinished.
/// </summary>
public class CeremonyClip : MonoBehaviour
{
    public const float LENGTH = 1.5f;
    private float _Time = -1f;
    private bool _Started;

    private void Update()
    {
        AggregateAnimController controller = GetComponent<AggregateAnimController>();
        bool start = controller._CeremonyAnims[0].GetBool("AnimStart");
        if (start && !_Started)
        {
            _Time = 0f;
        }
        _Started = start;
        if (_Time >= 0f && (_Time += Time.deltaTime) >= LENGTH)
        {
            _Time = -1f;
            controller.SendMessage("ActivateCar", 1, SendMessageOptions.DontRequireReceiver);
            controller.SendMessage("OnAnimFinished", SendMessageOptions.DontRequireReceiver);
        }
    }
}

/// <summary>
/// Stands in for the HUD prefab's countdown animation: on HUDCountdownTrigger the clip plays one
/// second per count, its events calling HUDScreen.onCountdownSecondStart at the start of each
/// second and onCountdownSecondFinish at its end, until the view sets HUDIdleTrigger.
/// </summary>
public class HUDCountdownClip : MonoBehaviour
{
    private float _SecondTime = -1f;

    private void Update()
    {
        Animator animator = GetComponent<Animator>();
        HUDScreen hud = GetComponent<HUDScreen>();
        if (animator.GetBool(HUDScreenView.ANIM_HUD_COUNTDOWN_TRIGGER))
        {
            animator.ResetTrigger(HUDScreenView.ANIM_HUD_COUNTDOWN_TRIGGER);
            animator.ResetTrigger(HUDScreenView.ANIM_HUD_IDLE_TRIGGER);
            _SecondTime = 0f;
            hud.onCountdownSecondStart();
        }
        else if (_SecondTime >= 0f && (_SecondTime += Time.deltaTime) >= 1f)
        {
            hud.onCountdownSecondFinish();
            _SecondTime = -1f;
            if (animator.GetBool(HUDScreenView.ANIM_HUD_IDLE_TRIGGER))
            {
                animator.ResetTrigger(HUDScreenView.ANIM_HUD_IDLE_TRIGGER);
            }
            else
            {
                _SecondTime = 0f;
                hud.onCountdownSecondStart();
            }
        }
    }
}
