/*
 * Runs a two-phase boss fight. The spawner calls OnSpawnerUpdate each frame, and hits arrive
 * through OnTriggerEnter2D, either directly or forwarded from the body and eye colliders. In phase
 * 0 the boss glides to a fixed point, sways, recoils when hit and makes laser or hand-and-meteor
 * attacks on a random timer. At half health the body is hidden, the stop-hand spawner is frozen
 * and phase 1 begins. Phase 1 alternates vertical repositioning with horizontal flight, animated
 * by two hands. At zero health, phase 2 makes the boss fall while a coroutine spawns effects and
 * then ends the level.
 */
using System;
using System.Collections;
using UnityEngine;

public class SecretBoss : PatternUnitScript
{
	/// <summary>
	/// Assigned on every spawn so other code can reach the active boss.
	/// </summary>
	public static SecretBoss Instance;

	public Transform body;
	public Animator laserAnim;
	public GameObject phase2;
	public GameObject effect;
	public Animator[] handAnims;
	public Transform[] handObjs;
	public SpriteRenderer[] handRends;

	public SecretBossEye eye;

	private Vector3 bodySpeed;
	/// <summary>
	/// Computed once in OnCreate from ViewportPos (85% across, mid-height). The entry glide stops
	/// as soon as the boss is left of its x.
	/// </summary>
	private Vector3 FightPos;
	private int health;
	/// <summary>
	/// True while the body recoils after a phase-0 hit; attacks and sway are skipped until it ends.
	/// </summary>
	private bool damageCycle;
	private static Vector3 ViewportPos = new Vector3(0.85f, 0.5f, 0f);
	private static int maxHealth = 26;
	private static Vector3 DamageMovement = new Vector3(5f, 0f, 0f);
	private static float acc = 10f;
	/// <summary>
	/// Seconds until the next attack. It starts at 6 from this initializer and OnSpawn does not
	/// reset it.
	/// </summary>
	private float attackTimer = 6f;
	private static Vector2 attackInterval = new Vector2(2f, 4f);
	private static Vector3 handSpawnPosition = new Vector3(2f, -1f, 0f);
	/// <summary>
	/// Offsets from the boss for the five death effects, emitted one every 0.2 s.
	/// </summary>
	private static Vector3[] offsets = new Vector3[]{new Vector3(-0.2f, 0.2f, 0f), 
													 new Vector3(0.1f, -0.3f, 0f), 
													 new Vector3(0.2f, 0.2f, 0f), 
													 new Vector3(-0.17f, -0.14f, 0f), 
													 new Vector3(0f, 0f, 0f)};

	/// <summary>
	/// Sway state. rotationAcc is static, so the sign it last had carries over into later spawns.
	/// </summary>
	private float rotation;
	private float rotationSpeed;
	private static float maxRotation = 5f;
	private static float rotationAcc = 20f;
	private static float maxRotationSpeed = 20f;

	/// <summary>
	/// Phase-1 flight clock: -1 means vertical repositioning, and 0 to 4 runs through four
	/// hand-over-hand quarters.
	/// </summary>
	private float t = -1f;
	private float vertAcc = 5f;
	private static Vector3 handOffset = new Vector3(-2f, -2f, 0f);
	private static float handRotationLimit = 30f;
	private static float movementLimit = 0.75f;
	/// <summary>
	/// dir flips at each flight start and sets which way t runs. inversion flips on every phase-1
	/// hit and mirrors hand angles and flight speed.
	/// </summary>
	private int dir = -1;
	private int inversion = 1;
	private int phase;
	private bool canSwitch;

    public override void OnCreate()
    {
        base.OnCreate();
        anim = GetComponent<Animator>();
        // The returned z follows the camera, so it is zeroed to keep the target in the play plane.
        this.FightPos = Camera.main.ViewportToWorldPoint(SecretBoss.ViewportPos);
        this.FightPos.z = 0f;
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
        Instance = this;
        health = maxHealth;
        BossHealthBar.Instance.SetBossHealth(this.health, maxHealth, true);

        rotation = 0f;
        phase = 0;
        t = -1f;

        // Phase 1 freezes this spawner, so a new spawn must unfreeze it.
        StopHandScript.source.Interval.Frozen = false;
        body.gameObject.SetActive(true);
        effect.gameObject.SetActive(true);
        phase2.SetActive(false);
        for(int i = 0; i < handRends.Length; i++)
        {
        	handRends[i].color = SpriteManagement.VisibleWhite;
        }
        // Negative so the first phase-1 reposition accelerates downward.
        vertAcc = -5f;
        dir = -1;
    }

