// Stand-in of UnityEngine's coroutine types (YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation) and their scheduler.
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
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Yielded, it is run as a nested routine: it waits a frame at a time while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    /// <summary>
    /// Unlike Unity's AsyncOperation, this stub has no completed event, allowSceneActivation or
    /// priority, and it is done only once Complete is called.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        private bool _isDone;
        internal float _progress;

        public bool isDone
        {
            get { return _isDone; }
        }

        public float progress
        {
            get { return _isDone ? 1f : _progress; }
        }

        internal void Complete()
        {
            _isDone = true;
            _progress = 1f;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        internal Func<bool> _ready;
        internal bool _endOfFrame;
        internal int _frame;

        internal Coroutine()
        {
        }
    }

    internal static class Coroutines
    {
        internal static List<Coroutine> All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine();
            co._owner = owner;
            co._routine = routine;
            co._stack.Push(routine);
            All.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co != null)
            {
                co._done = true;
                All.Remove(co);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in All.ToArray())
            {
                if (ReferenceEquals(co._owner, owner))
                {
                    Stop(co);
                }
            }
        }

        // Runs the routine up to its next wait (or its end).
        private static void Advance(Coroutine co)
        {
            while (co._stack.Count > 0 && !co._done)
            {
                var e = co._stack.Peek();
                bool moved;
                try
                {
                    moved = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Engine.LogException(ex);
                    Stop(co);
                    return;
                }
                if (co._done)
                {
                    return;
                }
                if (!moved)
                {
                    co._stack.Pop();
                    continue;
                }
                var y = e.Current;
                var nested = y as IEnumerator;
                if (nested != null)
                {
                    co._stack.Push(nested);
                    continue;
                }
                co._frame = Time.frameCount;
                co._endOfFrame = y is WaitForEndOfFrame;
                co._ready = null;
                if (y is WaitForSeconds)
                {
                    var until = Time.time + ((WaitForSeconds)y)._seconds;
                    co._ready = () => Time.time >= until;
                }
                else if (y is Coroutine)
                {
                    var other = (Coroutine)y;
                    co._ready = () => other._done;
                }
                else if (y is AsyncOperation)
                {
                    var op = (AsyncOperation)y;
                    co._ready = () => op.isDone;
                }
                return;
            }
            co._done = true;
            All.Remove(co);
        }

        // Resumes the routines whose wait is over: after Update (endOfFrame false) or at the end of the frame.
        internal static void Resume(bool endOfFrame)
        {
            foreach (var co in All.ToArray())
            {
                if (co._done || co._endOfFrame != endOfFrame)
                {
                    continue;
                }
                if (!Object.IsAlive(co._owner) || !co._owner._go.activeInHierarchy)
                {
                    Stop(co);
                    continue;
                }
                if (!endOfFrame && co._frame >= Time.frameCount)
                {
                    continue;
                }
                bool ready;
                try
                {
                    ready = co._ready == null || co._ready();
                }
                catch (Exception ex)
                {
                    Engine.LogException(ex);
                    Stop(co);
                    continue;
                }
                if (ready)
                {
                    Advance(co);
                }
            }
        }
    }
}
