/*
 * Keeps one instance of each MonoBehaviour type T alive across scene loads: the first Awake stores
 * itself and persists, and any later one destroys its own GameObject.
 */
using UnityEngine;

namespace MisaVan
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        #region -------------------- Properties

        protected static T instance;
        #endregion

        #region -------------------- Properties static
        public static T Instance
        {
            get { return Singleton<T>.instance; }
        }
        #endregion

        #region --------------------- Controller - MonoBehaviour

        public virtual void Awake()
        {
            // Instance stays null until some Awake has run.
            if (Singleton<T>.instance == null)
            {
                Singleton<T>.instance = this as T;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }
        #endregion
    }
}
