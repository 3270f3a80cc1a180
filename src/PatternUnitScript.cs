/*
 * Pooled pattern unit: parented under the spawner, it re-reads its speed on creation and on each
 * spawn and turns its collider back on before it moves.
 */
using UnityEngine;
using pelrarix;

public class PatternUnitScript : PatternSpawnerObject 
{
	protected Collider2D col;
	protected Animator anim;
	public override void OnCreate ()
	{
		gameObject.transform.parent = SpawnerScript.Instance.gameObject.transform;
		col = gameObject.GetComponent<Collider2D>();
		anim = gameObject.GetComponent<Animator>();
		speed = spawner.Instance.Speed.get();
	}

	public override void OnSpawn ()
	{
		speed = spawner.Instance.Speed.get();
		col.enabled = true;
	}

	public override void OnSpawnerUpdate ()
	{
		// Each update moves it by speed times frame time times the enemy group's progressive
		// modifier.
		gameObject.transform.position += speed * Time.deltaTime * ProgressiveSpeedScript.Instance.GetSpeedModifier(ProgressiveSpeedScript.UnitGroup.Enemy);
	}
}
