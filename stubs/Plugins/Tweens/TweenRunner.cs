// Shared by the DOTween and HOTween stand-ins: one tween (delay, duration, easing, a setter run with
// the eased 0..1 progress, completion callback) and the hidden object whose Update drives them all.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PluginTweening
{
    internal class TweenCore
    {
        public object target;
        public float duration;
        public float delay;
        public float elapsed;
        public Func<float, float> ease;
        public Action begin;
        public Action<float> apply;
        public Action complete;
        public bool started;
        public bool killed;

        // returns true once the tween is over
        public bool Step(float dt)
        {
            if (killed) return true;
            if (!started)
            {
                delay -= dt;
                if (delay > 0f) return false;
                started = true;
                if (begin != null) begin();
            }
            elapsed += dt;
            float p = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
            apply(ease(p));
            if (p < 1f) return false;
            killed = true;
            if (complete != null) complete();
            return true;
        }

        // stops the tween; with complete, it first jumps to its end and runs the callback
        public void Kill(bool toEnd)
        {
            if (killed) return;
            killed = true;
            if (!toEnd) return;
            if (!started && begin != null) begin();
            started = true;
            apply(1f);
            if (complete != null) complete();
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        static TweenRunner s_runner;
        static readonly List<TweenCore> s_tweens = new List<TweenCore>();

        public static void Add(TweenCore tween)
        {
            if (s_runner == null)
            {
                GameObject go = new GameObject("[Tweens]");
                DontDestroyOnLoad(go);
                s_runner = go.AddComponent<TweenRunner>();
            }
            s_tweens.Add(tween);
        }

        public static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (TweenCore t in s_tweens.ToArray())
            {
                if (!t.killed && Equals(t.target, target))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        public static float Ease(int kind, float t)
        {
            switch (kind)
            {
                case 1: return t * t;
                case 2: return 1f - (1f - t) * (1f - t);
                case 3: return t * t * t;
                case 4: return 1f - (1f - t) * (1f - t) * (1f - t);
                default: return t;
            }
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (TweenCore t in s_tweens.ToArray())
            {
                if (t.Step(dt)) s_tweens.Remove(t);
            }
        }
    }
}
