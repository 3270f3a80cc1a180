using UnityEngine;
using System.Collections.Generic;

namespace pelrarix {
	/// <summary>
	/// This is mapped from some texture that describes the level. Consider the texture map as like a stage, or a playground.
	///
	/// Because this could be a very huge game playground (or stage), we have to make the texture mapping efficient.
	/// Consider that this game is a run-runny game (endless game). So the player usually has to run through and not stop.
	/// I called this type of game an 'streaming game', as it keeps flowing and streaming.
	///
	/// We utilize the PoolManager class and pooling behaviour. But note that this is a stream/map based spawner pool.
	/// I like the flower pot analogy. You can imagine the finite amount of ground and flower pots outside your window. When
	/// you toss the handfuls of flowers (or plans), you will never worry about running out of them as you live in your
	/// house (which is in the middle of the gigantic flower pot field $$$). Anyway, this is what the stream/map class is doing.
	/// Even if the player goes very deep into the map, we don't have to worry about having any performance issues. Because
	/// we are recycling the prefabs near the player (the flower pot inside the house) and efficiently despawn/spawn the
	/// prefabs as the player runs across the map (streams across the stage/field). Also, note that the scalar value of the
	/// pool is still important. If your scene has 100 objects active, then having the scalar value set 100 will still be
	/// very efficient! :^) This class's spawning method is better in comparison to the scalar values because imagine the
	/// player is running through a very very (whoa so long!) map, then we don't need the scalar value at all! Because
	/// the map never covers the whole, it is not very efficient otherwise.
	/// </summary>
	public abstract class MapGroupSpawner : GroupSpawner
	{
		public static MapGroupSpawner Instance;
		//These two are the field view you have set up for the player. The width and height could be different than the
		//field that is spawned near the player camera, because you might want to spawn more stuff in front of the player
		//in order to show the artistic flair or urge the player to keep forward.
		public float playerWidthView;
		public float playerHeightView;
		//This is the current level that we are working on.
		public int Level = 0;
		//Typically, this is the player.
		public GameObject player;
		//This is the map.
		protected QuantizedMap map;
		//This holds the currently spawned items in the game object.
		protected List<PositionRotationCluster> currentlyPooledPositionRotation;
		//This holds the number of the objects spawned.
		private int objectSpawned = 0;

