// Stand-in for the DOTween tweening library: tweens and sequences that advance with the engine's
// frames (on unscaled time with SetUpdate(true)), with eases, callbacks, Complete, Kill and Restart,
// and the shortcut extensions the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutExpo, InOutQuint }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        private static bool hooked;

        public static Ease defaultEaseType = Ease.OutQuad;

        public static Sequence Sequence() { return Track(new Sequence()); }

        internal static T Track<T>(T tween) where T : Tween
        {
            if (!hooked)
            {
                hooked = true;
                Engine.OnFrame += Update;
            }
            active.Add(tween);
            return tween;
        }

        private static void Update()
        {
            foreach (var t in active.ToArray())
                if (t.playing && !t.killed) t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            active.RemoveAll(t => t.killed);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InOutQuint: return t < 0.5f ? 16 * (float)Math.Pow(t, 5) : 1 - (float)Math.Pow(-2 * t + 2, 5) / 2;
                default: return t;
            }
        }
    }

    public abstract class Tween
    {
        internal bool playing = true, killed, unscaled, completed, nested;
        internal Action onComplete;
        internal float elapsed;

        internal abstract float Duration { get; }
        internal abstract void Apply(float elapsed);
        internal virtual void OnRestart() { }

        internal void Advance(float dt)
        {
            if (completed) return;
            elapsed = Math.Min(elapsed + dt, Duration);
            Apply(elapsed);
            if (elapsed >= Duration) Finish();
        }

        internal void Finish()
        {
            completed = true;
            if (!nested) killed = true;
            onComplete?.Invoke();
        }

        public void Kill(bool complete = false)
        {
            if (complete) Complete();
            killed = true;
        }

        public void Complete()
        {
            if (completed || killed) return;
            elapsed = Duration;
            Apply(elapsed);
            Finish();
        }

        /// <summary>
        /// In DOTween a tween is killed on completion by default, and a killed tween can no longer
        /// be used. Restart here revives a completed or killed tween and puts a top-level one back
        /// on the active list.
        /// </summary>
        public void Restart()
        {
            completed = false;
            killed = false;
            playing = true;
            elapsed = 0;
            OnRestart();
            if (!DOTween.active.Contains(this) && !nested) DOTween.active.Add(this);
        }

        public void Play() { playing = true; }
    }

    public class Tweener : Tween
    {
        private readonly float duration;
        private readonly Action<float> setter;
        internal Ease ease = DOTween.defaultEaseType;

        internal Tweener(float duration, Action<float> setter)
        {
            this.duration = duration;
            this.setter = setter;
        }

        internal override float Duration { get { return duration; } }

        internal override void Apply(float elapsed)
        {
            setter(duration <= 0 ? 1f : DOTween.Evaluate(ease, elapsed / duration));
        }
    }

    public class Sequence : Tween
    {
        private readonly List<(float start, Tween tween, Action callback)> items = new List<(float, Tween, Action)>();
        private float length;

        internal override float Duration { get { return length; } }

        public Sequence Append(Tween tween)
        {
            tween.nested = true;
            DOTween.active.Remove(tween);
            items.Add((length, tween, null));
            length += tween.Duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            length += interval;
            return this;
        }

        public Sequence AppendCallback(Action callback)
        {
            items.Add((length, null, callback));
            return this;
        }

        internal override void Apply(float elapsed)
        {
            foreach (var item in items.ToArray())
            {
                if (elapsed < item.start || killed) continue;
                if (item.tween == null)
                {
                    if (fired.Add(item.callback)) item.callback();
                }
                else if (!item.tween.completed)
                {
                    item.tween.elapsed = Math.Min(elapsed - item.start, item.tween.Duration);
                    item.tween.Apply(item.tween.elapsed);
                    if (item.tween.elapsed >= item.tween.Duration) item.tween.Finish();
                }
            }
        }

        internal override void OnRestart()
        {
            fired.Clear();
            foreach (var item in items)
                if (item.tween != null)
                {
                    item.tween.completed = false;
                    item.tween.elapsed = 0;
                }
        }

        private readonly HashSet<Action> fired = new HashSet<Action>();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        /// <summary>
        /// In this stub SetEase changes only single tweens; DOTween also uses it to ease a whole
        /// Sequence.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t is Tweener tw) tw.ease = ease; return t; }
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        private static Tweener To(float duration, Action<float> setter) { return DOTween.Track(new Tweener(duration, setter)); }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            // The start value is read when the tween is created, whereas DOTween reads it when the
            // tween starts playing.
            Vector3 start = target.position;
            return To(duration, t => { if (target != null) target.position = Vector3.Lerp(start, endValue, t); });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return To(duration, t => { if (target != null) target.localScale = Vector3.Lerp(start, endValue, t); });
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            float start = target.localScale.x;
            return To(duration, t => { if (target != null) target.localScale = new Vector3(Mathf.Lerp(start, endValue, t), target.localScale.y, target.localScale.z); });
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float start = target.fillAmount;
            return To(duration, t => { if (target != null) target.fillAmount = Mathf.Lerp(start, endValue, t); });
        }

        /// <summary>Shakes around the start position with a strength that fades out, then returns to it.</summary>
        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3, int vibrato = 10, float randomness = 90)
        {
            Vector3 start = target.transform.position;
            return To(duration, t =>
            {
                if (target == null) return;
                if (t >= 1) { target.transform.position = start; return; }
                float angle = UnityEngine.Random.Range(-randomness, randomness) * Mathf.PI / 180f;
                float power = strength * (1 - t) * Math.Abs(Mathf.Sin(t * vibrato * Mathf.PI));
                target.transform.position = start + new Vector3(power * (float)Math.Cos(angle), power * (float)Math.Sin(angle), 0);
            });
        }
    }
}
