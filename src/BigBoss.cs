/*
 * A two-phase boss. It moves left until it reaches targetX, then unfreezes the stone spawner
 * published in BigBossStone.source. Weapon hits cost 2 health and bonus-weapon hits cost 1. At
 * half health it enters phase 2: it freezes stones, plays the transformation, raises
 * BackgroundPooler's offset to maxBackgroundOffset, and only then attacks on a random timer with
 * either a laser or a note event. At zero health, Death starts a dying state in which
 * CreateEffects repeats. The boss is removed and the victory screen shown when a run of effects
 * finishes with health at zero.
 */
using UnityEngine;
using System.Collections;

public class BigBoss : PatternUnitScript {

	public static BigBoss Instance;

	private static int maxHealth = 30;
	private static float maxBackgroundOffset = 7f;
	/// <summary>
	/// Minimum and maximum seconds that SetTimer picks between phase-2 attacks.
	/// </summary>
	private static Vector2 interval = new Vector2(3f, 5f);
	/// <summary>
	/// Offsets from the boss where CreateEffects places its five effects, one every 0.2 seconds.
	/// </summary>
	private static Vector3[] offsets = new Vector3[] {
		new Vector3(-1.5f, 0.5f, 0f),
		new Vector3(-0.7f, 0.6f, 0f),
		new Vector3(0f, -0.2f, 0f),
		new Vector3(-1.4f, -0.7f, 0f),
		new Vector3(-0.2f, -0.6f, 0f)
	};
	private static float laserDuration = 1.5f;

	public Animator stage;
	public Animator dino;
	public Animator laser;
	public Animator effect;
	public GameObject[] fireEffects;
	public AudioClip attack;
	public AudioClip attack2;

	/// <summary>
	/// Copied into NoteSpawner.count each time the note event starts.
	/// </summary>
	public static int NoteCount = 7;

	private int phase = 1;
	private int health;
	private float targetX;
	private float timer;

	private bool dying;
	/// <summary>
	/// Seconds left of the laser attack. While it is positive, damage animations are not played.
	/// </summary>
	private float animDelay;

	private AudioSource source;

	public override void OnCreate() {
		base.OnCreate();
		source = GetComponent<AudioSource>();
	}

	public override void OnSpawn() {
		base.OnSpawn();
		Instance = this;
		health = maxHealth;
		BossHealthBar.Instance.SetBossHealth(health, maxHealth, true);
		phase = 1;
		targetX = GameValues.xBorders.y;
		Projectors.Instance.Init();
		SetFireActive(false);
		dying = false;
		animDelay = 0f;
		dino.SetBool("ReturnToIdle", true);
	}

	public void SetFireActive(bool value) {
		foreach (var item in fireEffects) {
			item.SetActive(value);
		}
	}

	/// <summary>
	/// With damage, the boss loses 2 health and plays the effect run. In every case the dino
	/// returns to idle, which Attack turned off for the note event.
	/// </summary>
	public void EndEvent(bool damage = true) {
		if (damage) {
			QuestController.EnemyKill("Solo");
			TakeDamage(2);
			StartCoroutine("CreateEffects");
		}
		dino.SetBool("ReturnToIdle", true);
	}

	public void SetTimer() {
		timer = Random.Range(interval.x, interval.y);
	}

	private void Death() {
		effect.Play("LightningEffect");
		dying = true;
		// Delay before the first CreateEffects of the dying loop in OnSpawnerUpdate. After that
		// the loop repeats every 5 seconds.
		timer = 1.5f;
	}

	private IEnumerator CreateEffects() {
		float timeout = 0.2f;
		int i = 0;
		// The countdown uses frame time, so the five effects take about one second in total (5 ×
		// 0.2).
		while (i < offsets.Length) {
			timeout -= Time.deltaTime;
			if (timeout <= 0) {
				timeout = 0.2f;
				SpecialEffects.Instance.createEffect(1, transform.position + offsets[i], new Vector3(-2.5f, 0f, 0f), 2f);
				i++;
			}
			yield return null;
		}
		// Every run of effects ends here, including the runs from EndEvent, but only a boss at
		// zero health is removed.
		if (health == 0) {
			BossHealthBar.Instance.Active = false;
			returnToPool();
			BossVictoryScreen.Instance.Show("BigBoss", 1);
		}
		yield return null;
	}

