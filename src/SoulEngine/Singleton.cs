using UnityEngine;

namespace SoulEngine
{
    /// <summary> A plain class with one lazily made instance. </summary>
    public class Singleton<T> where T : class, new()
    {
        static T _instance;

        public static T Instance => _instance ??= new T();
    }

    /// <summary> A behaviour with one instance: the awake one, else one found in the scene, else a new object. </summary>
    public class UnitySingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<T>();
                }
                if (!_instance)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            if (!_instance)
            {
                _instance = this as T;
            }
            DontDestroyOnLoad(gameObject);
        }
    }
}
