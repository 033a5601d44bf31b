// Stand-in for DOTween (no registry serves it): tweens and sequences that a hidden component
// advances in the engine loop, eased with the standard formulas, killed once complete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// DOTween has more eases than these, such as the Expo, Circ, Elastic and Bounce kinds.
    /// Evaluate relies on this order: from InSine on, the eases come in threes of In, Out and
    /// InOut.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart, InBack, OutBack, InOutBack }

    public abstract class Tween
    {
        internal float duration, position;
        internal bool active = true, autoKill = true, unscaled, started, completed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        public void Kill(bool complete = false)
        {
            if (complete)
            {
                GoTo(duration);
            }
            if (active)
            {
                active = false;
                Killed();
            }
        }

        internal void Update(float deltaTime) => GoTo(position + deltaTime);

        /// <summary>
        /// Moves to a time of the tween's own timeline; it starts on the first move, and at its end
        /// it calls OnComplete and dies unless auto-kill is off.
        /// </summary>
        internal void GoTo(float time)
        {
            if (!active || completed)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            position = Mathf.Min(time, duration);
            Apply();
            if (active && position >= duration)
            {
                completed = true;
                onComplete?.Invoke();
                if (autoKill)
                {
                    Kill();
                }
            }
        }

        internal virtual void Begin()
        {
        }

        internal virtual void Apply()
        {
        }

        internal virtual void Killed()
        {
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (ease <= Ease.Linear)
            {
                return t;
            }
            int family = (ease - Ease.InSine) / 3, kind = (ease - Ease.InSine) % 3;
            float s = kind == 2 ? 2.5949095f : 1.70158f;
            Func<float, float> easeIn = x => family == 0 ? 1f - Mathf.Cos(x * Mathf.PI / 2f) : family == 4 ? (s + 1f) * x * x * x - s * x * x : Mathf.Pow(x, family + 1);
            return kind == 0 ? easeIn(t) : kind == 1 ? 1f - easeIn(1f - t) : t < 0.5f ? easeIn(2f * t) / 2f : 1f - easeIn(2f - 2f * t) / 2f;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        internal DOGetter<T> getter;
        internal DOSetter<T> setter;
        internal T from, to;
        internal Func<T, T, float, T> lerp;

        internal override void Begin() => from = getter();

        internal override void Apply() => setter(lerp(from, to, Evaluate(ease, duration > 0f ? position / duration : 1f)));
    }

    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
        }

        public Sequence Append(Tween t) => Insert(duration, t);

        /// <summary>
        /// The tween leaves the engine loop: the sequence drives it on its own timeline.
        /// </summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Tweens.Remove(t);
            return Add(atPosition, t);
        }

        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);

        public Sequence InsertCallback(float atPosition, TweenCallback callback) => Add(atPosition, new Sequence { onComplete = callback });

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        private Sequence Add(float at, Tween t)
        {
            items.Add(new KeyValuePair<float, Tween>(at, t));
            duration = Mathf.Max(duration, at + t.duration);
            return this;
        }

        /// <summary>
        /// The sequence's own ease is not used here, so its children see the raw position. In
        /// DOTween, an ease set on a sequence shapes its whole timeline.
        /// </summary>
        internal override void Apply()
        {
            foreach (var item in items.OrderBy(i => i.Key).ToList())
            {
                if (active && item.Key <= position)
                {
                    item.Value.GoTo(position - item.Key);
                }
            }
        }

        internal override void Killed() => items.ForEach(i => i.Value.Kill());
    }

    public static class DOTween
    {
        private static DOTweenComponent host;

        /// <summary>
        /// The tweens the engine loop advances; a reset world gets a new host without the old ones.
        /// </summary>
        internal static List<Tween> Tweens
        {
            get
            {
                if (host == null)
                {
                    var go = new GameObject("[DOTween]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    host = go.AddComponent<DOTweenComponent>();
                }
                return host.tweens;
            }
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) => To(() => startValue, setter, endValue, duration);

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => Add(getter, setter, endValue, duration, Mathf.LerpUnclamped);

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) => Add(getter, setter, endValue, duration, Vector2.LerpUnclamped);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) => Add(getter, setter, endValue, duration, Vector3.LerpUnclamped);

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            Tweens.Add(sequence);
            return sequence;
        }

        private static Tweener Add<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            var tween = new TweenerCore<T> { getter = getter, setter = setter, to = endValue, duration = duration, lerp = lerp };
            Tweens.Add(tween);
            return tween;
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        internal readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// A tween that throws is logged and killed; the others go on.
        /// </summary>
        private void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                try
                {
                    tween.Update(tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    Engine.exceptions.Add(e);
                    Debug.LogException(e);
                    tween.Kill();
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>
        /// A tween plays from its start; nothing here pauses one.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween => t;

    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) => DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) => DOTween.To(() => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) => DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration);
    }
}
