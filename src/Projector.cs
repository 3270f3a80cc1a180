/*
 * Projector that enters from 2 units beyond its screen edge, stops at its viewport position and
 * then fires at random intervals of 6 to 15 seconds. Just before each Projectile.Spawn call it
 * publishes its side and position in static fields.
 */
using System;
using UnityEngine;

public class Projector : PatternUnitScript
{
	public override void OnCreate()
	{
		base.OnCreate();
		// Computed once at creation from the main camera's view.
		Vector3 position = Camera.main.ViewportToWorldPoint(this.ViewportPos);
		position.z = 0f;
		this.pos = position;
	}

	public override void OnSpawn()
	{
		base.OnSpawn();
		// Sign(y) starts it beyond the nearer vertical edge and aims a speed of (0, -2) or (0, 2)
		// back toward the centre.
		base.transform.position = this.pos + Projector.offset * Mathf.Sign(this.pos.y);
		this.speed = Projector.BaseSpeed * Mathf.Sign(this.pos.y);
		this.set = false;
	}

	private void SetTimer()
	{
		this.timer = UnityEngine.Random.Range(Projector.interval.x, Projector.interval.y);
	}

	public override void OnSpawnerUpdate()
	{
		base.OnSpawnerUpdate();
		if (!this.set)
		{
			// Stops as soon as it has just passed pos, without snapping onto it.
			if (Mathf.Abs(base.transform.position.y) < Mathf.Abs(this.pos.y))
			{
				this.speed = Vector3.zero;
				this.SetTimer();
				this.set = true;
				return;
			}
		}
		else
		{
			this.timer -= Time.deltaTime;
			if (this.timer <= 0f)
			{
				Projector.dir = ((this.pos.y > 0f) ? 0 : 1);
				Projector.SpawnPos = base.transform.position;
				Projectile.Spawn();
				this.anim.Play("ProjAttack");
				this.SetTimer();
			}
		}
	}

	private static Vector3 offset = new Vector3(0f, 2f, 0f);

	public Vector3 ViewportPos;

	public static int dir = 0;

	private Vector3 pos;

	private static Vector2 interval = new Vector2(6f, 15f);

	private float timer;

	private bool set;

	public static Vector3 SpawnPos = Vector3.zero;

	private static Vector3 BaseSpeed = new Vector3(0f, -2f, 0f);
}
