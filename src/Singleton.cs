using UnityEngine;

namespace GameClient
{
    /// <summary>
    /// The one instance of T: the one that woke last or, before any has, one made on a new GameObject.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
    {
        private static T ins;

        public static T Ins => ins = ins ?? new GameObject(typeof(T).Name).AddComponent<T>();

        protected virtual void Awake() => ins = this as T;
    }
}
