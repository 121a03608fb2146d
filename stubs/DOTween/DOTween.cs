// Stand-in for DOTween (DG.Tweening), written for this project: tweens and sequences that run over the engine's
// simulated time. A hidden object (made at DOTween.Init or at the first tween, kept across scene loads) advances
// every live tween in its Update by Time.deltaTime: delays, the default ease (OutQuad), sequences with intervals and
// callbacks, OnComplete. A tween starts (reads its start value) on its first update, a nested one when its sequence
// reaches it. Finished tweens are killed, and so is a tween whose target was destroyed.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.UpdateAll(); }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public interface IDOTweenInit
    {
        IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
    }

    public static class DOTween
    {
        public static bool useSafeMode = true;

        static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenComponent s_Host;

        sealed class Initializer : IDOTweenInit
        {
            /// <summary>
            /// Both capacities are ignored in this stub, while DOTween uses them to size its tween
            /// pools.
            /// </summary>
            public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity) { return this; }
        }

        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            // recycleAllByDefault and logBehaviour are ignored in this stub, while DOTween applies
            // them.
            if (useSafeMode.HasValue) DOTween.useSafeMode = useSafeMode.Value;
            EnsureHost();
            return new Initializer();
        }

        static void EnsureHost()
        {
            if (s_Host != null) return;
            GameObject go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_Host = go.AddComponent<DOTweenComponent>();
        }

        internal static T Add<T>(T t) where T : Tween
        {
            EnsureHost();
            s_Tweens.Add(t);
            return t;
        }
        internal static void Remove(Tween t) { s_Tweens.Remove(t); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerOf<float>(getter, setter, endValue, duration, Mathf.LerpUnclamped, null));
        }
        // A virtual tween: from startValue to endValue, giving each value to setter.
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Add(new TweenerOf<float>(() => startValue, setter, endValue, duration, Mathf.LerpUnclamped, null));
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        // Called each frame by the hidden updater. An exception in a callback does not stop the other tweens; the
        // first one is passed on to the engine when all are done.
        internal static void UpdateAll()
        {
            Exception error = null;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.active || t.parent != null) continue;
                try { t.Update(Time.deltaTime); }
                catch (Exception e) { if (error == null) error = e; else Debug.LogException(e); }
            }
            s_Tweens.RemoveAll(t => !t.active || t.parent != null);
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }
    }

    public abstract class Tween
    {
        public object target;
        public TweenCallback onComplete;

        internal float duration, delay, elapsedDelay;
        internal bool active = true, playing = true, startedUp, complete;
        internal double position;
        internal Sequence parent;

        internal virtual bool TargetLost { get { return target is UnityEngine.Object o && o == null; } }
        internal virtual void Startup() { startedUp = true; }
        // Sets the tween's values at time (0..duration).
        internal abstract void Apply(float time, bool callbacks);

        // A root tween's step of dt seconds.
        internal void Update(float dt)
        {
            if (!playing || complete) return;
            if (DOTween.useSafeMode && TargetLost) { Kill(); return; }
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            try
            {
                Goto(position + dt, true);
            }
            finally
            {
                if (complete && active) Kill();
            }
        }

        // Moves to time `to`: applies the values and fires the callbacks passed on the way (without callbacks, only
        // a root tween's own OnComplete).
        internal void Goto(double to, bool callbacks)
        {
            if (!startedUp) Startup();
            if (to > duration - 1e-5) to = duration;
            if (to < 0) to = 0;
            position = to;
            bool done = to >= duration;
            Apply(done ? duration : (float)to, callbacks);
            bool was = complete;
            complete = done;
            if (done && !was && onComplete != null && (callbacks || parent == null)) onComplete();
        }

        internal void Kill()
        {
            if (!active) return;
            active = false;
            KillNested();
        }
        internal virtual void KillNested() { }

        internal void Complete()
        {
            if (!active) return;
            Goto(duration, false);
            if (parent == null) Kill();
        }
    }

    public abstract class Tweener : Tween { }

    internal sealed class TweenerOf<T> : Tweener
    {
        readonly DOGetter<T> m_Getter;
        readonly DOSetter<T> m_Setter;
        readonly Func<T, T, float, T> m_Lerp;
        readonly Func<T, float, T> m_Custom;
        T m_Start, m_End;

        // custom, when given, makes the value from the start value and the un-eased progress (shakes).
        internal TweenerOf(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, float, T> custom)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_End = endValue;
            m_Lerp = lerp;
            m_Custom = custom;
            this.duration = duration;
        }

        internal override void Startup()
        {
            base.Startup();
            m_Start = m_Getter();
        }

        internal override void Apply(float time, bool callbacks)
        {
            float t = duration > 0f ? time / duration : 1f;
            if (m_Custom != null) { m_Setter(m_Custom(m_Start, t)); return; }
            m_Setter(m_Lerp(m_Start, m_End, EaseManager.Evaluate(Ease.OutQuad, t, 1f, 1.70158f, 0f)));
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { public double start; public Tween tween; public TweenCallback callback; public bool fired; }

        readonly List<Item> m_Items = new List<Item>();

        internal Sequence() { }

        internal override bool TargetLost
        {
            get { foreach (Item i in m_Items) if (i.tween != null && i.tween.TargetLost) return true; return false; }
        }

        internal void AddItem(double at, Tween tween, TweenCallback callback)
        {
            if (startedUp || (tween != null && (tween.parent != null || !tween.active))) return;
            Item item = new Item { start = at, tween = tween, callback = callback };
            if (tween != null)
            {
                tween.parent = this;
                item.start += tween.delay;
                tween.delay = 0f;
                DOTween.Remove(tween);
            }
            int i = m_Items.Count;
            while (i > 0 && m_Items[i - 1].start > item.start) i--;
            m_Items.Insert(i, item);
            double end = item.start + (tween != null ? tween.duration : 0);
            if (end > duration) duration = (float)end;
        }
        internal void Shift(double by)
        {
            if (startedUp) return;
            foreach (Item i in m_Items) i.start += by;
            duration += (float)by;
        }

        internal override void Apply(float time, bool callbacks)
        {
            double t = time;
            foreach (Item i in m_Items)
            {
                if (i.callback != null)
                {
                    if (t < i.start) i.fired = false;
                    else if (!i.fired) { i.fired = true; if (callbacks) i.callback(); }
                    continue;
                }
                Tween tw = i.tween;
                double local = t - i.start;
                if (local < 0 && !tw.startedUp) continue;
                if (tw.complete && local >= tw.duration) continue;
                tw.Goto(local, callbacks);
            }
        }

        internal override void KillNested()
        {
            foreach (Item i in m_Items) if (i.tween != null) i.tween.Kill();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.startedUp) t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { if (s != null && t != null) s.AddItem(s.duration, t, null); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { if (s != null && t != null) s.AddItem(atPosition, t, null); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { if (s != null && !s.startedUp) s.duration += interval; return s; }
        public static Sequence PrependInterval(this Sequence s, float interval) { if (s != null) s.Shift(interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { if (s != null && callback != null) s.AddItem(s.duration, null, callback); return s; }
    }

    // Tween control. Extension methods, so a call on a null tween does nothing.
    public static class TweenExtensions
    {
        public static void Play(this Tween t) { if (t != null && t.active) t.playing = true; }
        public static void Pause(this Tween t) { if (t != null && t.active) t.playing = false; }
        public static void Complete(this Tween t) { if (t != null) t.Complete(); }
        public static void Kill(this Tween t) { if (t != null) t.Kill(); }
        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.playing; }
    }

    // The DO* shortcuts the game calls, each tweening a property of its target.
    public static class ShortcutExtensions
    {
        static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            TweenerOf<T> t = new TweenerOf<T>(getter, setter, endValue, duration, lerp, null);
            t.target = target;
            return DOTween.Add(t);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            // snapping is ignored in this stub, while DOTween rounds each value to whole numbers
            // when it is true.
            return Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Vector2.LerpUnclamped);
        }
        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.x, v => { Vector3 s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration, Mathf.LerpUnclamped);
        }
        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.y, v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration, Mathf.LerpUnclamped);
        }
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Make(target, () => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration, Mathf.LerpUnclamped);
        }
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Make(target, () => target.color, v => target.color = v, endValue, duration, Color.LerpUnclamped);
        }

        // Shakes the local rotation around its start by up to strength degrees per axis: a deterministic wave of
        // vibrato swings a second, fading out to the start rotation at the end.
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            float swings = Math.Max(1f, vibrato * duration);
            // randomness is never used in this stub, while DOTween uses it to vary the direction
            // of each shake at random.
            Func<Vector3, float, Vector3> shake = (start, t) =>
            {
                if (t >= 1f) return start;
                float amount = (fadeOut ? 1f - t : 1f) * Mathf.Sin(t * swings * Mathf.PI);
                return start + new Vector3(strength.x * amount, strength.y * -amount, strength.z * amount);
            };
            TweenerOf<Vector3> tw = new TweenerOf<Vector3>(() => target.localEulerAngles, v => target.localEulerAngles = v, Vector3.zero, duration, Vector3.LerpUnclamped, shake);
            tw.target = target;
            return DOTween.Add(tw);
        }
    }
}
