/*
 * Records one map placement: where and how a prefab sits, which pool, object id and layer it
 * belongs to, and whether it is currently spawned. Spawn stores the PoolableObject component of
 * the placed object and marks the placement spawned. Despawn clears the flag and returns that
 * component so the caller can hand it back to its pool.
 */
using UnityEngine;
using pelrarix;

public class PositionRotationCluster {
	public Vector3 position;
	public Quaternion rotation;
	public byte prefabId;
	public string poolGroupName;
	public int poolObjectId;
	public bool isSpawned;
	public byte layer;
	public bool isIntangible;
	private PoolableObject gameObjectSpawned;

	public PositionRotationCluster (Vector3 position, Quaternion rotation, byte layer, byte prefabId) {
		this.position = position;
		this.rotation = rotation;
		this.prefabId = prefabId;
		isIntangible = false;
		this.layer = layer;
		isSpawned = false;
	}
	/// <summary>
	/// Position and rotation stay at their defaults until SetPositionRotation is called.
	/// </summary>
	public PositionRotationCluster (byte layer, byte prefabId, string poolGroupName, int poolObjectId) {
		this.prefabId = prefabId;
		this.layer = layer;
		this.isIntangible = false;
		this.isSpawned = false;
		this.poolGroupName = poolGroupName;
		this.poolObjectId = poolObjectId;
	}
	public PositionRotationCluster (byte layer, bool isIntangible, byte prefabId, string poolGroupName, int poolObjectId) {
		this.prefabId = prefabId;
		this.layer = layer;
		this.isIntangible = isIntangible;
		this.poolGroupName = poolGroupName;
		this.isSpawned = false;
		this.poolObjectId = poolObjectId;
	}

	public PoolableObject GameObjectSpawned {
		get { return gameObjectSpawned; }
	}

	public void SetPositionRotation (Vector3 position, Quaternion rotation) {
		this.position = position;
		this.rotation = rotation;
	}

	/// <summary>
	/// Matches on position, rotation and prefab id only; layer, pool, intangibility and spawn state
	/// are ignored.
	/// </summary>
	public bool Compare (PositionRotationCluster prc) {
		return prc.position.Equals (position)
		&& prc.rotation.Equals (rotation)
		&& prc.prefabId == prefabId;
	}

	public override bool Equals (object obj)
	{
		PositionRotationCluster prc = obj as PositionRotationCluster;
		if ((object)prc == null)
		{
			return false;
		}

		return prc.position.Equals (position)
			&& prc.rotation.Equals (rotation)
				&& prc.prefabId == prefabId;
	}

	public void Spawn (GameObject go) {
		gameObjectSpawned = go.GetComponent<PoolableObject> ();
		isSpawned = true;
	}

	/// <summary>
	/// The stored component is not cleared, so GameObjectSpawned still returns it after despawning.
	/// </summary>
	public PoolableObject Despawn () {
		isSpawned = false;
		return gameObjectSpawned;
	}
}