    public void TakeDamage(int damage = 1)
    {
    	// Ignores hits after death, so the death path runs only once.
    	if(health <= 0) return;

        health -= damage;
        if(health < 0) health = 0;
        BossHealthBar.Instance.SetBossHealth(this.health, maxHealth, false);
        // maxHealth / 2 is the integer 13. Because this branch returns early, the crossing hit
        // only swaps visuals and cannot also kill: for example, 14 − 2 = 12 switches phase.
        if(health <= maxHealth / 2 && phase == 0)
        {
        	phase++;
        	StopHandScript.source.Interval.Frozen = true;

			body.gameObject.SetActive(false);
        	effect.gameObject.SetActive(false);
        	phase2.SetActive(true);
        	for(int i = 0; i < handAnims.Length; i++)
        	{
        		handAnims[i].gameObject.SetActive(false);
        	}
        	return;
        }
        if(phase == 1)
        {
        	inversion = -inversion;
        	// While repositioning, the hit reverses vertical travel and turns the eye and sprite
        	// to match. During flight it reverses horizontal speed and mirrors the static
        	// handOffset, which stays mirrored for later spawns.
        	if(t < 0f)
        	{
        		speed.y = -speed.y;
        		vertAcc = -vertAcc;
        		dir = -dir;
        		eye.SetRotation(90f * Mathf.Sign(-vertAcc));
        		transform.localScale = new Vector3(1f, Mathf.Sign(-vertAcc), 1f);
        	}
        	else
        	{
        		speed.x = -speed.x;
        		handOffset.x = -handOffset.x;
        	}
        }

        if (health == 0)
        {
            DeathSequence();
        }
        else if (phase == 0)
        {
            damageCycle = true;
            // Recoil starts at 5 units/s to the right and is slowed by acc in OnSpawnerUpdate.
            bodySpeed = SecretBoss.DamageMovement;
        }
    }

    /// <summary>
    /// Started by DeathSequence. It emits one effect per offset every 0.2 s (about 1 s for five),
    /// waits another 1.4 s, then ends the level.
    /// </summary>
    private IEnumerator CreateEffects()
    {
        float timeout = .2f;
        int i = 0;
        while(i < SecretBoss.offsets.Length)
        {
            timeout -= Time.deltaTime;
            if(timeout <= 0)
            {
                timeout = .2f;
                SpecialEffects.Instance.createEffect(1, this.transform.position + SecretBoss.offsets[i]
                    , new Vector3(-2.5f, 0f, 0f), 2.0f);
                i++;
            }
            yield return null;
        }

        timeout = 1.5f - 0.1f;
        while(timeout > 0f)
        {
            timeout -= Time.deltaTime;
            yield return null;
        }
        EndSecretLevel();
        yield return null;
    }

    private void EndSecretLevel()
    {
        returnToPool();
        BossVictoryScreen.Instance.Show("Secret", 2);
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // Weapon hits deal 2 damage and bonus-weapon hits deal 1. Touching the player only damages
        // the player.
        if (other.gameObject.tag == "Weapon")
        {
            WeaponScript.Instance.collide(other.transform.position);
            TakeDamage(2);
        }
        else if (other.gameObject.tag == "BonusWeapon")
        {
            SpecialEffects.Instance.createEffect(1, transform.position - Vector3.right * 0.8f);
            TakeDamage(1);
        }
        else if (other.gameObject.tag == "Player")
        {
            MHControlScript.Instance.takeDamage(transform.position, false);
            SpecialEffects.Instance.createEffect(1, transform.position);
        }
    }


    private void SetTimer()
    {
        // Float Random.Range gives a new interval between 2 and 4 s.
        attackTimer = UnityEngine.Random.Range(SecretBoss.attackInterval.x, SecretBoss.attackInterval.y);
    }

