// Stand-in for the engine's coroutines and the yield instructions they wait on; Player resumes them each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Any yielded object with a bool keepWaiting property is polled each frame by reflection,
    /// while the engine polls only a CustomYieldInstruction and makes another unknown object wait
    /// one frame.
    /// </summary>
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

    /// <summary>
    /// This derives straight from YieldInstruction and has no waitTime or keepWaiting, unlike the
    /// engine, where it is a CustomYieldInstruction.
    /// </summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            Realtime,
            EndOfFrame,
            FixedUpdate,
            Inner,
            Custom
        }

        internal static readonly List<Coroutine> running = new List<Coroutine>();

        private readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private Wait wait;
        private double resumeAt;
        private int yieldFrame;
        private Coroutine inner;
        private bool ownsInner;
        private Coroutine waiter;
        private object custom;
        private PropertyInfo keepWaiting;
        private bool done;

        private Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        // Runs at once up to the first yield, as the engine does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            running.Add(c);
            c.Advance();
            return c;
        }

        internal void Stop()
        {
            done = true;
            if (ownsInner && inner != null)
            {
                inner.Stop();
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner == (object)owner)
                {
                    c.Stop();
                }
            }
        }

        // Resumes every coroutine whose wait ends in this part of the frame.
        internal static void Resume(Wait phase)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.done && c.IsReady(phase))
                {
                    c.Advance();
                }
            }
            running.RemoveAll(c => c.done);
        }

        private bool IsReady(Wait phase)
        {
            const double slack = 1e-6;
            bool later = Time.frameCount > yieldFrame;
            switch (wait)
            {
                case Wait.NextFrame:
                    return phase == Wait.NextFrame && later;
                case Wait.Seconds:
                    return phase == Wait.NextFrame && later && Time.timeExact + slack >= resumeAt;
                case Wait.Realtime:
                    return phase == Wait.NextFrame && later && Time.realtimeExact + slack >= resumeAt;
                case Wait.Custom:
                    return phase == Wait.NextFrame && later && !(bool)keepWaiting.GetValue(custom);
                default:
                    return phase == wait;
            }
        }

        private void Advance()
        {
            while (!done)
            {
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (done)
                {
                    return;
                }
                if (!more)
                {
                    Finish();
                    return;
                }
                object y = routine.Current;
                yieldFrame = Time.frameCount;
                wait = Wait.NextFrame;
                if (y is WaitForSeconds)
                {
                    wait = Wait.Seconds;
                    resumeAt = Time.timeExact + ((WaitForSeconds)y).seconds;
                    return;
                }
                if (y is WaitForSecondsRealtime)
                {
                    wait = Wait.Realtime;
                    resumeAt = Time.realtimeExact + ((WaitForSecondsRealtime)y).seconds;
                    return;
                }
                if (y is WaitForEndOfFrame)
                {
                    wait = Wait.EndOfFrame;
                    return;
                }
                if (y is WaitForFixedUpdate)
                {
                    wait = Wait.FixedUpdate;
                    return;
                }
                PropertyInfo keep = y == null ? null : y.GetType().GetProperty("keepWaiting");
                if (keep != null && keep.PropertyType == typeof(bool))
                {
                    wait = Wait.Custom;
                    custom = y;
                    keepWaiting = keep;
                    return;
                }
                inner = y as Coroutine;
                ownsInner = false;
                if (y is IEnumerator)
                {
                    inner = Start(owner, (IEnumerator)y);
                    ownsInner = true;
                }
                if (inner != null)
                {
                    if (inner.done)
                    {
                        continue;
                    }
                    inner.waiter = this;
                    wait = Wait.Inner;
                }
                return;
            }
        }

        // A finished inner coroutine hands control straight back to the one that waits on it.
        private void Finish()
        {
            done = true;
            Coroutine w = waiter;
            waiter = null;
            if (w != null && !w.done)
            {
                w.Advance();
            }
        }
    }
}
