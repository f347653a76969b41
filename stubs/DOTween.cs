// Stand-in for DOTween: a small working replacement, only the calls this game makes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using V4 = System.Numerics.Vector4;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these three eases exist in this stub; DOTween offers many more.
    /// </summary>
    public enum Ease { Linear, OutBack, InBack }

    // Every tweened value (float, Vector2, Vector3, Color) is carried as four floats.
    public class Tweener
    {
        public Component target;
        public float duration, delay, elapsed;
        public bool unscaled, started, active = true;
        /// <summary>
        /// Tweens without SetEase run linearly in this stub, unlike DOTween, whose default ease is
        /// OutQuad.
        /// </summary>
        public Ease ease = Ease.Linear;
        public TweenCallback onComplete;
        V4 from, to;
        bool hasStart;
        readonly Func<V4> get;
        readonly Action<V4> set;

        internal Tweener(Component target, V4 to, float duration, Func<V4> get, Action<V4> set)
        {
            this.target = target; this.to = to; this.duration = duration; this.get = get; this.set = set;
            TweenRunner.tweens.Add(this);
        }

        public Tweener SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tweener SetDelay(float delay) { this.delay = delay; return this; }
        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        // As in DOTween, the tween rewinds to the new start value at once.
        public Tweener ChangeStartValue(object newStartValue, float newDuration = -1)
        {
            from = ToV4(newStartValue);
            hasStart = true;
            if (newDuration > 0) duration = newDuration;
            if (active && Alive()) set(from);
            return this;
        }

        internal void Update(float dt)
        {
            if (!Alive()) { active = false; return; }
            elapsed += dt;
            if (elapsed < delay) return;
            Begin();
            float p = duration > 0 ? Math.Min(1f, (elapsed - delay) / duration) : 1f;
            set(from + (to - from) * Eval(p));
            if (p >= 1f) Finish();
        }

        internal void Complete()
        {
            if (Alive()) { Begin(); set(to); }
            Finish();
        }

        void Begin()
        {
            if (started) return;
            started = true;
            if (!hasStart) from = get();
        }

        void Finish()
        {
            active = false;
            onComplete?.Invoke();
        }

        bool Alive() => target != null && !target.destroyed;

        float Eval(float p)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InBack: return p * p * ((s + 1) * p - s);
                case Ease.OutBack: p -= 1; return p * p * ((s + 1) * p + s) + 1;
                default: return p;
            }
        }

        static V4 ToV4(object o) => o switch
        {
            Vector3 v => new V4(v.x, v.y, v.z, 0),
            Vector2 v => new V4(v.x, v.y, 0, 0),
            Color c => new V4(c.r, c.g, c.b, c.a),
            _ => new V4(Convert.ToSingle(o), 0, 0, 0),
        };
    }

    public static class TweenRunner
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        // Runs on a copy, so tweens started or killed by a callback are safe; new ones move from the next frame.
        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in tweens.ToArray())
                if (t.active) t.Update(t.unscaled ? unscaledDeltaTime : deltaTime);
            tweens.RemoveAll(t => !t.active);
        }

        internal static void Clear()
        {
            foreach (var t in tweens) t.active = false;
            tweens.Clear();
        }

        internal static int Kill(Component target, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !ReferenceEquals(t.target, target)) continue;
                n++;
                if (complete) t.Complete(); else t.active = false;
            }
            return n;
        }
    }

    public static class ShortcutExtensions
    {
        static V4 V(Vector3 v) => new V4(v.x, v.y, v.z, 0);
        static V4 V(Vector2 v) => new V4(v.x, v.y, 0, 0);
        static V4 V(Color c) => new V4(c.r, c.g, c.b, c.a);
        static V4 F(float f) => new V4(f, 0, 0, 0);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => new Tweener(target, F(endValue), duration, () => F(target.alpha), v => target.alpha = v.X);

        public static Tweener DOColor(this Image target, Color endValue, float duration)
            => new Tweener(target, V(endValue), duration, () => V(target.color), v => target.color = new Color(v.X, v.Y, v.Z, v.W));

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => new Tweener(target, V(endValue), duration, () => V(target.localScale), v => target.localScale = new Vector3(v.X, v.Y, v.Z));

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
            => new Tweener(target, F(endValue), duration, () => F(target.anchoredPosition.x),
                v => target.anchoredPosition = new Vector2(v.X, target.anchoredPosition.y));

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
            => new Tweener(target, V(endValue), duration, () => V(target.anchoredPosition), v => target.anchoredPosition = new Vector2(v.X, v.Y));

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
            => new Tweener(target, new V4(0, endValue, 0, 0), duration, () => V(target.localPosition),
                v => target.localPosition = new Vector3(target.localPosition.x, v.Y, target.localPosition.z));

        public static Tweener DOValue(this Slider target, float endValue, float duration)
            => new Tweener(target, F(endValue), duration, () => F(target.value), v => target.value = v.X);

        // complete: jump to the end and fire OnComplete, else just stop.
        public static int DOKill(this Component target, bool complete = false) => TweenRunner.Kill(target, complete);
    }
}
