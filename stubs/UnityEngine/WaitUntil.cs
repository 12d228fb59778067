// Stand-in for UnityEngine.WaitUntil: the engine cannot run here. A coroutine waits until the condition holds.
using System;

namespace UnityEngine
{
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> condition;

        public WaitUntil(Func<bool> predicate)
        {
            condition = predicate;
        }

        public override bool keepWaiting => !condition();
    }
}
