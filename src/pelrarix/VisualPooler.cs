/*
 * Groups PrefabPools under one GameObject: Awake optionally keeps it across scenes, makes it the
 * static Instance and, if InitializeOnAwake, initializes the pools and registers the group in
 * PoolManager by its GameObject name; Update ticks the inited pools, and Start registers each
 * pool's spawner with SpawnerManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace pelrarix
{
    public class VisualPooler : MonoBehaviour, IPoolGroup
    {
        public static VisualPooler Instance;

        public bool DestroyOnLoad;
        public bool InitializeOnAwake = true;
        public bool AddToManager = true;
        public List<PrefabPool> PrefabPools = new List<PrefabPool>();
        public bool Active = true;
        public VisualPooler() { }

        public string Name
        {
            get { return gameObject.name; }
        }

        public List<IPool> Pools
        {
            // Builds a new list on each read, so adding to it leaves PrefabPools unchanged.
            get { return PrefabPools.Select<PrefabPool, IPool>(p => p).ToList(); }
        }

        private void Awake()
        {
            if (!DestroyOnLoad)
            {
                DontDestroyOnLoad(gameObject);
            }
            // Instance holds whichever pooler woke last, so with several poolers it points only at
            // the most recent one.
            Instance = this;
            if (InitializeOnAwake)
            {
                Init();
            }
        }

        public virtual void Init()
        {
            for (int i = 0; i < PrefabPools.Count; i++)
            {
                PrefabPools[i].Init();
            }
            // A name already in the manager is skipped, so a second pooler with the same
            // GameObject name stays out of it.
            if (AddToManager && !Storage.PoolManager.ContainsKey(Name))
            {
                Storage.PoolManager.Add(Name, this);
            }
        }

        public void DestroyPools()
        {
            for (int i = 0; i < PrefabPools.Count; i++)
            {
                PrefabPools[i].Destroy();
            }
        }

        public void Destroy()
        {
            DestroyPools();
            PrefabPools.Clear();
            Destroy(gameObject);
        }

        private void Update()
        {
            if (Active)
            {
                foreach (PrefabPool prefabPool in PrefabPools)
                {
                    if (prefabPool.Inited)
                    {
                        prefabPool.OnUpdate();
                    }
                }
            }
        }

        private void Start()
        {
            if (AddToManager)
            {
                foreach (PrefabPool prefabPool in PrefabPools)
                {
                    Storage.SpawnerManager.Add(prefabPool.Name, prefabPool.Spawner);
                }
            }
        }
    }
}
