/*
 * Singleton pair of top and bottom projectors. Init slides them into view from 2 units beyond the
 * screen edges. OnUpdate drives that slide as t goes from 0 to 1, then spawns projectiles every 4
 * to 6.5 seconds. Despawn reverses the slide, and Hide then deactivates the object. t is -1 while
 * hidden.
 */
using System;
using UnityEngine;

public class Projectors : LoadableObject
{
	public static Vector3 GetProjectileSpawnPosition()
	{
		// With dir at 0 this fires the top projector and returns topPos.
		int dir = 0;
		Projectors.Instance.Fire(dir);
		return (dir == 0) ? Projectors.topPos : Projectors.botPos;
	}

	protected override void Awake()
	{
		Projectors.Instance = this;
		LoadableObjectManager.Add(this);
		// Starts inactive until Init is called.
		base.gameObject.SetActive(false);
	}

	public Vector3 Fire(int dir)
	{
		switch (dir)
		{
		case 0:
			this.top.Play("ProjAttack");
			return this.top.transform.position;
		case 1:
			this.bot.Play("ProjAttack");
			return this.bot.transform.position;
		default:
			// Any other direction fires nothing.
			return Vector3.zero;
		}
	}

	public void Init()
	{
		Vector3 pos = Camera.main.ViewportToWorldPoint(Projectors.ViewportTop);
		pos.z = 0f;
		Projectors.topPos = pos;
		pos += Projectors.offset;
		this.top.transform.localPosition = pos;
		pos = Camera.main.ViewportToWorldPoint(Projectors.ViewportBot);
		pos.z = 0f;
		Projectors.botPos = pos;
		pos -= Projectors.offset;
		this.bot.transform.localPosition = pos;
		this.t = 0f;
		base.gameObject.SetActive(true);
		this.hide = false;
		this.SetTimer();
	}

	private void SetTimer()
	{
		this.timer = UnityEngine.Random.Range(Projectors.interval.x, Projectors.interval.y);
	}

	public void Despawn()
	{
		this.hide = true;
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
		// Setting t to -1 stops OnUpdate from sliding until the next Init.
		this.t = -1f;
	}

	public override void OnGameStart()
	{
		// A game start, a cleared level and a reset each set the bottom border and hide the
		// projectors at once, skipping the slide-out.
		BotBorderScript.Instance.SetPosition(true);
		this.Hide();
	}

	public override void OnLevelCleared()
	{
		BotBorderScript.Instance.SetPosition(true);
		this.Hide();
	}

	public override void OnLevelReset()
	{
		BotBorderScript.Instance.SetPosition(true);
		this.Hide();
	}

	private void Attack()
	{
		Projectile.Spawn();
	}

	public void OnUpdate()
	{
		// Runs while sliding in (t below 1) or, once hide is set, while sliding out until t drops
		// below 0.
		if (this.t >= 0f && (this.t < 1f || this.hide))
		{
			this.t += Time.deltaTime * (this.hide ? -1f : 1f);
			// At t = 0 each projector sits 2 units beyond its edge; at t = 1 it is exactly on its
			// position.
			this.top.transform.localPosition = Projectors.topPos + (1f - this.t) * Projectors.offset;
			this.bot.transform.localPosition = Projectors.botPos - (1f - this.t) * Projectors.offset;
			if (this.hide && this.t < 0f)
			{
				this.Hide();
			}
			return;
		}
		if (!this.hide)
		{
			this.timer -= Time.deltaTime;
			if (this.timer < 0f)
			{
				this.Attack();
				this.SetTimer();
			}
		}
	}

	public static Projectors Instance;

	public Animator top;

	public Animator bot;

	private float timer;

	private static Vector3 ViewportTop = new Vector3(0.75f, 0.9f, 0f);

	private static Vector3 ViewportBot = new Vector3(0.4f, 0.05f, 0f);

	private static Vector3 offset = new Vector3(0f, 2f, 0f);

	private static Vector3 topPos;

	private static Vector3 botPos;

	private static Vector2 interval = new Vector2(4f, 6.5f);

	private float t = -1f;

	private bool hide = true;
}
