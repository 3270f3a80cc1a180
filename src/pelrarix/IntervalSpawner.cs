/*
 * A spawner driven by a timer. Each update steps the interval and calls OnSpawnerUpdate on every
 * pooled entry that is an IntervalSpawnerObject. Once the interval reports ready, it spawns one
 * object from the pool and resets the interval.
 */
using UnityEngine;

namespace pelrarix
{
	[System.Serializable]
	public class IntervalSpawner : Spawner
	{
		public GenerationPosition Position;
		public GenerationInterval Interval;
		public Speed Speed;

		public IntervalSpawner () {
			
		}

		public override void OnUpdate ()
		{
			Interval.step ();

			//Movement
			for (int i = 0; i < Pool.Pooled.Length; i++) {
				// The cast yields null for entries of other types, and those entries are skipped.
				IntervalSpawnerObject spawnedObject = Pool.Pooled[i] as IntervalSpawnerObject;
				if (spawnedObject != null) {
					spawnedObject.OnSpawnerUpdate ();
				}
			}

			if (Interval.isReady ()) {
				Pool.Spawn ();
				Interval.set ();
			}
		}
	}
}
