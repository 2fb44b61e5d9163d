// Stand-in for Unity's Coroutine (UnityEngine): an IEnumerator run by its MonoBehaviour; it runs to its first
// yield at once, then resumes after the frame's Updates: `yield return null` next frame, WaitForSeconds when
// that much scaled time has passed, a nested IEnumerator or Coroutine when that one ends. It dies when its
// object is deactivated or destroyed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> all = new List<Coroutine>();

        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        bool done;
        int yieldFrame;           // frame of the last yield: resume only in a later frame
        double resumeTime;        // scaled time for WaitForSeconds
        Coroutine waitingOn;      // nested coroutine being waited for
        Coroutine waiter;         // the coroutine waiting for this one
        bool nested;              // started from a yielded IEnumerator: dies with its waiter

        Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            var c = new Coroutine(owner, routine);
            all.Add(c);
            c.MoveNext();
            return c;
        }

        void MoveNext()
        {
            if (done) return;
            object current;
            try
            {
                if (!routine.MoveNext()) { Finish(); return; }
                current = routine.Current;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish();
                return;
            }
            yieldFrame = Time.frameCount;
            resumeTime = Time.scaledTime;
            waitingOn = null;
            if (current is WaitForSeconds w) resumeTime = Time.scaledTime + w.seconds;
            else if (current is Coroutine c && !c.done) { waitingOn = c; c.waiter = this; }
            else if (current is IEnumerator e)
            {
                var child = new Coroutine(owner, e) { nested = true };
                all.Add(child);
                child.MoveNext();
                if (!child.done) { waitingOn = child; child.waiter = this; }   // else resumes next frame
            }
        }

        void Finish()
        {
            done = true;
            Coroutine w = waiter;
            waiter = null;
            if (w != null && !w.done && w.waitingOn == this)
            {
                w.waitingOn = null;
                if (Alive(w.owner)) w.MoveNext();
            }
        }

        void Kill()
        {
            done = true;
            if (waitingOn != null && waitingOn.nested) waitingOn.Kill();
        }

        static bool Alive(MonoBehaviour mb) => mb != null && mb.gameObject != null && mb.gameObject.activeInHierarchy;

        // The coroutine pass of a frame (after Update).
        internal static void RunFrame()
        {
            foreach (Coroutine c in all.ToArray())
            {
                if (c.done) continue;
                if (!Alive(c.owner)) { c.Kill(); continue; }
                if (c.waitingOn != null || Time.frameCount <= c.yieldFrame || Time.scaledTime + 1e-6 < c.resumeTime) continue;
                c.MoveNext();
            }
            all.RemoveAll(c => c.done);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in all)
                if ((object)c.owner == owner) c.Kill();
        }

        internal static void Clear()
        {
            foreach (Coroutine c in all) c.done = true;
            all.Clear();
        }
    }
}
