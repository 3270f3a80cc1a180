/*
 * Passes a parameterless Spawn call on to the linked boss's SpawnUnit method.
 */
using UnityEngine;

public class AnimSyncScript : MonoBehaviour {
    public Boss1Script boss;

    public void Spawn() {
        boss.SpawnUnit();
    }
}
