// Stand-in for the Unity engine (coroutines and yield instructions).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float resumeAt;
        int stepFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            stack.Clear();
            owner.coroutines.Remove(this);
        }

        /// <summary>Whether the coroutine may go on now; end-of-frame waits only in the end-of-frame pass.</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (done || owner.destroyed || !owner.gameObject.activeInHierarchy)
                return false;
            if (waitingOn is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame || stepFrame >= Time.frameCount)
                return false;
            if (waitingOn is WaitForSeconds)
                return Time.time >= resumeAt;
            var other = waitingOn as Coroutine;
            return other == null || other.done;
        }

        internal void Step()
        {
            while (!done)
            {
                if (stack.Count == 0)
                {
                    Stop();
                    return;
                }
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done)
                    return;
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                var current = top.Current;
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = current;
                stepFrame = Time.frameCount;
                if (current is WaitForSeconds)
                    resumeAt = Time.time + ((WaitForSeconds)current).seconds;
                return;
            }
        }
    }
}
