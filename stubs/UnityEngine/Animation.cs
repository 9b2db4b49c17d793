// Stand-in for the Unity engine (UnityEngine): legacy Animation component, its states and clips; keeps what plays and its time, makes no motion and fires no events.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Default, Once and Clamp exist in this stub, and Clamp shares Once's value, so clamped
    /// and one-shot states both stop at the clip's end; Unity's WrapMode also has Loop, PingPong
    /// and ClampForever.
    /// </summary>
    public enum WrapMode { Once = 1, Default = 0, Clamp = 1 }
    /// <summary>
    /// Blend is the only blend mode here; Unity's AnimationBlendMode also has Additive.
    /// </summary>
    public enum AnimationBlendMode { Blend = 0 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        float mLength;
        public AnimationClip() { }
        public float length { get { return mLength; } }
        float mFrameRate = 30f;
        public float frameRate { get { return mFrameRate; } set { mFrameRate = value; } }
        public WrapMode wrapMode { get; set; }
        // A curve makes the clip last at least until the curve's last key.
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            // Only the curve's last key time is used, to lengthen the clip; the path, type and
            // property name are ignored, whereas in Unity the curve animates that property.
            if (curve != null && curve.length > 0) mLength = Math.Max(mLength, curve[curve.length - 1].time);
        }
        internal AnimationClip Part(string newName, int firstFrame, int lastFrame)
        {
            AnimationClip c = new AnimationClip { frameRate = frameRate, wrapMode = wrapMode };
            c.name = newName;
            c.mLength = Math.Max(0, lastFrame - firstFrame) / frameRate;
            return c;
        }
    }

    public class AnimationState
    {
        internal Animation mOwner;
        internal float mTargetWeight, mFadeRate;
        internal bool mStopWhenFaded;
        readonly List<Transform> mMixing = new List<Transform>();
        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            mOwner = owner; this.clip = clip; this.name = name; wrapMode = clip.wrapMode;
        }
        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        float mSpeed = 1f;
        public float speed { get { return mSpeed; } set { mSpeed = value; } }
        public float time { get; set; }
        public float length { get { return clip.length; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        /// <summary>
        /// The transform is only recorded and never read; in Unity, mixing transforms limit the
        /// state to those transforms and, when recursive, their children.
        /// </summary>
        public void AddMixingTransform(Transform mix, bool recursive) { if (!mMixing.Contains(mix)) mMixing.Add(mix); }
        internal WrapMode EffectiveWrap { get { WrapMode w = wrapMode != WrapMode.Default ? wrapMode : mOwner.wrapMode; return w == WrapMode.Default ? WrapMode.Once : w; } }
        internal void Halt() { enabled = false; time = 0f; weight = 0f; mFadeRate = 0f; mStopWhenFaded = false; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> mStates = new List<AnimationState>();
        readonly List<KeyValuePair<string, PlayMode>> mQueue = new List<KeyValuePair<string, PlayMode>>();
        AnimationClip mClip;
        public AnimationClip clip { get { return mClip; } set { mClip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
        bool mPlayAutomatically = true;
        public bool playAutomatically { get { return mPlayAutomatically; } set { mPlayAutomatically = value; } }
        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name] { get { return mStates.Find(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return mStates.ToArray().GetEnumerator(); }
        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) { Debug.LogError("Animation.AddClip: clip is null"); return; }
            RemoveClip(newName);
            mStates.Add(new AnimationState(this, clip, newName));
        }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName, firstFrame, lastFrame, false); }
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame)
        {
            if (clip == null) { Debug.LogError("Animation.AddClip: clip is null"); return; }
            AddClip(clip.Part(newName, firstFrame, lastFrame + (addLoopFrame ? 1 : 0)), newName);
        }
        public void RemoveClip(string clipName) { mStates.RemoveAll(s => s.name == clipName); }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return mClip != null && Play(mClip.name, mode); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        // Starts the state at full weight (from its start unless it already plays) and stops the others the mode names.
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState st = this[animation];
            if (st == null || !gameObject.activeInHierarchy) return false;
            foreach (AnimationState s in mStates) if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) s.Halt();
            if (!st.enabled) st.time = 0f;
            st.enabled = true; st.weight = 1f; st.mFadeRate = 0f; st.mStopWhenFaded = false;
            return true;
        }

        public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
        // Fades the state in and the others the mode names out over fadeLength; those stop once faded.
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            AnimationState st = this[animation];
            if (st == null) return;
            if (fadeLength <= 0f) { Play(animation, mode); return; }
            foreach (AnimationState s in mStates)
            {
                if (s != st && s.enabled && (mode == PlayMode.StopAll || s.layer == st.layer)) Fade(s, 0f, fadeLength, true);
            }
            if (!st.enabled) { st.time = 0f; st.weight = 0f; st.enabled = true; }
            Fade(st, 1f, fadeLength, false);
        }

        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState st = this[animation];
            if (st == null) return;
            if (!st.enabled) { st.time = 0f; st.weight = 0f; st.enabled = true; }
            if (fadeLength <= 0f) { st.weight = targetWeight; st.mFadeRate = 0f; st.mStopWhenFaded = false; }
            else Fade(st, targetWeight, fadeLength, false);
        }

        static void Fade(AnimationState s, float target, float fadeLength, bool stop)
        {
            s.mTargetWeight = target;
            s.mFadeRate = Math.Max(Math.Abs(target - s.weight), 1e-6f) / fadeLength;
            s.mStopWhenFaded = stop;
        }

        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        // PlayNow plays at once; CompleteOthers waits until the states the mode names have all stopped.
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            AnimationState st = this[animation];
            if (st == null) return null;
            if (queue == QueueMode.PlayNow || !OthersPlaying(st, mode)) Play(animation, mode);
            else mQueue.Add(new KeyValuePair<string, PlayMode>(animation, mode));
            return st;
        }
        bool OthersPlaying(AnimationState st, PlayMode mode) { return mStates.Exists(s => s != st && s.enabled && (mode == PlayMode.StopAll || s.layer == st.layer)); }

        public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.Halt(); }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
        // Aligns the normalized time of every playing state in the layer with the first one.
        public void SyncLayer(int layer)
        {
            AnimationState first = mStates.Find(s => s.enabled && s.layer == layer);
            if (first == null) return;
            foreach (AnimationState s in mStates) if (s.enabled && s.layer == layer) s.normalizedTime = first.normalizedTime;
        }

        void Start()
        {
            if (playAutomatically && mClip != null) Play();
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (AnimationState s in mStates.ToArray())
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                if (s.mFadeRate > 0f)
                {
                    s.weight = Mathf.MoveTowards(s.weight, s.mTargetWeight, s.mFadeRate * dt);
                    if (s.weight == s.mTargetWeight)
                    {
                        s.mFadeRate = 0f;
                        if (s.mStopWhenFaded) { s.Halt(); continue; }
                    }
                }
                WrapMode w = s.EffectiveWrap;
                if (w == WrapMode.Once && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f)) s.Halt();
            }
            for (int i = 0; i < mQueue.Count; i++)
            {
                AnimationState st = this[mQueue[i].Key];
                if (st == null) { mQueue.RemoveAt(i--); continue; }
                if (OthersPlaying(st, mQueue[i].Value)) continue;
                Play(mQueue[i].Key, mQueue[i].Value);
                mQueue.RemoveAt(i--);
            }
        }
    }
}
