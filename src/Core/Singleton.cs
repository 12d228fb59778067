/*
 * Gives each derived component type a static Instance, found by a scene search on first access and
 * cached afterwards.
 */
using UnityEngine;

namespace Core
{
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        private static T _instance;
        public static T Instance
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed instance as null, which
                // triggers a new search; the result may be null.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                }
                return _instance;
            }
        }
    }
}
