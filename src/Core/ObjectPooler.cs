/*
 * Creates inactive copies of the configured prefabs at Start and, on request, hands out the first
 * inactive copy whose tag matches. A copy counts as free again once it is inactive in the
 * hierarchy, and the pool never grows. With persistence on, the pooler and its copies survive
 * scene loads.
 */
using UnityEngine;

namespace Core
{
    /// <summary>
    /// Serializable, so each entry can be edited in the Inspector list.
    /// </summary>
    [System.Serializable]
    public class ObjectPoolItem
    {
        [Tooltip("Object you would like to pool. Prefabs are preferred, but blank geometry works as well.")]
        public GameObject ObjectToPool;
        /// <summary>
        /// A value of 0 or below creates no copies.
        /// </summary>
        [Tooltip("Number of said object to pool. Only pool the amount you think you will need.")]
        public int AmountToPool;
    }

    public class ObjectPooler : Singleton<ObjectPooler>
    {
        #region Public Declarations

        [Tooltip("If true, the object pool will persist through all scenes, regardless of scene changes.")]
        public bool PersistThroughAllScenes = true;
        public System.Collections.Generic.List<ObjectPoolItem> ItemsToPool;
        /// <summary>
        /// Null until Start builds it, so GetPooledObject should only be called after Start.
        /// </summary>
        public System.Collections.Generic.List<GameObject> PooledObjects { get; private set; }

        #endregion

        #region Core Functions

        private void Awake()
        {
            if (PersistThroughAllScenes)
            {
                // Keeps the pooler alive across scene loads.
                DontDestroyOnLoad(transform);
            }
        }

        void Start()
        {
            PooledObjects = new System.Collections.Generic.List<GameObject>();

            foreach (ObjectPoolItem item in ItemsToPool)
            {
                if (item.AmountToPool == 0)
                {
                    continue;
                }

                for (int i = 0; i < item.AmountToPool; i++)
                {
                    if (item.ObjectToPool != null)
                    {
                        // Entries with no prefab are skipped on every pass of the loop.
                        GameObject newItem = Instantiate(item.ObjectToPool);
                        // Copies start inactive, which is what makes them available to
                        // GetPooledObject.
                        newItem.SetActive(false);
                        PooledObjects.Add(newItem);

                        if (PersistThroughAllScenes)
                        {
                            // Parented under the pooler only when persisting, so the copies
                            // survive scene loads with it; otherwise they stay in the loaded
                            // scene.
                            newItem.transform.parent = gameObject.transform;
                        }
                    }
                }
            }
        }

        // Gets the object needed for overall usage
        public GameObject GetPooledObject(string objectTag)
        {
            // Linear scan that returns the first match. It returns null when every copy with the
            // tag is in use, for example three bullets pooled and all three active, or when no
            // copy has that tag.
            for (int i = 0; i < PooledObjects.Count; i++)
            {
                if (!PooledObjects[i].activeInHierarchy && PooledObjects[i].tag == objectTag)
                {
                    return PooledObjects[i];
                }
            }

            return null;
        }

        #endregion
    }
}
