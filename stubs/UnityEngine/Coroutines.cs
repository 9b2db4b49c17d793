// Stand-in for the Unity engine (UnityEngine): coroutines, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Something a coroutine can wait on until it is done (AsyncOperation, WWW).
    internal interface IWaitable
    {
        bool Done { get; }
    }

    public class AsyncOperation : YieldInstruction, IWaitable
    {
        internal bool mDone;
        internal float mProgress;

        public bool isDone
        {
            get { return Done; }
        }

        public float progress
        {
            get { return Done ? 1f : mProgress; }
        }

        bool mAllowSceneActivation = true;
        public bool allowSceneActivation { get { return mAllowSceneActivation; } set { mAllowSceneActivation = value; } }

        internal virtual bool Done
        {
            get { return mDone; }
        }

        bool IWaitable.Done
        {
            get { return Done; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoutine;
        internal readonly string mMethodName;
        internal bool mDone;
        internal Func<bool> mReady;
        internal bool mAtEndOfFrame;
        internal Coroutine mWaitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            mOwner = owner;
            mRoutine = routine;
            mMethodName = methodName;
        }
    }

    // The scheduler the frame loop drives.
    internal static class Coroutines
    {
        static readonly List<Coroutine> sRunning = new List<Coroutine>();

        internal static void Reset()
        {
            sRunning.Clear();
        }

        internal static void Start(Coroutine c)
        {
            sRunning.Add(c);
            Step(c);
        }

        static void Step(Coroutine c)
        {
            if (c.mDone)
            {
                return;
            }
            bool more;
            try
            {
                more = c.mRoutine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.mDone)
            {
                return;
            }
            if (!more)
            {
                Finish(c);
                return;
            }
            Wait(c, c.mRoutine.Current);
        }

        static void Finish(Coroutine c)
        {
            c.mDone = true;
            sRunning.Remove(c);
            foreach (Coroutine parent in sRunning.Where(p => p.mWaitingFor == c).ToList())
            {
                parent.mWaitingFor = null;
                Step(parent);
            }
        }

        static void Wait(Coroutine c, object instruction)
        {
            int frame = Time.frameCount;
            c.mAtEndOfFrame = false;
            c.mWaitingFor = null;
            if (instruction is WaitForSeconds)
            {
                float until = Time.time + ((WaitForSeconds)instruction).mSeconds;
                c.mReady = () => Time.frameCount > frame && Time.time >= until;
            }
            else if (instruction is WaitForEndOfFrame)
            {
                int target = Engine.InFrame && !Engine.AtEndOfFrame ? frame : frame + 1;
                c.mAtEndOfFrame = true;
                c.mReady = () => Time.frameCount >= target;
            }
            else if (instruction is Coroutine && !((Coroutine)instruction).mDone)
            {
                Coroutine other = (Coroutine)instruction;
                c.mWaitingFor = other;
                c.mReady = () => other.mDone;
            }
            else if (instruction is IWaitable)
            {
                IWaitable op = (IWaitable)instruction;
                c.mReady = () => op.Done && Time.frameCount > frame;
            }
            else
            {
                c.mReady = () => Time.frameCount > frame;
            }
        }

        internal static void Stop(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in sRunning.Where(which).ToList())
            {
                c.mDone = true;
                sRunning.Remove(c);
            }
        }

        // Resumes the coroutines whose wait is over: the ordinary ones after Update, or those waiting for the end of the frame.
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in sRunning.ToList())
            {
                if (!c.mDone && c.mAtEndOfFrame == endOfFrame && c.mReady())
                {
                    Step(c);
                }
            }
        }
    }
}
