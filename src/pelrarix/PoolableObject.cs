/*
 * Base for pooled scene objects: holds its owning pool, hands itself back through returnToPool,
 * and exposes empty lifecycle hooks for subclasses.
 */
using UnityEngine;

namespace pelrarix
{
    public class PoolableObject : MonoBehaviour, IPoolableObject
    {
        public IPool pool;
        public PoolableObject() { }

        public void Destroy()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// pool must be assigned before this is called.
        /// </summary>
        public void returnToPool()
        {
            pool.Despawn(this);
        }

        public virtual void OnCreate() { }

        public virtual void OnSpawn() { }

        public virtual void OnDespawn() { }

        public virtual void OnUpdate() { }

        public virtual void OnFixedUpdate() { }

        public virtual void OnSpawnerUpdate() { }
    }
}
