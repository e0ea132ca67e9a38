// Stand-in for DOTween (DG.Tweening): linear tweens of a Transform that advance with the engine's frames.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear }

    public class Tweener
    {
        public TweenCallback onComplete;
        internal Transform target;
        internal Vector3 from, to;
        internal System.Action<Vector3> apply;
        internal float duration, elapsed;

        /// <summary>
        /// The ease is ignored and every tween here is linear; DOTween would follow the chosen
        /// curve.
        /// </summary>
        public Tweener SetEase(Ease ease) { return this; }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored; DOTween rounds the values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Core.TweenManager.Add(target, target.position, endValue, duration, v => target.position = v);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.localPosition;
            return Core.TweenManager.Add(target, from, new Vector3(endValue, from.y, from.z), duration, v => target.localPosition = new Vector3(v.x, target.localPosition.y, target.localPosition.z));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Core.TweenManager.Add(target, target.localScale, new Vector3(endValue, endValue, endValue), duration, v => target.localScale = v);
        }

        public static int DOKill(this Transform target)
        {
            return Core.TweenManager.running.RemoveAll(t => t.target == target);
        }
    }
}

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        internal static List<Tweener> running = new List<Tweener>();

        internal static Tweener Add(Transform target, Vector3 from, Vector3 to, float duration, System.Action<Vector3> apply)
        {
            Tweener t = new Tweener { target = target, from = from, to = to, duration = duration, apply = apply };
            running.Add(t);
            return t;
        }

        // A tween whose target is gone stops quietly, as does a killed one; a finished one calls onComplete once.
        internal static void Step(float deltaTime)
        {
            foreach (Tweener t in running.ToArray())
            {
                if (!running.Contains(t))
                {
                    continue;
                }
                if (t.target == null)
                {
                    running.Remove(t);
                    continue;
                }
                t.elapsed += deltaTime;
                float k = t.duration <= 0 ? 1 : System.Math.Min(1, t.elapsed / t.duration);
                t.apply(t.from + (t.to - t.from) * k);
                if (k >= 1)
                {
                    running.Remove(t);
                    if (t.onComplete != null) t.onComplete();
                }
            }
        }
    }
}
