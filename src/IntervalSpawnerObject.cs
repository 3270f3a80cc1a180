/*
 * A pooled object driven by its spawner. On spawn it takes a speed and a position from the
 * spawner's settings, and on each spawner update it moves by speed times frame time.
 */
using UnityEngine;

public class IntervalSpawnerObject : pelrarix.PoolableObject {

	public pelrarix.IntervalSpawner spawner;
	protected Vector3 speed;

	public void SetSpeed (Vector3 value) { this.speed = value; }

	public override void OnCreate ()
	{
		base.OnCreate ();
		DontDestroyOnLoad (gameObject);
	}

	public override void OnSpawn ()
	{
		base.OnSpawn ();

		speed = spawner.Speed.get ();
		transform.position = spawner.Position.get ();
	}

	public override void OnSpawnerUpdate ()
	{
		transform.position += speed * Time.deltaTime;
	}
}