    /// <summary>
    /// The integer Random.Range(0, 2) excludes 2, so each attack is a coin flip. Bonuses add to the
    /// interval SetTimer just drew: for example, 3 + 6 = 9 s after a hand-and-meteor attack.
    /// Phase-1 projectiles add nothing.
    /// </summary>
    private void Attack()
    {
    	switch(phase)
    	{
			case 0:
				int rand = UnityEngine.Random.Range(0, 2);
				switch(rand)
				{
					case 0:
						laserAnim.Play("laserFire");
						attackTimer += 2f;
						break;
					case 1:
						StrikeHandScript.Spawn(handSpawnPosition);
						HostileMeteorScript.Spawn();
						attackTimer += 6f;
						break;
				}
				break;
			case 1:
				rand = UnityEngine.Random.Range(0, 2);
				switch(rand)
				{
					case 0:
						Projectile.Spawn();
						break;
					case 1:
						StrikeHandScript.Spawn(handSpawnPosition);
						HostileMeteorScript.Spawn();
						attackTimer += 6f;
						break;
				}
				break;
    	}
    }

    private void attackTimerStep()
    {
    	this.attackTimer -= Time.deltaTime;
        if (this.attackTimer <= 0f)
        {
            SetTimer();
            Attack();
        }
    }

    private void DeathSequence()
    {
        // Skipped if the player is already dying. Otherwise it marks the level cleared and moves
        // the boss from phase 1 to phase 2.
        if (!MHControlScript.DeathSequence)
        {
            MHControlScript.LevelClearedSequence = true;
            phase++;
            for(int i = 0; i < handRends.Length; i++)
        	{
        		handRends[i].gameObject.SetActive(false);
        	}
            speed.x = 5f;
            // The upward launch scales with height: at the bottom border it is 8 − 5 = 3, and at
            // the top border it is 8.
            speed.y = 8f - 5f * (1f - (transform.position.y - GameValues.yBorders.x) 
            							/ (GameValues.yBorders.y - GameValues.yBorders.x));
            StartCoroutine("CreateEffects");

            // Completion is stored and saved immediately, before the effects coroutine finishes.
            GameState.SecretCompleted = true;
            GameState.save();
        }
    }

    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        switch(phase)
        {
        	case 0:
        		//разгон
        		if (speed != Vector3.zero)
		        {
		            speed.x += Time.deltaTime;
		            if (transform.position.x < FightPos.x) speed = Vector3.zero;
		        }
		        else if (damageCycle)
		        {
		            body.localPosition += bodySpeed * Time.deltaTime;
		            bodySpeed.x -= acc * Time.deltaTime;
		            // Recoil ends only once the body is moving back left and has passed local x 2.
		            if (body.localPosition.x < 2f && bodySpeed.x < 0f)
		            {
		                damageCycle = false;
		            }
		        }
		        else
		        {
		            attackTimerStep();
		            //поворот
		            if(Mathf.Abs(rotationSpeed) < maxRotationSpeed || rotationAcc * rotationSpeed < 0f)
		            {
		                rotationSpeed += rotationAcc * Time.deltaTime;
		            }
		            rotation += rotationSpeed * Time.deltaTime;
		            if(Mathf.Abs(rotation) > maxRotation && Mathf.Sign(rotation) == Mathf.Sign(rotationAcc))
		            {
		                rotationAcc = -rotationAcc;
		            }
		            body.rotation = Quaternion.Euler(0f, 0f, rotation);
		        }
        		break;
        	case 1:
        		//подготовка к началу полета
        		if(t < 0f)
        		{
        			speed += Vector3.up * vertAcc * Time.deltaTime;
        			// Flight starts only beyond |y| 3 on the side vertAcc is pushing toward.
        			if(Mathf.Abs(transform.position.y) > 3f)
        			{
        				if(transform.position.y * vertAcc > 0f)
        				{
        					eye.Locked = false;
        					t = 0f;
        					handAnims[1].gameObject.SetActive(true);
        					handAnims[1].Play("handTake");
        					handObjs[0].localPosition = handOffset;
        					handAnims[0].gameObject.SetActive(true);
        					handObjs[0].rotation = Quaternion.Euler(0f, 0f, handRotationLimit * dir * inversion);
        					vertAcc = -vertAcc;
        					dir = -dir;
        					// Horizontal flight direction comes from both dir and inversion, so
        					// phase-1 hits mirror it.
        					speed = dir * inversion * GameValues.StaticSpeed;
        				}
        			}
        		}
        		else
        		{
        			attackTimerStep();
        			//полет
	        		if(t >= 0f && t < 1f)
		        	{
		        		// t moves 2 units/s in the direction of dir, so each quarter lasts 0.5 s.
		        		// When running backward, the boundary checks restore hand poses; for
		        		// example, t below 0 wraps to 3.99.
		        		t += Time.deltaTime * 2f * dir;
		        		handObjs[1].rotation = Quaternion.Euler(0f, 0f, handRotationLimit * dir * inversion * t);
		        		handObjs[0].localPosition = handOffset * (1f - t);
		        		if(t >= 1f)
		        		{
		        			handAnims[0].Play("handTake");
		        			handAnims[1].Play("handRelease");
		        		}
		        		if(t < 0f)
		        		{
		        			t = 3.99f;
		        			handObjs[0].localPosition = Vector3.zero;
		        			handRends[0].color = SpriteManagement.FadedWhite;
		        			handObjs[0].rotation = Quaternion.Euler(0f, 0f, handRotationLimit * dir * inversion);
		        		}
		        	}
		        	else if(t >= 1f && t < 2f)
		        	{
		        		t += Time.deltaTime * 2f * dir;
		        		// Hand 1 fades out as t goes from 1 to 2 (alpha = 2 − t), then is reset to
		        		// full at handOffset.
		        		handRends[1].color = SpriteManagement.GetAlphaWhite(2f - t);
		        		handObjs[0].rotation = Quaternion.Euler(0f, 0f, -handRotationLimit * dir * inversion * (2f - t));
		        		if(t >= 2f)
		        		{
		        			handObjs[1].localPosition = handOffset;
		        			handRends[1].color = SpriteManagement.VisibleWhite;
		        			handObjs[1].rotation = Quaternion.Euler(0f, 0f, -handRotationLimit * dir * inversion);
		        		}
		        		if(t < 1f)
		        		{
		        			// Running backward past 1.5 of a cycle also allows a switch.
		        			canSwitch = true;
		        			handAnims[1].Play("handTake");
		        			handAnims[0].Play("handRelease");
		        		}
		        	}
		        	else if (t >= 2f && t < 3f)
		        	{
		        		t += Time.deltaTime * 2f * dir;
		        		handObjs[0].rotation = Quaternion.Euler(0f, 0f, handRotationLimit * dir * inversion * (t - 2f));
		        		handObjs[1].localPosition = handOffset * (3f - t);
		        		if(t >= 3f)
		        		{
		        			handAnims[1].Play("handTake");
		        			handAnims[0].Play("handRelease");
		        		}
		        		if(t < 2f)
		        		{
		        			handObjs[1].localPosition = Vector3.zero;
		        			handRends[1].color = SpriteManagement.FadedWhite;
		        			handObjs[1].rotation = Quaternion.Euler(0f, 0f, handRotationLimit * dir * inversion);
		        		}
		        	}
		        	else if (t >= 3f && t < 4f)
		        	{
		        		t += Time.deltaTime * 2f * dir;
		        		handRends[0].color = SpriteManagement.GetAlphaWhite(4f - t);
		        		handObjs[1].rotation = Quaternion.Euler(0f, 0f, -handRotationLimit * dir * inversion * (4f - t));
		        		if(t >= 4f)
		        		{
		        			handObjs[0].localPosition = handOffset;
		        			handRends[0].color = SpriteManagement.VisibleWhite;
		        			handObjs[0].rotation = Quaternion.Euler(0f, 0f, -handRotationLimit * dir * inversion);
		        			// A completed cycle wraps to 0 and allows the next edge check to end
		        			// the flight.
		        			t = 0f;
		        			canSwitch = true;
		        		}
		        		if(t < 3f)
		        		{
		        			handAnims[0].Play("handTake");
		        			handAnims[1].Play("handRelease");
		        		}
		        	}

		        	// At 75% of the horizontal border, once canSwitch is set, flight ends and the
		        	// boss repositions vertically with hands hidden.
		        	if(Mathf.Abs(transform.position.x) > GameValues.xBorders.y * movementLimit && canSwitch)
		        	{
		        		canSwitch = false;
		        		t = -1f;
		        		speed = Vector3.up * vertAcc;
		        		for(int i = 0; i < handAnims.Length; i++)
		        		{
		        			handAnims[i].gameObject.SetActive(false);
		        		}
		        		transform.localScale = new Vector3(1f, Mathf.Sign(-vertAcc), 1f);
		        		eye.SetRotation(90f * Mathf.Sign(-vertAcc));
		        	}
        		}
        		break;
        	case 2:
        		//смерть
        		speed.y -= Time.deltaTime * 5f;
        		break;
        }
    }
}
