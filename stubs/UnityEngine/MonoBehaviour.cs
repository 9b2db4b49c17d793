// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, the base of scripts, with coroutines.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // The first step runs now, as in Unity; the rest from the frame loop.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName);
            if (method == null || method.GetParameters().Length != 0 || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)method.Invoke(this, null), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (mDestroyed || !mGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine, methodName);
            Coroutines.Start(coroutine);
            return coroutine;
        }

        // Stops only the coroutines started by that name.
        public void StopCoroutine(string methodName)
        {
            Coroutines.Stop(c => c.mOwner == this && c.mMethodName == methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.Stop(c => c.mOwner == this);
        }
    }
}
