/*
 * Maps group names to pool groups; destroying a group through it both tears the group down and
 * drops its key, and CreatePoolGroup builds a new named GameObject carrying a VisualPooler.
 */
using System.Collections.Generic;
using UnityEngine;

namespace pelrarix
{
    public class PoolManager : Dictionary<string, IPoolGroup>
    {
        public PoolManager() { }

        public bool Destroy(string groupName)
        {
            IPoolGroup group;
            if (!TryGetValue(groupName, out group))
            {
                return false;
            }
            group.Destroy();
            Remove(groupName);
            return true;
        }

        public void Destroy(IPoolGroup poolGroup)
        {
            Destroy(poolGroup.Name);
        }

        public void DestroyAll()
        {
            foreach (KeyValuePair<string, IPoolGroup> entry in this)
            {
                entry.Value.Destroy();
            }
            Clear();
        }

        public IPoolGroup CreatePoolGroup(string groupName)
        {
            // AddComponent runs the pooler's Awake at once; with its default flags it calls Init
            // and registers itself here under groupName.
            GameObject groupObject = new GameObject(groupName);
            return groupObject.AddComponent<VisualPooler>();
        }
    }
}
