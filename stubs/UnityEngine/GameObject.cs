// Stand-in for UnityEngine.GameObject: the engine cannot run here. Holds components, activity,
// layer, tag and the scene it belongs to; AddComponent honours [RequireComponent] and runs Awake and
// OnEnable the way Unity does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneManagement.Scene sceneOf;
        internal bool awake;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            tag = "Untagged";
            sceneOf = Loop.SceneForNewObjects;
            Loop.Objects.Add(this);
            Attach(new Transform());
            awake = !Loop.Deferring;
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Any int is kept here; Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is kept here; Unity throws for a tag that is not defined in its tag list.
        /// </summary>
        public string tag { get; set; }

        public SceneManagement.Scene scene => transform.root.gameObject.sceneOf;

        public GameObject gameObject => this;

        /// <summary>
        /// A plain string compare, so an undefined tag just gives false here, while Unity reports
        /// it as an error.
        /// </summary>
        public bool CompareTag(string other) => tag == other;

        /// <summary>
        /// Matches the whole name only; Unity's Find also takes a path such as "Parent/Child",
        /// which here is compared as a plain name.
        /// </summary>
        public static GameObject Find(string name) => Loop.Objects.FirstOrDefault(go => go && go.name == name && go.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (awake && activeInHierarchy)
            {
                c.Wake();
            }
            return c;
        }

        private void Attach(Component c)
        {
            c.gameObject = this;
            c.name = name;
            if (c is Transform t)
            {
                transform = t;
            }
            components.Add(c);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => c && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => components.Where(c => c).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => transform.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            if (!awake)
            {
                activeSelf = value;
            }
            else if (!value)
            {
                ForEachInTree(go => go.activeInHierarchy, c => c.Sleep());
                activeSelf = false;
            }
            else
            {
                activeSelf = true;
                if (!wasActive && activeInHierarchy)
                {
                    ForEachInTree(go => go.activeInHierarchy, c => c.Wake());
                }
            }
        }

        /// <summary>
        /// Runs an action on each live component of this object and its descendants that pass the test.
        /// </summary>
        internal void ForEachInTree(Func<GameObject, bool> test, Action<Component> action)
        {
            if (!test(this))
            {
                return;
            }
            foreach (Component c in components.ToList())
            {
                if (c)
                {
                    action(c);
                }
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.ForEachInTree(test, action);
            }
        }

        /// <summary>
        /// Awakes and enables the active ones of objects that were built while Loop deferred them.
        /// </summary>
        internal static void WakeAll(List<GameObject> objects)
        {
            foreach (GameObject go in objects)
            {
                go.awake = true;
            }
            foreach (GameObject go in objects.Where(go => go && go.activeInHierarchy))
            {
                foreach (Component c in go.components.ToList())
                {
                    if (c)
                    {
                        c.Wake();
                    }
                }
            }
        }

        internal void KeepOnLoad()
        {
            sceneOf = SceneManagement.SceneManager.DontDestroyScene;
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            bool deferring = Loop.Deferring;
            Loop.Deferring = true;
            // The copy keeps the source's name unchanged; Unity's Instantiate adds "(Clone)" to
            // it.
            var copy = new GameObject(name) { layer = layer, tag = tag, activeSelf = activeSelf };
            Loop.Deferring = deferring;
            map[this] = copy;
            foreach (Component c in components.Where(c => c))
            {
                Component made = c is Transform t ? copy.transform.CopyFrom(t) : c.CloneInto(copy);
                map[c] = made;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(map).transform.SetParent(copy.transform, false);
            }
            copy.awake = false;
            return copy;
        }
    }
}
