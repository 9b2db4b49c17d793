/*
 * Serializes calls to one action. Operation runs the first request at once and pushes later ones
 * while a call is in progress. When the caller reports completion through CallbackReceived, it
 * notifies OnCallback and then runs only the most recently pushed request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RequestStack<T> where T : new()
{

    public Stack<T> stack = new Stack<T>();

    private Action<T> Action;
    private Action<T> OnCallback; 

    private bool mProcessingCall;

    private T mCurrent;
    private T mLastRequest;


    public RequestStack(Action<T> pAction, Action<T> pOnCallback)
    {
        Action = pAction;
        OnCallback = pOnCallback;
    }

    public void Operation(T pEntry)
    {
        if (!mProcessingCall)
        {
            mProcessingCall = true;
            mLastRequest = pEntry;
            Action.Invoke(pEntry);
            return;
        }
        stack.Push(pEntry);
    }

    public void CallbackReceived()
    {
            if (mCurrent != null && OnCallback != null)
                OnCallback(mCurrent);
            
            mCurrent = mLastRequest;
            if (stack.Count == 0)
            {
                mProcessingCall = false;
                return;
            }
              
            var lRequest = stack.Pop();
            // Requests pushed earlier are discarded, e.g. pushing A, B and C while busy leaves
            // only C to run.
            stack = new Stack<T>();
            mProcessingCall = false;

            Operation(lRequest);
    }
}