		/// <summary>
		/// This method will be called to generate map after everything has been set up.
		/// </summary>
		protected abstract void GenerateMap();
		/// <summary>
		/// This method gets the width, height and depth of the prefabs from the id the prefabs have.
		/// </summary>
		protected abstract void GetPrefabWidthHeightDepth(out float width, out float height, out float depth, byte prefabId, string poolGroupName);
		/// <summary>
		/// This method sets the prefab positions rotations
		/// </summary>
		protected abstract void SetPrefabPositionRotation(PositionRotationCluster prc, float x, float y, float z, byte prefabId, string poolGroupName);
		/// <summary>
		/// This checks to see if the object wants to be intangible (so it doesn't overlap other intangible objects).
		/// </summary>
		protected abstract bool GetPrefabIsIntangible(byte prefabId, string poolGroupName);
		/// <summary>
		/// This method gets one prefab's X and Y from a list of pioritioned ID.
		/// </summary>
		/// <param name="x"> value</param>
		/// <param name="y"> value</param>
		/// <param name="objectId"> id of the prefab</param>
		protected abstract void GetPoolableObjectXY(out float x, out float y, int objectId);
		protected abstract void GetPoolableObjectXY(out float x, out float y, PositionRotationCluster prc);
		/// <summary>
		/// This method returns the player's current X and Y. Please keep in mind about the call order. This method needs
		/// to be used after the player is already moved.
		/// </summary>
		protected abstract void GetPlayerXY(out float x, out float y);
		/// <summary>
		/// This method returns the vector3 which corresponds to the direction in which the player is moving.
		/// </summary>
		protected abstract Vector3 PlayerMovingDirection();
		/// <summary>
		/// This method returns whether the player is moving or not.
		/// </summary>
		protected abstract bool IsPlayerMoving();
		public override void OnCreate ()
		{
			//Player Setup
			if (player == null)
				player = GameObject.FindWithTag ("Player");

			// A view of -1 means use the whole map, which requires map to be set before OnCreate
			// runs.
			if (playerWidthView == -1)
			{
				playerWidthView = map.OverallWidth;
			}

			if (playerHeightView == -1)
			{
				playerHeightView = map.OverallHeight;
			}
			//Map Setup
			OnCreateSpawner();
			GenerateMap ();
			currentlyPooledPositionRotation = new List<PositionRotationCluster> ();
			SpawnFirstItems ();
		}
		protected virtual void OnCreateSpawner ()
		{
		}
		protected void AddToMap (float x, float y, byte prefabId, string poolGroupName, int poolObjId)
		{
			AddToMap(x, y, 0, prefabId, poolGroupName, poolObjId);
		}
		protected void AddToMap (float x, float y, byte layer, byte prefabId, string poolGroupName, int poolObjId)
		{
			//Gets the prefab's width, height and depth.
			float width, height, depth;
			GetPrefabWidthHeightDepth (out width, out height, out depth, prefabId, poolGroupName);
			// The prefab depth is passed on as the z coordinate.
			float z = depth;
			bool isIntangible = GetPrefabIsIntangible (prefabId, poolGroupName);
			//Register the prefab in the map based on its geographical area, AND returns the position rotation information.
			PositionRotationCluster prc = map.AddObject (x, y, width, height, layer, isIntangible, prefabId, poolGroupName, poolObjId);
			// A null cluster means the grid cells were occupied, so the object is not placed.
			if (prc != null)
				SetPrefabPositionRotation (prc, x, y, z, prefabId, poolGroupName);
		}
		/// <summary>
		/// The overloaded function of the above function. This takes as a parameter the position and the rotation of the prefab.
		/// </summary>
		protected PositionRotationCluster AddToMap (float x, float y, byte layer, Vector3 pos, Quaternion rot, byte prefabId, string poolGroupName, int poolObjId)
		{
			//Gets the prefab's width, height and depth.
			float width, height, depth;
			GetPrefabWidthHeightDepth (out width, out height, out depth, prefabId, poolGroupName);
			bool isIntangible = GetPrefabIsIntangible (prefabId, poolGroupName);
			//Register the prefab in the map based on its geographical area, AND returns the position rotation information.
			PositionRotationCluster prc = map.AddObject (x, y, width, height, layer, isIntangible, prefabId, poolGroupName, poolObjId);
			if (prc != null)
				prc.SetPositionRotation (pos, rot);
			// Returns null when the area is already taken; callers must check.
			return prc;
		}
		protected void GetPoolableObjectWidthHeight (out float width, out float height, int objectId)
		{
			float depth = 0;
			GetPrefabWidthHeightDepth (out width, out height, out depth, currentlyPooledPositionRotation [objectId].prefabId, currentlyPooledPositionRotation [objectId].poolGroupName); 
		}
		protected void GetPoolableObjectWidthHeight (out float width, out float height, PositionRotationCluster prc)
		{
			float depth = 0;
			GetPrefabWidthHeightDepth (out width, out height, out depth, prc.prefabId, prc.poolGroupName); 
		}
		/// <summary>
		/// This method spawns the first items that the player sees.
		/// </summary>
		protected void SpawnFirstItems ()
		{
			float x = 0, y = 0;
			objectSpawned = 0;

			GetPlayerXY (out x, out y);

			// The first spawn covers a full view rectangle centred on the player, spawning
			// everything visible at start.
			SpawnObjects (x - playerWidthView / 2, y - playerHeightView / 2, playerWidthView, playerHeightView);
		}
		public override void OnUpdate ()
		{
			SpawnWhilePlayerMoving ();
		}
		/// <summary>
		/// This method checks to see if the player has moved, and then figures out the player's current X and Y value to spawn
		/// a prefab according to the Map, and then figures out the direction towards the player has moved, and then spawn
		/// the prefab.
		/// </summary>
		protected void SpawnWhilePlayerMoving ()
		{
			float x, y;
			GetPlayerXY (out x, out y);
			//Despawn the objects from the map that are not visible currently
			DespawnObjects (x, y);
			// New objects are only requested while moving; a still player only despawns.
			if (IsPlayerMoving ()) {
				Vector3 direction = PlayerMovingDirection ();
				//Spawn the objects that will be seen next
				SpawnObjects (x, y, direction);
			}
		}
		/// <summary>
		/// This method spawns all the objects in the rectangle by given width and height.
		/// </summary>
		/// <param name="x"> Upper left corner's X value.</param>
		/// <param name="y"> Upper left corner's Y value.</param>
		/// <param name="widthSpawned"> Width of the spawned area.</param>
		/// <param name="heightSpawned"> Height of the spawned area.</param>
		protected void SpawnObjects (float x, float y, float widthSpawned, float heightSpawned)
		{
			List<PositionRotationCluster> list = map.GetPositionRotationClusterList (x, y, widthSpawned, heightSpawned);
			for (int j = 0; j < list.Count; j++) {
				PositionRotationCluster prc = list [j];
				// Clusters already spawned are skipped, so overlapping queries never spawn an
				// object twice.
				if (!prc.isSpawned) {
					// The pool is picked by group name then by prefab id used as an index.
					GameObject go = PoolGroup [prc.poolGroupName].Pools [prc.prefabId].Spawn ();
					go.transform.position = prc.position;
					go.transform.rotation = prc.rotation;
					SetGameObject (go, prc);
					prc.Spawn (go);

					currentlyPooledPositionRotation.Add (prc);
					objectSpawned++;
				}
			}
		}
		/// <summary>
		/// This method spawns the recently added objects relative to the moved track.
		/// </summary>
		/// <param name="x"> Upper left corner's X.</param>
		/// <param name="y"> Upper left corner's Y.</param>
		/// <param name="move"> Direction that the track is being moved.</param>
		protected void SpawnObjects (float x, float y, Vector3 move)
		{
			// Only cells newly entering view after moving by the given direction are returned.
			List<PositionRotationCluster> list = map.GetPositionRotationClusterList (x, y, playerWidthView, playerHeightView, move);
			for (int j = 0; j < list.Count; j++) {
				PositionRotationCluster prc = list [j];
				if (!prc.isSpawned) {
					GameObject go = SpawnGameObject (prc.poolGroupName, prc.prefabId, prc.position, prc.rotation);
					SetGameObject (go, prc);
					prc.Spawn (go);

					currentlyPooledPositionRotation.Add (prc);
				}
			}
		}
		protected GameObject SpawnGameObject (string poolGroupName, byte prefabId, Vector3 position, Quaternion rotation)
		{
			GameObject go =  PoolGroup [poolGroupName].Pools [prefabId].Spawn ();
			go.transform.position = position;
			go.transform.rotation = rotation;
			objectSpawned++;
			return go;
		}
		protected virtual void SetGameObject (GameObject go, PositionRotationCluster prc)
		{
		}
		/// <summary>
		/// This method despawn the objects that are currently pooled but not seen by player anymore.
		/// </summary>
		/// <param name="x"> Upper left corner's X.</param>
		/// <param name="y"> Upper left corner's Y.</param>
		protected void DespawnObjects (float x, float y)
		{
			for (int j = 0; j < currentlyPooledPositionRotation.Count; j++) {
				PositionRotationCluster prc = currentlyPooledPositionRotation [j];
				float x2, y2, width, height;
				GetPoolableObjectWidthHeight (out width, out height, prc);
				GetPoolableObjectXY (out x2, out y2, prc);
				// Despawning requires both no overlap with the view and a spawned cluster.
				if (!map.IsRectangleCross (x, y, playerWidthView, playerHeightView, x2, y2, width, height) && prc.isSpawned) {
					//Despawn the object since it is not visible by the player anymore.
					PoolGroup [prc.poolGroupName].Pools [prc.prefabId].Despawn (prc.Despawn ());
					// Removing at j while j still increments skips the following entry this frame;
					// it is handled on a later update.
					currentlyPooledPositionRotation.RemoveAt (j);
				}
			}
		}
		/// <summary>
		/// Gets the currently spawned poolable object at the given index.
		/// </summary>
		/// <returns>PoolableObject</returns>
		protected PoolableObject GetCurrentlySpawnedPoolableObject (int objectId)
		{
			// The index is into the currently pooled list, whose order shifts as entries are
			// removed.
			return currentlyPooledPositionRotation [objectId].GameObjectSpawned;
		}
		protected PoolManager PoolGroup {
			get { return Storage.PoolManager; }
		}
	}
}
