/*
 * Rocket that first shows a target marker and waits 2 or 3 seconds with its collider off, then
 * launches from 20 units lower on a curving path. A hit from the player, a weapon or a bonus
 * weapon knocks it onto a rightward falling path. It returns to the pool past |x| = 11 or below y
 * = -3.9.
 */
using System;
using pelrarix;
using UnityEngine;

public class NewRocketScript : UnitBaseScript
{
	/// <summary>
	/// Does not call base.OnCreate; it fetches the collider, animator and starting speed itself.
	/// </summary>
	public override void OnCreate()
	{
		base.gameObject.transform.parent = SpawnerScript.Instance.gameObject.transform;
		this.col = base.gameObject.GetComponent<BoxCollider2D>();
		this.anim = base.gameObject.GetComponent<Animator>();
		this.speed = this.spawner.Speed.get();
	}

	public override void OnSpawn()
	{
		base.OnSpawn();
		// Integer overload, so the wait is 2 or 3 seconds.
		this.timer = UnityEngine.Random.Range(2, 4);
		this.isOn = true;
		this.col.enabled = false;
		base.transform.rotation = Quaternion.identity;
		this.ySpeedStart = UnityEngine.Random.Range(1.5f, 2.8f);
		// ySpeedStart is passed to the marker here and reused later as the launch's vertical
		// speed.
		RocketTargetScript.Instance.showTarget(this.ySpeedStart, false);
		this.t = new Timer(1.5f, false, new Timer.ActivationDelegate[]
		{
			new Timer.ActivationDelegate(RocketTargetScript.Instance.hide)
		});
		base.gameObject.tag = "Rocket";
	}

	private void React(string tag, Vector3 point)
	{
		if (tag == "Player" || tag == "Weapon" || tag == "BonusWeapon")
		{
			this.flying = false;
			if (tag == "Player")
			{
				MHControlScript.Instance.takeDamage(point, false);
			}
			else if (tag == "Weapon")
			{
				QuestController.RocketReflected();
				WeaponScript.Instance.collide(point);
			}
			else
			{
				SpecialEffects.Instance.createEffect(1, point, default(Vector3), 0f);
			}
			this.speed = new Vector3(4f, 0f, 0f);
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Weapon")
		{
			// Trigger contacts are handled only for weapons; collisions pass their tag straight
			// through.
			this.React("Weapon", other.transform.position);
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		this.React(collision.gameObject.tag, collision.contacts[0].point);
	}

	public override void OnDespawn()
	{
		RocketTargetScript.Instance.hide();
	}

	public override void OnSpawnerUpdate()
	{
		base.OnSpawnerUpdate();
		if (this.isOn)
		{
			this.timer -= Time.deltaTime;
			if (this.timer < 0f)
			{
				this.isOn = false;
				this.col.enabled = true;
				this.flying = true;
				this.speed = new Vector3(-1.5f, this.ySpeedStart, 0f);
				base.transform.position -= new Vector3(0f, 20f, 0.441f);
				this.anim.Play("idlerocket");
				SpecialEffects.Instance.createEffect(0, base.transform.position, new Vector3(-2f, 0f, 0f), 2f);
			}
		}
		else if (this.flying)
		{
			// Added once per update rather than per second, bending the path left and down.
			this.speed += new Vector3(-0.07f, -0.01f, 0f);
			// For launch speed (-1.5, 2), acos(-0.6) is about 126.9 degrees, and adding
			// defaultRotation of -90 gives a tilt near 36.9 degrees.
			this.rotation = 57.29578f * Mathf.Acos(this.speed.x / Mathf.Sqrt(this.speed.x * this.speed.x + this.speed.y * this.speed.y)) * Mathf.Sign(this.speed.y);
			base.transform.rotation = Quaternion.Euler(0f, 0f, this.defaultRotation + this.rotation);
		}
		else
		{
			this.speed += new Vector3(0f, -3f, 0f) * Time.deltaTime;
			this.rotation = 57.29578f * Mathf.Acos(this.speed.x / Mathf.Sqrt(this.speed.x * this.speed.x + this.speed.y * this.speed.y));
			// After a knock-away the speed starts at (4, 0), so acos gives 0 and the tilt is 180 +
			// 90 - 0 = 270 degrees. The tilt turns as gravity adds -3 per second.
			base.transform.rotation = Quaternion.Euler(0f, 0f, 180f - this.defaultRotation - this.rotation);
		}
		if (Mathf.Abs(base.transform.position.x) > 11f)
		{
			this.anim.Play("empty");
			this.flying = false;
			QuestController.RocketFlies();
			this.returnToPool();
			return;
		}
		if (base.transform.position.y < -3.9f)
		{
			this.anim.Play("empty");
			this.returnToPool();
			SpecialEffects.Instance.createEffect(0, base.transform.position, new Vector3(-2f, 0f, 0f), 2f);
		}
	}

	private float defaultRotation = -90f;

	private float timer;

	private bool isOn;

	private bool flying;

	private float rotation;

	private float ySpeedStart;

	private Timer t;
}
