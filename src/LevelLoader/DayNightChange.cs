/*
 * Persistent day/night controller. Awake takes the hands and clouds pools from the first two
 * PrefabPools of its VisualPooler and freezes their interval spawners, so hands come only from
 * spawn(). OnGameStart waits settings.delay, then createDayNightTimer spawns the sun; in the Game
 * scene it repeats every day plus night duration. spawnNightClouds spawns CloudCount hands,
 * cloudDelay seconds apart. Active pauses or resumes the sun timer, the sun's own timer and the
 * pooler together.
 */
using System;
using UnityEngine;
using pelrarix;
using DG.Tweening;
using UnityEngine.Profiling;
namespace LevelLoader{
	[Serializable]
	public class DayNightSettings{
		public float delay;
		public float dayDuration;
		public float nightDuration;
		public CloudSpawnSector sector;
	}

	public class DayNightChange : LoadableObject {
		public DayNightSettings settings;
		public int CloudCount;
		public static DayNightChange Instance;

		public int cloudDelay;

		public static PrefabPool hands;
		public static PrefabPool clouds;

		bool active;
		public bool Active{
			get{
				return active;
			}
			set{
				active = value;
				if (sunSpawn !=null)
					sunSpawn.Active = value;
				// SunScript.timer can still be null before the first sun spawns.
				if (SunScript.timer!=null)
					SunScript.timer.Active = value;
				pooler.Active = value;
			}
		}
		/// <summary>
		/// Holds the delay timer first, then the repeating sun timer once createDayNightTimer runs
		/// in the Game scene.
		/// </summary>
		Timer sunSpawn;

		Timer cloudSpawn;

		VisualPooler pooler;
		GameObject temp;
		int count;

		protected override void Awake(){
			LoadableObjectManager.Add (this);
			DontDestroyOnLoad(gameObject);
			Instance = this;
			pooler = GetComponent<VisualPooler> ();
			hands = pooler.PrefabPools [0];
			clouds = pooler.PrefabPools [1];
			(hands.Spawner as IntervalSpawner).Interval.Frozen = true;
			(clouds.Spawner as IntervalSpawner).Interval.Frozen = true;
			// Hands left in the current night batch.
			count = CloudCount;
		}

		public override void OnInit ()
		{
			SunScript.duration = settings.dayDuration;
        }
		void spawn(){
			hands.Spawn ();
			count--;
			// With CloudCount 3, three hands spawn, then the timer is destroyed and the count
			// reset for the next night.
			if (count == 0) {
				cloudSpawn.Destroy ();
				count = CloudCount;
			}
		}

		public static void spawnNightClouds(){
            // Night hands appear only in the Game scene.
            if (LoadableObjectManager.loadedLevel != (int)LoadableObjectManager.SceneType.Game) return;
            Instance.cloudSpawn = new Timer (Instance.cloudDelay, true, new Timer.ActivationDelegate (Instance.spawn));
		}


        public void createDayNightTimer() {
            // World 2 gets no sun cycle at all.
            if (CustomLoadingManager.world == 2) return;
            SunScript.spawn();
            if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game)
		        sunSpawn = new Timer (settings.dayDuration+settings.nightDuration, true, new Timer.ActivationDelegate (SunScript.spawn));
        }

		/// <summary>
		/// Level 4 starts the cycle here; level 2 starts it on the GameStart that SpawnerScript sends
		/// on that load. Any other level removes the sun.
		/// </summary>
		public override void OnLevelLoad (int level)
		{
			// Tutorial starts immediately, Game waits for a separate OnGameStart call, and any
			// other scene despawns the sun.
			switch(level){
			case (int)LoadableObjectManager.SceneType.Game:
				break;
			case (int)LoadableObjectManager.SceneType.Tutorial:
				OnGameStart ();
				break;
			default:
				SunScript.despawn ();
				break;
			}
		}
		public override void OnGameStart() {
            sunSpawn = new Timer(settings.delay, false, new Timer.ActivationDelegate(createDayNightTimer));
			// The pooler is reinitialised on every game start.
			pooler.Init ();
			Active = true;
		}
		public override void OnGameOver() { 
			Active = false;
		}
		public override void OnLevelReset() { 
			Active = false;
		}
		public override void OnLevelCleared() {
			Active = false;
		}
		public override void OnGamePaused (bool paused) {
			Active = !paused;
		}
	}
}
