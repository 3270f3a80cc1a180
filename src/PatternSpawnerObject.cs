/*
 * A pooled object that moves in a straight line while its spawner updates. Its velocity is sampled
 * from the spawner's runtime Instance at spawn time, so spawner must be set and its Instance
 * created beforehand.
 */
using UnityEngine;
using pelrarix;

public class PatternSpawnerObject : PoolableObject{
	public PatternSpawner 	spawner;
	protected Vector3 		speed;

	public void SetSpeed(Vector3 value){
		speed = value;
	}

	public override void OnCreate(){
		base.OnCreate();
		DontDestroyOnLoad(gameObject);
	}
	public override void OnSpawn(){
		base.OnSpawn();
		speed = spawner.Instance.Speed.get();
	}
	public override void OnSpawnerUpdate(){
		transform.position += speed * Time.deltaTime;
	}
}
