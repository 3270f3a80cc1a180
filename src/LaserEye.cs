/*
 * Laser eye that slides in to the right edge at a random height over about one second. It waits a
 * random time drawn from timeout, plays the laser animation and holds for three seconds. It then
 * slides back out and returns to the pool. timer is positive during the wait and negative during
 * the hold.
 */
using System;
using UnityEngine;

public class LaserEye : PatternUnitScript
{
	private void Start()
	{
	}

	public override void OnCreate()
	{
		base.OnCreate();
	}

	public override void OnSpawn()
	{
		base.OnSpawn();
		this.alpha = 0f;
		this.timer = UnityEngine.Random.Range(this.timeout.x, this.timeout.y);
		this.pos = Camera.main.ViewportToWorldPoint(LaserEye.ViewportPosition);
		this.pos.z = 0f;
		// The integer overload yields -2, -1, 0 or 1.
		this.pos.y = UnityEngine.Random.Range(-2, 2);
		base.transform.position = this.pos + LaserEye.offset;
	}

	public override void OnSpawnerUpdate()
	{
		base.OnSpawnerUpdate();
		if (this.alpha < 1f && this.timer > 0f)
		{
			this.alpha += Time.deltaTime;
			base.transform.position = this.pos + LaserEye.offset * (1f - this.alpha);
			return;
		}
		if (this.timer > 0f)
		{
			this.timer -= Time.deltaTime;
			if (this.timer <= 0f)
			{
				this.laser.Play("laserFire");
				return;
			}
		}
		else if (this.timer > -3f)
		{
			this.timer -= Time.deltaTime;
			return;
		}
		if (this.timer <= -3f)
		{
			this.alpha -= Time.deltaTime;
			base.transform.position = this.pos + LaserEye.offset * (1f - this.alpha);
			if (this.alpha <= 0f)
			{
				this.returnToPool();
			}
		}
	}

	private static Vector3 ViewportPosition = new Vector3(1f, 0.5f, 0f);

	private static Vector3 offset = new Vector3(2f, 0f, 0f);

	public Animator laser;

	public Vector2 timeout;

	private float alpha;

	private float timer;

	private Vector3 pos;
}
