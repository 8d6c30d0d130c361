// Stand-in for the engine's coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        MonoBehaviour owner;
        string methodName;
        object waitingFor;
        float resumeAt;
        bool finished;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, methodName = methodName };
            if (routine == null) c.finished = true;
            else
            {
                c.stack.Push(routine);
                running.Add(c);
                c.Step();
            }
            return c;
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (var c in running.Where(c => ReferenceEquals(c.owner, owner) && c.methodName == methodName)) c.finished = true;
        }

        internal static void StepAll()
        {
            foreach (var c in running.ToList())
            {
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) c.finished = true;
                if (!c.finished && c.Ready()) c.Step();
            }
            running.RemoveAll(c => c.finished);
        }

        bool Ready()
        {
            switch (waitingFor)
            {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case Coroutine other: return other.finished;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                // Any other yielded value, null included, resumes at the next frame's StepAll,
                // after Update, whereas Unity resumes some instructions, such as
                // WaitForEndOfFrame, at other points of the frame.
                default: return true;
            }
        }

        void Step()
        {
            while (!finished)
            {
                if (stack.Count == 0)
                {
                    finished = true;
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
                    Engine.errors.Add(e);
                    finished = true;
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = current;
                if (current is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
                return;
            }
        }
    }
}
