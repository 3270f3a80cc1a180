/*
 * Abstract asset-based spawner; subclasses override OnCreate and OnUpdate, which GlobalSpawner
 * calls.
 */
using System;
using UnityEngine;

namespace pelrarix
{
    [Serializable]
    public abstract class GroupSpawner : ScriptableObject
    {
        protected GroupSpawner() { }

        public bool Active { get; set; }

        public virtual void OnUpdate() { }

        public virtual void OnCreate() { }
    }
}
