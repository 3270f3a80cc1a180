using UnityEngine;

namespace pelrarix
{
    public interface IPool
    {
        /// <summary>
        /// The active objects, oldest first.
        /// </summary>
        PoolableObject[] Pooled { get; }

        GameObject Spawn();

        PoolableObject Spawn(Vector3 position);

        void Despawn(PoolableObject obj);
    }
}
