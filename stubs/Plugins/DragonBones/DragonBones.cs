// Stands in for DragonBones' Unity runtime (UnityArmatureComponent, Animation, AnimationState,
// EventObject). Art is blank (the armature only keeps its colour and sorting order): every named
// animation exists and one play of it lasts one second. The armature keeps its animation state,
// advances it on the frame loop and sends the listeners "loopComplete" after each play but the
// last and "complete" after the last.
// playTimes: 0 plays forever, n > 0 n times, -1 the data's default (once).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public class EventObject
    {
        public const string LOOP_COMPLETE = "loopComplete";
        public const string COMPLETE = "complete";

        public string type;
        public AnimationState animationState;
    }

    public class AnimationState
    {
        internal const float BlankDuration = 1f;

        internal AnimationState(string name, int playTimes)
        {
            this.name = name;
            this.playTimes = playTimes;
            totalTime = BlankDuration;
            isPlaying = true;
        }

        public string name { get; private set; }
        public float totalTime { get; private set; }
        internal int playTimes { get; private set; }
        internal int currentPlayTimes { get; set; }
        internal float currentTime { get; set; }
        internal bool isPlaying { get; set; }
    }

    public class Animation
    {
        readonly UnityArmatureComponent m_armature;
        AnimationState m_state;

        internal Animation(UnityArmatureComponent armature)
        {
            m_armature = armature;
        }

        internal UnityArmatureComponent armature
        {
            get { return m_armature; }
        }

        /// <summary>
        /// With no name and nothing played yet this returns null, where DragonBones plays the
        /// armature data's default animation. A finished state is only marked playing again and
        /// keeps its play count, so the next Advance sends "complete" at once instead of replaying
        /// the animation from the start.
        /// </summary>
        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            if (string.IsNullOrEmpty(animationName))
            {
                if (m_state == null)
                {
                    return null;
                }
                m_state.isPlaying = true;
                return m_state;
            }
            m_state = new AnimationState(animationName, playTimes < 0 ? 1 : playTimes);
            return m_state;
        }

        public void Stop(string animationName = null)
        {
            if (m_state != null && (animationName == null || animationName == m_state.name))
            {
                m_state.isPlaying = false;
            }
        }

        public bool HasAnimation(string animationName)
        {
            return !string.IsNullOrEmpty(animationName);
        }

        public AnimationState GetState(string animationName)
        {
            return m_state != null && m_state.name == animationName ? m_state : null;
        }

        internal void Advance(float passedTime)
        {
            AnimationState state = m_state;
            if (state == null || !state.isPlaying)
            {
                return;
            }
            state.currentTime += passedTime;
            while (state == m_state && state.isPlaying && state.currentTime >= state.totalTime)
            {
                state.currentTime -= state.totalTime;
                state.currentPlayTimes++;
                if (state.playTimes > 0 && state.currentPlayTimes >= state.playTimes)
                {
                    state.currentTime = state.totalTime;
                    state.isPlaying = false;
                    m_armature.Dispatch(EventObject.COMPLETE, state);
                }
                else
                {
                    m_armature.Dispatch(EventObject.LOOP_COMPLETE, state);
                }
            }
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        public string animationName;
        public Color color = Color.white;
        public int sortingOrder;

        [NonSerialized]
        Animation m_animation;
        [NonSerialized]
        Dictionary<string, List<Action<string, EventObject>>> m_listeners;

        /// <summary>
        /// This is built on first use and never null, even with no armature built, where
        /// DragonBones returns null.
        /// </summary>
        public Animation animation
        {
            get
            {
                if (m_animation == null || m_animation.armature != this)
                {
                    m_animation = new Animation(this);
                }
                return m_animation;
            }
        }

        public void AddEventListener(string type, Action<string, EventObject> listener)
        {
            if (m_listeners == null)
            {
                m_listeners = new Dictionary<string, List<Action<string, EventObject>>>();
            }
            List<Action<string, EventObject>> list;
            if (!m_listeners.TryGetValue(type, out list))
            {
                m_listeners[type] = list = new List<Action<string, EventObject>>();
            }
            list.Add(listener);
        }

        internal void Dispatch(string type, AnimationState state)
        {
            List<Action<string, EventObject>> list;
            if (m_listeners == null || !m_listeners.TryGetValue(type, out list))
            {
                return;
            }
            EventObject e = new EventObject { type = type, animationState = state };
            foreach (Action<string, EventObject> listener in list.ToArray())
            {
                listener(type, e);
            }
        }

        void Start()
        {
            if (!string.IsNullOrEmpty(animationName))
            {
                animation.Play(animationName);
            }
        }

        void Update()
        {
            animation.Advance(Time.deltaTime);
        }
    }
}
