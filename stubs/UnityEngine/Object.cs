// Stand-in for UnityEngine.Object: the engine cannot run here. Names, finding, cloning and destroying
// objects of the stand-in world kept by Loop; a destroyed object compares equal to null as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Gives the name alone; Unity's ToString adds the type, as "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so asking for GameObject finds nothing here, though
            // Unity returns the active game objects.
            return Loop.Objects.Where(go => go && go.activeInHierarchy)
                .SelectMany(go => go.components).OfType<T>().Where(c => c).ToArray();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // The root is kept whatever the object's place in the tree; Unity acts only on a
                // root object (or a component on one) and warns otherwise.
                go.transform.root.gameObject.KeepOnLoad();
            }
        }

        public static void Destroy(Object obj) => Loop.DestroyLater(obj);

        public static void DestroyImmediate(Object obj) => Loop.DestroyNow(obj);

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneTree(map);
            copy.transform.SetParent(parent, false);
            foreach (Object made in map.Values.ToList())
            {
                if (made is Component c)
                {
                    RemapFields(c, map);
                }
            }
            if (!Loop.Deferring)
            {
                GameObject.WakeAll(copy.transform.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList());
            }
            return (T)map[original];
        }

        /// <summary>
        /// Points the fields of a copied component that referred into the copied tree at the copies.
        /// </summary>
        private static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object copy))
                    {
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }
}
