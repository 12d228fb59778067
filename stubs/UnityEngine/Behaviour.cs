// Stand-in for UnityEngine.Behaviour: the engine cannot run here. A component that can be enabled;
// it receives Unity's messages (Awake, OnEnable, Start, Update, ...) by method name, as Unity sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs a script's message methods by name through Send, found by reflection and cached per
    /// type and message; Wake, Sleep and the enabled setter keep Awake to one call and OnEnable and
    /// OnDisable in pairs.
    /// </summary>
    public class Behaviour : Component
    {
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        private bool isEnabled = true;
        internal bool awoken;
        internal bool onEnabled;
        internal bool started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (value == isEnabled)
                {
                    return;
                }
                isEnabled = value;
                if (!awoken || !gameObject.activeInHierarchy)
                {
                    return;
                }
                if (value && !onEnabled)
                {
                    onEnabled = true;
                    Send("OnEnable");
                }
                else if (!value && onEnabled)
                {
                    onEnabled = false;
                    Send("OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => awoken && isEnabled && gameObject.activeInHierarchy;

        internal override void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (isEnabled && !onEnabled && gameObject.activeInHierarchy && !destroyed)
            {
                onEnabled = true;
                Send("OnEnable");
            }
        }

        internal override void Sleep()
        {
            if (onEnabled)
            {
                onEnabled = false;
                Send("OnDisable");
            }
        }

        internal override Component CloneInto(GameObject owner)
        {
            var copy = (Behaviour)base.CloneInto(owner);
            copy.awoken = copy.onEnabled = copy.started = false;
            return copy;
        }

        /// <summary>
        /// Calls the message method of that name if the script has one; an exception is logged and
        /// the frame goes on, as in Unity.
        /// </summary>
        internal object Send(string message, params object[] args)
        {
            // Unlike Unity, where only MonoBehaviour scripts receive these messages, every
            // subclass of this stub gets them, so stub components such as AudioSource run their
            // own OnEnable.
            MethodInfo method = Find(GetType(), message, args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                object result = method.Invoke(this, method.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine && this is MonoBehaviour mono)
                {
                    mono.StartCoroutine(routine);
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal bool Has(string message) => Find(GetType(), message, 0) != null;

        private static MethodInfo Find(Type type, string message, int argCount)
        {
            if (messages.TryGetValue((type, message), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Behaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == message && m.GetParameters().Length <= argCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            messages[(type, message)] = found;
            return found;
        }
    }
}
