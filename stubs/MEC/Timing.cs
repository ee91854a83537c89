// Stand-in for More Effective Coroutines (MovementEffects.Timing): coroutines of IEnumerator<float>
// that no GameObject owns. A yielded float is the (scaled) time to resume at: WaitForSeconds(s)
// gives now + s; DeltaTime, 0 or any value not after now mean the next frame. They run in the frame
// step (Engine.OnFrame 20); Engine.Reset kills them all.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    /// <summary>The update loop a coroutine runs in; SlowUpdate runs here like Update.</summary>
    public enum Segment { Update, SlowUpdate }

    public struct CoroutineHandle
    {
        internal readonly int id;
        internal CoroutineHandle(int id) { this.id = id; }
    }

    public static class Timing
    {
        sealed class Routine
        {
            public int id;
            public IEnumerator<float> body;
            public bool done;
            public float resumeAt;
            public int yieldFrame;
            public int waitingFor;
        }

        static readonly List<Routine> running = new List<Routine>();
        static int nextId;
        static int pendingWait;

        static Timing()
        {
            Engine.OnReset(() => { foreach (var r in running) r.done = true; running.Clear(); pendingWait = 0; });
            Engine.OnFrame(20, Frame);
        }

        /// <summary>The delta time of the current frame (scaled); yielding it waits one frame.</summary>
        public static float DeltaTime => Time.deltaTime;

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine) => RunCoroutine(coroutine, Segment.Update);

        /// <summary>Runs the coroutine at once up to its first yield.</summary>
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment)
        {
            if (coroutine == null) return default;
            var r = new Routine { id = ++nextId, body = coroutine };
            running.Add(r);
            Advance(r);
            return new CoroutineHandle(r.id);
        }

        public static void KillCoroutines(CoroutineHandle handle)
        {
            if (handle.id == 0) return;
            var r = running.Find(x => x.id == handle.id);
            if (r == null) return;
            r.done = true;
            running.Remove(r);
        }

        public static float WaitForSeconds(float waitTime) => (float)(Time.timeD + waitTime);

        /// <summary>The coroutine that yields this value waits until the other one has ended (and at
        /// least one frame). Encoded as NaN plus a note of the handle for the yielding coroutine.</summary>
        public static float WaitUntilDone(CoroutineHandle otherCoroutine)
        {
            pendingWait = otherCoroutine.id;
            return float.NaN;
        }

        static bool IsRunning(int id) => id != 0 && running.Exists(x => x.id == id);

        static bool Ready(Routine r)
        {
            if (Time.frameCount <= r.yieldFrame) return false;
            if (r.waitingFor != 0) return !IsRunning(r.waitingFor);
            return float.IsNaN(r.resumeAt) || Time.timeD + 1e-5 >= r.resumeAt;
        }

        static void Advance(Routine r)
        {
            int outerWait = pendingWait;
            pendingWait = 0;
            try
            {
                bool more;
                try { more = r.body.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (r.done) return;
                if (!more) { r.done = true; running.Remove(r); return; }
                r.resumeAt = r.body.Current;
                r.yieldFrame = Time.frameCount;
                r.waitingFor = float.IsNaN(r.resumeAt) ? pendingWait : 0;
            }
            finally { pendingWait = outerWait; }
        }

        static void Frame()
        {
            foreach (var r in running.ToArray())
                if (!r.done && Ready(r)) Advance(r);
        }
    }
}
