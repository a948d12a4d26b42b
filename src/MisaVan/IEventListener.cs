/*
 * Components register handlers in Start and drop them in OnDestroy; overriding either without
 * calling base breaks that pairing.
 */
using UnityEngine;

namespace MisaVan
{
    public abstract class IEventListener : MonoBehaviour
    {
        public virtual void Start()
        {
            AddListener();
        }

        public virtual void OnDestroy()
        {
            RemoveListener();
        }

        public abstract void AddListener();
        public abstract void RemoveListener();
    }
}
