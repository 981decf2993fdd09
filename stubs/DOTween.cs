// Stand-in for DOTween (DG.Tweening): tweens advance each frame over their duration on the ease
// curve they are given and end on their target value; a tween whose target is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutCirc, InOutBack }

    public delegate void TweenCallback<in T>(T value);

    public class Tween
    {
        internal float duration, elapsed;
        internal Ease ease;
        internal Action<float> apply;
        internal Func<bool> alive = () => true;
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();

        public static void KillAll() => s_Tweens.Clear();

        internal static T Add<T>(T tween) where T : Tween
        {
            s_Tweens.Add(tween);
            return tween;
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (!tween.alive())
                {
                    s_Tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += deltaTime;
                float t = tween.duration > 0 ? Math.Min(1, tween.elapsed / tween.duration) : 1;
                tween.apply(t < 1 ? Evaluate(tween.ease, t) : 1);
                if (t >= 1) s_Tweens.Remove(tween);
            }
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutBack:
                    const float s = 1.70158f * 1.525f;
                    t *= 2;
                    if (t < 1) return 0.5f * (t * t * ((s + 1) * t - s));
                    t -= 2;
                    return 0.5f * (t * t * ((s + 1) * t + s) + 2);
                default:
                    return t;
            }
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) =>
            DOTween.Add(new Tweener { duration = duration, apply = t => onVirtualUpdate(from + (to - from) * t) });
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return DOTween.Add(new Tweener
            {
                duration = duration,
                alive = () => target != null,
                apply = t => target.position = start + (endValue - start) * t,
            });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }
    }
}
