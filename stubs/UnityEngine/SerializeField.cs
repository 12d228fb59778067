// Stand-in for UnityEngine.SerializeField: the engine cannot run here. An inspector attribute; it changes nothing at run time.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class SerializeField : Attribute
    {
    }
}
