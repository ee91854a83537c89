// Stand-in for Unity's coroutines and yield instructions: Coroutine, WaitForSeconds (scaled time),
// WaitForSecondsRealtime, WaitForEndOfFrame, nested IEnumerators and Coroutines. Engine.Step
// resumes them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitingOn;
        double resumeAt;
        int startFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal bool Ready(bool endOfFrame)
        {
            switch (waitingOn)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds w: return !endOfFrame && Time.timeD >= resumeAt - 1e-6;
                case WaitForSecondsRealtime w: return !endOfFrame && Time.unscaledTimeD >= resumeAt - 1e-6;
                case Coroutine c: return !endOfFrame && c.done;
                default: return !endOfFrame && Time.frameCount > startFrame;
            }
        }

        internal void Advance()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitingOn = y;
                startFrame = Time.frameCount;
                if (y is WaitForSeconds ws) resumeAt = Time.timeD + ws.seconds;
                if (y is WaitForSecondsRealtime wr) resumeAt = Time.unscaledTimeD + wr.waitTime;
                return;
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }
}
