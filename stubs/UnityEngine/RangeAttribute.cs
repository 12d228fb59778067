// Stand-in for UnityEngine.RangeAttribute: the engine cannot run here. An inspector attribute; it changes nothing at run time.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
