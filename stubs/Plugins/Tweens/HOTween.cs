// Stands in for HOTween (namespace Holoville.HOTween): HOTween.To(target, duration, TweenParms)
// tweens the named fields or properties (float, Vector3, Color) of the target on the frame loop,
// from the values they hold when the delay ends, and calls OnComplete at the end.
// The game only imports the namespace.
using System;
using System.Collections.Generic;
using System.Reflection;
using PluginTweening;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseInQuad,
        EaseOutQuad,
        EaseInCubic,
        EaseOutCubic,
    }

    public class TweenDelegate
    {
        public delegate void TweenCallback();
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> m_props = new List<KeyValuePair<string, object>>();
        internal float m_delay;
        internal EaseType m_ease = EaseType.EaseOutQuad;
        internal TweenDelegate.TweenCallback m_onComplete;

        public TweenParms Prop(string propName, object endVal)
        {
            m_props.Add(new KeyValuePair<string, object>(propName, endVal));
            return this;
        }

        public TweenParms Delay(float delay)
        {
            m_delay = delay;
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            m_ease = easeType;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback function)
        {
            m_onComplete = function;
            return this;
        }
    }

    public class Tweener
    {
        internal readonly TweenCore m_core = new TweenCore();

        public void Kill()
        {
            m_core.Kill(false);
        }
    }

    public static class HOTween
    {
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            Tweener tweener = new Tweener();
            TweenCore core = tweener.m_core;
            core.target = target;
            core.duration = duration;
            core.delay = parms.m_delay;
            EaseType ease = parms.m_ease;
            core.ease = p => TweenRunner.Ease((int)ease, p);
            List<Action<float>> setters = new List<Action<float>>();
            core.begin = () =>
            {
                foreach (KeyValuePair<string, object> prop in parms.m_props)
                {
                    setters.Add(Setter(target, prop.Key, prop.Value));
                }
            };
            core.apply = p => setters.ForEach(s => s(p));
            if (parms.m_onComplete != null)
            {
                TweenDelegate.TweenCallback done = parms.m_onComplete;
                core.complete = () => done();
            }
            TweenRunner.Add(core);
            return tweener;
        }

        public static int Kill(object target)
        {
            return TweenRunner.Kill(target, false);
        }

        static Action<float> Setter(object target, string name, object end)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            Type type = target.GetType();
            PropertyInfo pi = type.GetProperty(name, flags);
            FieldInfo fi = pi == null ? type.GetField(name, flags) : null;
            Func<object> get = () => pi != null ? pi.GetValue(target, null) : fi.GetValue(target);
            Action<object> set = v => { if (pi != null) pi.SetValue(target, v, null); else fi.SetValue(target, v); };
            object start = get();
            if (start is Vector3)
            {
                Vector3 a = (Vector3)start, b = (Vector3)end;
                return p => set(a + (b - a) * p);
            }
            if (start is Color)
            {
                Color a = (Color)start, b = (Color)end;
                return p => set(new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p));
            }
            float from = Convert.ToSingle(start), to = Convert.ToSingle(end);
            return p => set(Convert.ChangeType(from + (to - from) * p, start.GetType()));
        }
    }
}
