// Working replacement of the runner engine's Singleton (see README).
using UnityEngine;

namespace MoreMountains.Tools
{
    /// <summary>
    /// Instance is the T in the scene, or, when there is none, a new GameObject with a T.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return _instance;
            }
        }
    }
}
