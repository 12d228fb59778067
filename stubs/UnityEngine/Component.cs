// Stand-in for UnityEngine.Component: the engine cannot run here. A part of a GameObject with the
// lookups scripts call; Behaviour and MonoBehaviour add the lifecycle.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public bool CompareTag(string other) => gameObject.CompareTag(other);

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy)
            {
                return new T[0];
            }
            return gameObject.GetComponents<T>()
                .Concat(transform.children.SelectMany(child => child.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null && t.gameObject.activeInHierarchy)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>
        /// Called when the object becomes active in the world; Behaviour runs Awake and OnEnable here.
        /// </summary>
        internal virtual void Wake()
        {
        }

        /// <summary>
        /// Called when the object stops being active in the world.
        /// </summary>
        internal virtual void Sleep()
        {
        }

        internal virtual Component CloneInto(GameObject owner)
        {
            var copy = (Component)ShallowCopy();
            copy.gameObject = owner;
            owner.components.Add(copy);
            return copy;
        }
    }
}
