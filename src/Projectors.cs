using System;
using UnityEngine;

// Token: 0x020000EA RID: 234
public class Projectors : LoadableObject
{
	public static Vector3 GetProjectileSpawnPosition()
	{
		// dir is fixed at 0 here, so this always fires and returns the top position.
		int dir = 0;
		Projectors.Instance.Fire(dir);
		return (dir == 0) ? Projectors.topPos : Projectors.botPos;
	}

	// Token: 0x0600063E RID: 1598 RVA: 0x00036327 File Offset: 0x00034527
	protected override void Awake()
	{
		Projectors.Instance = this;
		LoadableObjectManager.Add(this);
		// Starts inactive; Init shows it.
		base.gameObject.SetActive(false);
	}

	// Token: 0x0600063F RID: 1599 RVA: 0x0003739C File Offset: 0x0003559C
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
			return Vector3.zero;
		}
	}

	// Token: 0x06000640 RID: 1600 RVA: 0x000373FC File Offset: 0x000355FC
	public void Init()
	{
		Vector3 vector = Camera.main.ViewportToWorldPoint(Projectors.ViewportTop);
		vector.z = 0f;
		Projectors.topPos = vector;
		// Top projector starts 2 units above its target, bottom 2 below, then slides in.
		vector += Projectors.offset;
		this.top.transform.localPosition = vector;
		vector = Camera.main.ViewportToWorldPoint(Projectors.ViewportBot);
		vector.z = 0f;
		Projectors.botPos = vector;
		vector -= Projectors.offset;
		this.bot.transform.localPosition = vector;
		this.t = 0f;
		base.gameObject.SetActive(true);
		this.hide = false;
		this.SetTimer();
	}

	// Token: 0x06000641 RID: 1601 RVA: 0x0003753A File Offset: 0x0003573A
	private void SetTimer()
	{
		this.timer = UnityEngine.Random.Range(Projectors.interval.x, Projectors.interval.y);
	}

	// Token: 0x06000642 RID: 1602 RVA: 0x00037566 File Offset: 0x00035766
	public void Despawn()
	{
		this.hide = true;
	}

	// Token: 0x06000643 RID: 1603 RVA: 0x00037570 File Offset: 0x00035770
	public void Hide()
	{
		base.gameObject.SetActive(false);
		this.t = -1f;
	}

	// Token: 0x06000644 RID: 1604 RVA: 0x00037589 File Offset: 0x00035789
	public override void OnGameStart()
	{
		BotBorderScript.Instance.SetPosition(true);
		this.Hide();
	}

	// Token: 0x06000645 RID: 1605 RVA: 0x00037589 File Offset: 0x00035789
	public override void OnLevelCleared()
	{
		BotBorderScript.Instance.SetPosition(true);
		this.Hide();
	}

	// Token: 0x06000646 RID: 1606 RVA: 0x00037589 File Offset: 0x00035789
	public override void OnLevelReset()
	{
		BotBorderScript.Instance.SetPosition(true);
		this.Hide();
	}

	// Token: 0x06000647 RID: 1607 RVA: 0x0003759F File Offset: 0x0003579F
	private void Attack()
	{
		Projectile.Spawn();
	}

	// Token: 0x06000648 RID: 1608 RVA: 0x000375A8 File Offset: 0x000357A8
	public void OnUpdate()
	{
		// t runs 0 to 1 while sliding in and back toward 0 when hiding; -1 means hidden and idle.
		if (this.t >= 0f && (this.t < 1f || this.hide))
		{
			this.t += Time.deltaTime * (this.hide ? -1f : 1f);
			this.top.transform.localPosition = Projectors.topPos + (1f - this.t) * Projectors.offset;
			this.bot.transform.localPosition = Projectors.botPos - (1f - this.t) * Projectors.offset;
			// Once t drops below 0 on hide, deactivate and set t to -1 so this branch stops.
			if (this.hide && this.t < 0f)
			{
				this.Hide();
			}
			return;
		}
		// Attacks only when fully shown and not hiding, every 4 to 6.5 seconds.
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

	// Token: 0x04000532 RID: 1330
	public static Projectors Instance;

	// Token: 0x04000533 RID: 1331
	public Animator top;

	// Token: 0x04000534 RID: 1332
	public Animator bot;

	// Token: 0x04000535 RID: 1333
	private float timer;

	// Token: 0x04000536 RID: 1334
	private static Vector3 ViewportTop = new Vector3(0.75f, 0.9f, 0f);

	// Token: 0x04000537 RID: 1335
	private static Vector3 ViewportBot = new Vector3(0.4f, 0.05f, 0f);

	// Token: 0x04000538 RID: 1336
	private static Vector3 offset = new Vector3(0f, 2f, 0f);

	// Token: 0x04000539 RID: 1337
	private static Vector3 topPos;

	// Token: 0x0400053A RID: 1338
	private static Vector3 botPos;

	// Token: 0x0400053B RID: 1339
	private static Vector2 interval = new Vector2(4f, 6.5f);

	// Token: 0x0400053C RID: 1340
	private float t = -1f;

	// Token: 0x0400053D RID: 1341
	private bool hide = true;
}
