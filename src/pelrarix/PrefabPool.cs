using System.Collections.Generic;
using UnityEngine;

namespace pelrarix
{
    /// <summary>
    /// Inspector-configured pool of copies of a prefab, driven by its Spawner.
    /// </summary>
    [System.Serializable]
    public class PrefabPool : IPool
    {
        public GameObject prefab;
        public string Name;
        public int PoolSize;
        public Spawner Spawner;

        private List<PoolableObject> objects = new List<PoolableObject>();
        private List<PoolableObject> pooled = new List<PoolableObject>();

        public bool Inited { get; private set; }

        public PoolableObject[] Pooled
        {
            get { return pooled.ToArray(); }
        }

        public void Init()
        {
            if (Spawner != null)
            {
                Spawner.Pool = this;
                // Pattern units read spawner.Instance in OnCreate, so the copy is made first.
                PatternSpawner pattern = Spawner as PatternSpawner;
                if (pattern != null)
                {
                    pattern.CreateInstance();
                }
            }
            for (int i = 0; i < PoolSize; i++)
            {
                Create();
            }
            Inited = true;
        }

        private PoolableObject Create()
        {
            PoolableObject obj = Object.Instantiate(prefab).GetComponent<PoolableObject>();
            obj.pool = this;
            // Still active here: BigSeagullScript and SabreSeagull find their particles in OnCreate
            // with GetComponentInChildren, which skips inactive objects.
            obj.OnCreate();
            obj.gameObject.SetActive(false);
            objects.Add(obj);
            return obj;
        }

        private PoolableObject Free()
        {
            // Callers use the spawned object at once, so an exhausted pool grows by one copy.
            PoolableObject obj = objects.Find(o => !pooled.Contains(o));
            return obj != null ? obj : Create();
        }

        private PoolableObject Activate(PoolableObject obj)
        {
            obj.gameObject.SetActive(true);
            pooled.Add(obj);
            obj.OnSpawn();
            return obj;
        }

        public GameObject Spawn()
        {
            return Activate(Free()).gameObject;
        }

        public PoolableObject Spawn(Vector3 position)
        {
            PoolableObject obj = Free();
            obj.transform.position = position;
            return Activate(obj);
        }

        public void Despawn(PoolableObject obj)
        {
            obj.OnDespawn();
            obj.gameObject.SetActive(false);
            pooled.Remove(obj);
        }

        public void OnUpdate()
        {
            if (Spawner != null)
            {
                Spawner.OnUpdate();
            }
        }

        public void Destroy()
        {
            foreach (PoolableObject obj in objects)
            {
                // Copies may already be gone with their parent.
                if (obj != null)
                {
                    obj.Destroy();
                }
            }
            objects.Clear();
            pooled.Clear();
            Inited = false;
        }
    }
}
