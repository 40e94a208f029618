// Stands in for DOTween (namespace DG.Tweening): Transform.DOMove / DOLocalMove / DOScale and
// SpriteRenderer.DOFade start a Tweener that runs on the frame loop from the value the target
// has when its delay ends; OnComplete callbacks run at the end; DOTween.Kill stops a target's tweens.
// The game only imports the namespace.
using PluginTweening;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InCubic,
        OutCubic,
    }

    public delegate void TweenCallback();

    public class Tweener
    {
        internal readonly TweenCore m_core = new TweenCore();
        Ease m_ease = Ease.OutQuad;

        internal Tweener(object target, float duration)
        {
            m_core.target = target;
            m_core.duration = duration;
            m_core.ease = p => TweenRunner.Ease((int)m_ease, p);
            TweenRunner.Add(m_core);
        }

        public Tweener SetDelay(float delay)
        {
            m_core.delay = delay;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            m_ease = ease;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            m_core.complete = () => action();
            return this;
        }

        public void Kill(bool complete = false)
        {
            m_core.Kill(complete);
        }
    }

    public static class DOTween
    {
        public static int Kill(object targetOrId, bool complete = false)
        {
            return TweenRunner.Kill(targetOrId, complete);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Tweener t = new Tweener(target, duration);
            Vector3 from = Vector3.zero;
            t.m_core.begin = () => from = target.position;
            t.m_core.apply = p => target.position = from + (endValue - from) * p;
            return t;
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Tweener t = new Tweener(target, duration);
            Vector3 from = Vector3.zero;
            t.m_core.begin = () => from = target.localPosition;
            t.m_core.apply = p => target.localPosition = from + (endValue - from) * p;
            return t;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Tweener t = new Tweener(target, duration);
            Vector3 from = Vector3.zero;
            t.m_core.begin = () => from = target.localScale;
            t.m_core.apply = p => target.localScale = from + (endValue - from) * p;
            return t;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            Tweener t = new Tweener(target, duration);
            float from = 0f;
            t.m_core.begin = () => from = target.color.a;
            t.m_core.apply = p =>
            {
                Color c = target.color;
                c.a = from + (endValue - from) * p;
                target.color = c;
            };
            return t;
        }
    }
}
