/*
 * Drives an assigned GroupSpawner asset from the scene: OnCreate once at Start, then OnUpdate each
 * physics step; with none assigned it does nothing.
 */
using UnityEngine;

namespace pelrarix
{
    public class GlobalSpawner : MonoBehaviour
    {
        public GroupSpawner GroupSpawner;
        public GlobalSpawner() { }

        private void Start()
        {
            if (GroupSpawner != null)
            {
                GroupSpawner.OnCreate();
            }
        }

        private void FixedUpdate()
        {
            if (GroupSpawner != null)
            {
                GroupSpawner.OnUpdate();
            }
        }
    }
}