	public void TakeDamage(int damage = 1) {
		if (dying) return;
		health -= damage;
		if (health < 0) health = 0;
		// This fires once, when health first reaches 15 or less out of 30. For example, seven
		// weapon hits leave 16 and the eighth leaves 14. That hit plays the transition instead of
		// a damage animation.
		if (health <= maxHealth/2 && phase == 1) {
			SetTimer();
			phase++;
			BotBorderScript.Instance.SetPosition(false);
			BigBossStone.source.Interval.Frozen = true;
			stage.Play("StageTransform");
			dino.Play("DinoTransition");
			SetFireActive(true);
		} else
		if (animDelay <= 0) {
			// For example, in phase 2 this plays "Dino2DamageReceive".
			dino.Play("Dino" + phase + "DamageReceive");
		}
		if (health == 0) {
			Projectors.Instance.Despawn();
			Death ();
		}
		BossHealthBar.Instance.SetBossHealth(health, maxHealth, false);
	}

	private void OnTriggerEnter2D(Collider2D other) {
		if (dying) return;
		if (other.gameObject.tag == "Weapon") {
			WeaponScript.Instance.collide(transform.position - Vector3.right * 1.5f);
			TakeDamage(2);
		} else
		if (other.gameObject.tag == "BonusWeapon") {
			SpecialEffects.Instance.createEffect(1, transform.position - Vector3.right * 1.5f);
			TakeDamage();
		}
	}

	public void Reflect() {
		if (phase == 1) {
			dino.Play("Dino1Attack");
			source.clip = attack;
			source.Play();
		}
	}

	public void Damage() {
		TakeDamage();
	}

	public void Attack() {
		int rand = Random.Range(0, 2);
		switch (rand) {
		case 0:
			int value = Random.Range(0, 2);
			if (value == 0) {
				value = -1;
			}
			dino.Play("Dino2Attack");
			effect.Play("LightningEffect");
			dino.SetInteger("AttackType", value);
			laser.Play(value == 1 ? "LaserTop" : "LaserBot");
			animDelay = laserDuration;
			source.clip = attack2;
			source.Play();
			break;
		case 1:
			dino.SetBool("ReturnToIdle", false);
			GuitarHeroEvent.Instance.SetActive(true);
			NoteSpawner.count = NoteCount;
			NoteSpawner.passed = 0;
			NoteSpawner.missed = 0;
			dino.Play("Dino2Octave");
			// Adds 15 seconds so the next attack waits for the note event to play out.
			timer += 15;
			break;
		}
	}

	public override void OnSpawnerUpdate() {
		base.OnSpawnerUpdate();
		if (dying) {
			timer -= Time.deltaTime;
			if (timer <= 0) {
				timer = 5f;
				StartCoroutine("CreateEffects");
			}
			return;
		}
		Projectors.Instance.OnUpdate();
		if (animDelay > 0) {
			animDelay -= Time.deltaTime;
		}
		// The speed check makes the spawner unfreeze only on the frame the boss arrives.
		if (transform.position.x <= targetX && speed != Vector3.zero) {
			speed = Vector3.zero;
			BigBossStone.source.Interval.Frozen = false;
		}
		// The offset rises at 3.5 per second, so from zero it reaches 7 in about two seconds, and
		// attacks begin only after that.
		if (phase == 2 && BackgroundPooler.yOffset < maxBackgroundOffset) {
			BackgroundPooler.IncreaseOffset(Time.deltaTime * (maxBackgroundOffset/2));
		} else
		if (phase == 2) {
			timer -= Time.deltaTime;
			if (timer <= 0) {
				SetTimer();
				Attack();
			}
		}
	}
}
