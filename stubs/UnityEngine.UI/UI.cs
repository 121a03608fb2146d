// Stand-in for Unity's UI (UnityEngine.UI), written for this project: the graphics (Image, Text), effects, the
// selectables (Button, Toggle, Slider), ScrollRect and the layout components, with the state the game sets and
// reads. Nothing is drawn and no layout is computed; clicks come from the host through OnPointerClick.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultMaterial;
        Material m_Material;
        Color m_Color = Color.white;

        public static Material defaultGraphicMaterial
        {
            get { if (s_DefaultMaterial == null) s_DefaultMaterial = new Material((Shader)null) { name = "Default UI Material" }; return s_DefaultMaterial; }
        }
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get { return m_Material != null ? m_Material : defaultGraphicMaterial; } set { m_Material = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        // The sprite's pixel size, scaled by the canvas' reference pixels per unit as Unity does.
        public void SetNativeSize()
        {
            if (sprite == null) return;
            Canvas c = canvas;
            float ppu = sprite.pixelsPerUnit / (c != null ? c.referencePixelsPerUnit : 100f);
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(sprite.rect.width / ppu, sprite.rect.height / ppu);
        }
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public abstract class BaseMeshEffect : UIBehaviour { }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow { }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        Graphic m_TargetGraphic;

        public bool interactable { get; set; } = true;
        public Transition transition { get; set; } = Transition.ColorTint;
        // Unset, it is the graphic on the same object, as Unity sets it when the component is added (an Image is
        // added if there is none, as a scene's button has one).
        public Graphic targetGraphic
        {
            get { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>() ?? gameObject.AddComponent<Image>(); return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        // Interactable unless this or a CanvasGroup above it (up to one that ignores its parents) says not.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                    if (g.enabled && g.ignoreParentGroups) return true;
                }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        // Setting a new value tells the listeners.
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        float m_Value;
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, minValue, maxValue); } }
    }

    // Scroll positions: with real sizes (content larger or smaller than the view) the normalized position is worked
    // out from the content's place in the view, as Unity does; with no sizes (no layout here) it is the value last
    // set. A drag moves the content by the pointer's delta on the enabled axes; after it the content keeps moving
    // with the drag's velocity, slowing by decelerationRate a second (inertia). onValueChanged is sent in LateUpdate
    // when the content moved.
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        RectTransform m_Content;
        Vector2 m_Normalized;
        Vector2 m_PrevPosition, m_PrevNormalized;
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        bool m_Dragging;

        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Vector2 velocity { get; set; }
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public RectTransform viewport { get; set; }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        // A scene gives a scroll view its content; here an empty one is made when none was set.
        public RectTransform content
        {
            get
            {
                if (m_Content == null)
                {
                    GameObject go = new GameObject("Content");
                    m_Content = go.AddComponent<RectTransform>();
                    m_Content.SetParent(transform, false);
                }
                return m_Content;
            }
            set { m_Content = value; }
        }

        public void StopMovement() { velocity = Vector2.zero; }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }
        public Vector2 normalizedPosition
        {
            get { return new Vector2(GetNormalized(0), GetNormalized(1)); }
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        // Content min edge and size along axis (in the view's space, taking the content as the view's child), and the
        // view's min edge and size.
        void Measure(int axis, out float contentMin, out float hidden, out float viewMin)
        {
            RectTransform view = viewport != null ? viewport : (RectTransform)transform;
            RectTransform c = content;
            Rect vr = view.rect, cr = c.rect;
            float scale = c.localScale[axis];
            contentMin = c.localPosition[axis] + cr.min[axis] * scale;
            hidden = cr.size[axis] * scale - vr.size[axis];
            viewMin = vr.min[axis];
        }
        float GetNormalized(int axis)
        {
            Measure(axis, out float contentMin, out float hidden, out float viewMin);
            if (Mathf.Abs(hidden) < 0.001f) return m_Normalized[axis];
            return (viewMin - contentMin) / hidden;
        }
        void SetNormalized(float value, int axis)
        {
            m_Normalized[axis] = value;
            Measure(axis, out float contentMin, out float hidden, out float viewMin);
            if (Mathf.Abs(hidden) < 0.001f) return;
            float delta = viewMin - value * hidden - contentMin;
            Vector2 p = content.anchoredPosition;
            p[axis] += delta;
            content.anchoredPosition = p;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            velocity = Vector2.zero;
            m_Dragging = true;
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            Vector2 d = eventData.delta;
            if (!horizontal) d.x = 0f;
            if (!vertical) d.y = 0f;
            content.anchoredPosition += d;
        }
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = false;
        }

        void OnEnable() { m_PrevPosition = content.anchoredPosition; m_PrevNormalized = m_Normalized; }
        void OnDisable() { m_Dragging = false; velocity = Vector2.zero; }
        void LateUpdate()
        {
            float dt = Time.unscaledDeltaTime;
            if (dt > 0f && !m_Dragging && velocity != Vector2.zero)
            {
                Vector2 v = velocity, p = content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    v[axis] = inertia ? v[axis] * Mathf.Pow(decelerationRate, dt) : 0f;
                    if (Mathf.Abs(v[axis]) < 1f) v[axis] = 0f;
                    p[axis] += v[axis] * dt;
                }
                velocity = v;
                content.anchoredPosition = p;
            }
            if (dt > 0f && m_Dragging && inertia)
                velocity = Vector2.Lerp(velocity, (content.anchoredPosition - m_PrevPosition) / dt, dt * 10f);
            if (content.anchoredPosition == m_PrevPosition && m_Normalized == m_PrevNormalized) return;
            m_PrevPosition = content.anchoredPosition;
            m_PrevNormalized = m_Normalized;
            m_OnValueChanged.Invoke(normalizedPosition);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class HorizontalOrVerticalLayoutGroup : LayoutGroup { }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour { }
}
