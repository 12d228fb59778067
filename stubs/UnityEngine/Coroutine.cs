// Stand-in for UnityEngine.Coroutine: the engine cannot run here. A running routine with its stack
// of nested enumerators and the instruction it waits on.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Steps a routine and any enumerators it yields, kept on a stack, no more than once per frame,
    /// and waits between steps on the instruction last yielded.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingOn;
        private int frameAdvanced = -1;

        internal Coroutine(IEnumerator routine)
        {
            Routine = routine;
            stack.Push(routine);
        }

        internal IEnumerator Routine { get; }

        internal bool Done { get; private set; }

        internal void Stop()
        {
            Done = true;
        }

        /// <summary>
        /// Runs the routine on to its next wait, unless what it waits on is not over yet.
        /// </summary>
        internal void Advance()
        {
            if (Done || frameAdvanced == Time.frameCount)
            {
                return;
            }
            frameAdvanced = Time.frameCount;
            if (!IsOver(waitingOn))
            {
                return;
            }
            waitingOn = null;
            while (!Done && stack.Count > 0)
            {
                bool more;
                try
                {
                    more = stack.Peek().MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e is TargetInvocationException t ? t.InnerException : e);
                    Done = true;
                    return;
                }
                if (Done)
                {
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object current = stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds wait)
                {
                    wait.Until = Time.time + wait.Seconds;
                }
                waitingOn = current;
                return;
            }
            Done = true;
        }

        private static bool IsOver(object instruction)
        {
            switch (instruction)
            {
                case null:
                    return true;
                case WaitForSeconds wait:
                    return Time.time >= wait.Until - 1e-5f;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case Coroutine other:
                    return other.Done;
                case AsyncOperation operation:
                    return operation.isDone;
                // WaitForFixedUpdate and WaitForEndOfFrame are not told apart here: any other
                // yielded value resumes in the next frame's coroutine pass, as null does.
                default:
                    return true;
            }
        }
    }
}
