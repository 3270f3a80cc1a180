/*
 * Flies the player's vehicle up and down, charges and throws its weapon, and tracks its lives,
 * shield, death fall and scene changes. Input comes from the control components wired in Awake and
 * from the keyboard in Update, and both lead into up, afterUpInvoke, fire and release. Lives are
 * stored in the StarScoreDisplay value; takeDamage and heal read and write it and pick animations
 * from the count. The lifecycle overrides reset the flags the rest of the code checks: isWorking,
 * dead, Invincible and the static DeathSequence and LevelClearedSequence. lastFire holds the
 * weapon state: -1 is ready, a positive value is the time charging began, and -2 means released.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class MHControlScript : LoadableObject
{
	/// <summary>
	/// Set in Awake, so it points at whichever instance ran Awake last.
	/// </summary>
	public static MHControlScript Instance;
	public AudioClip crash, rotate, flame, death;

	private AudioSource source;
	public Vector3 menuPos, gamePos;
	[HideInInspector]
	public WeaponScript sc;

	public Animator hand;
	public GameObject lives, hole, flames, weapon, baloon, coinScore;

	public GameObject[] CloakRoomUpgrades;

	public HoldControl upControl;
	public InputEndedControl afterUpControl;
	public ViewportHoldControl fireControl;
	public InputEndedControl releaseControl;

	/// <summary>
	/// Seconds for one half sweep of the charge; fireAction and release divide elapsed hold time by
	/// it.
	/// </summary>
	private float maxCharge = 1f;
	private float speedPenalty = 0;
	private bool dead = false;
    public Vector2[] Limits;
    public float[] accel;
	/// <summary>
	/// x is the floor that drag in Update slows speed down to; y caps thrust in upAction and sets
	/// the bounce speed at borders. SetSpeed overwrites both.
	/// </summary>
	private Vector2 speedlimits = new Vector2(-1.5f, 3);
	/// <summary>
	/// deadSpeedModifier starts at -3, grows during the death fall and is set back to -3 when the
	/// fall ends. seagullSpeedModifier times SeagullCount is added to vertical speed, so each
	/// seagull lowers it by 1 unit per second.
	/// </summary>
	private float acceleration = 6, curspeed = 0, deadSpeedModifier = -3, seagullSpeedModifier = -1;
	private bool invoked = false;

	/// <summary>
	/// Tutorial autopilot: curInvokeTime counts down a thrust that lasts invokeTime seconds.
	/// </summary>
	private float curInvokeTime = 0, invokeTime = 1f;
	private float curFireDelay = 0;
	/// <summary>
	/// The autopilot holds fire for a random time in this range, then releases.
	/// </summary>
	private Vector2 fireDelay = new Vector2(0.4f, 0.5f); //Sec
	/// <summary>
	/// Seconds between autopilot fire bursts; curFireTimeout counts down to the next burst.
	/// </summary>
	private float curFireTimeout = 2.5f, fireTimeout = 2.5f;  

	public SwipeControl swipe;
	public BonusControl bonus;

	public string[] repair1;
	public string[] repair2;
	public CloakRoomAnimation CloakRoomElementsController;
	public Collider2D shieldCollider;
	public SpriteRenderer shield;

	/// <summary>
	/// Index into both Limits and accel in SetSpeed, so it must be within both arrays.
	/// </summary>
	public static int Brutan = 0;

	private bool repaired = false, isWorking = true;
	public bool Intro {get; set;}

    public bool Invincible { get; set; }
    public int SeagullCount { get; set; }
    public bool Repaired {get {return repaired;}}

	private SpriteRenderer handRend;
	/// <summary>
	/// Set when lives reach zero or the vehicle falls into the water; OnGameStart clears it.
	/// </summary>
	public static bool DeathSequence = false;
	public static bool LevelClearedSequence = false;
	/// <summary>
	/// Counts hits, capped at 2.
	/// </summary>
	private int DamageTaken = 0;
	/// <summary>
	/// With the hand intro, the vehicle starts this far above its game position and HandUpdate
	/// lowers it.
	/// </summary>
	private static Vector3 handOffset = new Vector3(0, 4, 0);
	StarScoreDisplay livesDisplay;

	Animator holeanim;
	Animator flamesanim;
	Animator anim;
	Animator baloonAnim;
	bool inMenu = true;
	float endTime = 0;

	/// <summary>
	/// -1 lets the next fire start a charge. release sets -2, which blocks fire until resetWeapon
	/// sets -1 again.
	/// </summary>
	float lastFire = -1;
	float chargeAmount = 0;
	float lastmove;
	int r;

    public bool Invoked {
		get {return invoked;}
		set {invoked = value;}
	}
	public Animator Anim {get {return anim;}}

    /// <summary>
    /// hp 1 picks from repair2 and hp 2 from repair1, indexed by world. Index 0 is used in
    /// challenge mode or when world is negative. Any other hp gives an empty name.
    /// </summary>
    string GetAnimationName(int hp)
    {
        switch (hp)
        {
            case 1:
                if (GameState.challenge)
                    return repair2[0];
                return CustomLoadingManager.world >= 0 ? repair2[CustomLoadingManager.world] : repair2[0];
            case 2:
                if (GameState.challenge)
                    return repair1[0];
                return CustomLoadingManager.world >= 0 ? repair1[CustomLoadingManager.world] : repair1[0];
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Copies the speed cap and acceleration for the current Brutan index. It is called on Game and
    /// Tutorial scene loads.
    /// </summary>
    public void SetSpeed() {
		speedlimits = Limits[Brutan];
		acceleration = accel[Brutan];
	}

	public void setInMenu() {
		// Converts the viewport position to world space. z is then fixed at -0.5.
		Vector3 pos = Camera.main.ViewportToWorldPoint(menuPos);
		pos.z = -0.5f;
		transform.position = pos;
		inMenu = true;
	}

	/// <summary>
	/// The Game scene only activates the object and sets speed. The Tutorial scene also starts play
	/// at once and resets animators half a second later. In every scene the shield is hidden at
	/// zero scale, so SetInvincible grows it from nothing.
	/// </summary>
	public override void OnLevelLoad(int level) {
        if (level == (int)LoadableObjectManager.SceneType.Game)
        {
            gameObject.SetActive(true);
            SetSpeed();
        }
        else if (level == (int)LoadableObjectManager.SceneType.Tutorial)
        {
            gameObject.SetActive(true);
            weapon.SetActive(true);
            WeaponScript.Instance.setWorking(true);
            setGamePos();
            isWorking = true;
            OnGameStart();
            Invoke("resetAnims", 0.5f);
            SetSpeed();
        }
        shield.transform.localScale = Vector3.zero;
        shield.gameObject.SetActive(false);
	}

	public void levelCleared() {
		inMenu = true;
	}

	Vector3 startPos;

	/// <summary>
	/// A negative world places the vehicle directly and turns off the hand intro (handTimer -1).
	/// Otherwise it starts 4 units up, shows the hand, and sets handTimer 0, which makes Update run
	/// HandUpdate instead of normal control.
	/// </summary>
	public void setGamePos() {
		startPos = Camera.main.ViewportToWorldPoint(gamePos);
		startPos.z = -0.5f;

        if (CustomLoadingManager.world < 0)
        {
            transform.position = startPos;
            handTimer = -1;
        }
        else
        {
            transform.position = startPos + handOffset;
            Invoke("playStaticAnim", 0.1f);
            hand.gameObject.SetActive(true);
            handRend.color = SpriteManagement.VisibleWhite;
            hand.Play("final");
            handTimer = 0;
        }
	}

	float handTimer = 0;

	/// <summary>
	/// Over one second this moves from startPos + offset down to startPos. For example, at
	/// handTimer 0.25 the vehicle sits at startPos + (0, 3, 0). On the last frame handTimer can
	/// pass 1 slightly, which leaves it a little below startPos. Setting -1 then hands control back
	/// to Update.
	/// </summary>
	void HandUpdate() {
		if (handTimer >= 0) {
			handTimer += Time.deltaTime;
			transform.position = startPos + handOffset * (1 - handTimer);
			if (handTimer >= 1) {
				hand.Play("unset");
				handRend.DOFade(0, 1.0f).OnComplete(() => { hand.gameObject.SetActive(false); });
				handTimer = -1;
			}
		}
	}

	/// <summary>
	/// Fades the hand in over one second, then PullUp lifts the vehicle away.
	/// </summary>
	public void InitHandAnim() {
		hand.gameObject.SetActive(true);
		handRend.color = SpriteManagement.FadedWhite;
		handRend.DOFade(1, 1.0f).OnComplete(PullUp);
	}

	void PullUp() {
		hand.Play("set");
		StartCoroutine("HandPull");
	}

	/// <summary>
	/// Each frame the speed grows by its own value times deltaTime, so it grows roughly
	/// exponentially: from 3 units/s it reaches about 8 after one second. The loop stops once y
	/// reaches 7, and then the hand is hidden.
	/// </summary>
	IEnumerator HandPull() {
		float pullSpeed = 3;
		while (transform.position.y < 7) {
			transform.position+= Vector3.up * pullSpeed * Time.deltaTime;
			pullSpeed+= Time.deltaTime * pullSpeed;
			yield return null;
		}
		hand.gameObject.SetActive(false);
		yield return null;
	}

	/// <summary>
	/// Puts the hole, flames and body animators back to their undamaged states. It also stops
	/// parachute generation when that manager exists.
	/// </summary>
	public void resetAnims() {
		holeanim.Play("EmptyStatic");
		holeanim.Rebind();
		flamesanim.Play("FlamesNone");
		flamesanim.Rebind();
		anim.SetBool("damaged", false);
		anim.Rebind();
		if (ParachuteManScript.Instance != null) ParachuteManScript.Instance.stopGen();
	}

	/// <summary>
	/// Parks the weapon off-screen at x = -20 with physics, renderer and collider off. lastFire -1
	/// lets the next fire start a fresh charge.
	/// </summary>
	public void resetWeapon() {
		weaponRig.Sleep();
        weaponRig.isKinematic = true;
		weaponRend.enabled = false;
		weapon.transform.position = new Vector3(-20, 0, 0);
		weaponCol.enabled = false;
		lastFire = -1;
	}

	/// <summary>
	/// Stops sound, controls, shield and weapon, and clears isWorking, so Update does nothing until
	/// play restarts.
	/// </summary>
	public override void OnLevelCleared()
	{
        stopSound();
        SetControlsActive(false, true);
        resetAnims();
        levelCleared();
        shield.gameObject.SetActive(false);
        Invincible = false;
        WeaponScript.Instance.setWorking(false);
        isWorking = false;
    }

	public bool working {get {return isWorking;}}

	Timer invTimer;

	/// <summary>
	/// Collision between the shield and the player's own weapon is ignored so a thrown weapon
	/// passes through. The Timer calls ShieldEnd after the given time, and the shield scales up
	/// over one second.
	/// </summary>
	public void SetInvincible(float time) {
		shield.gameObject.SetActive(true);
        Physics2D.IgnoreCollision(shieldCollider, weaponCol);
        Invincible = true;
        invTimer = new Timer(time, false, ShieldEnd);
        BonusTimers.SetCd(0, time);
        shield.gameObject.transform.DOScale(1, 1);
        if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Tutorial && Tutorial.SpawnBarons)
        {
            Tutorial.Instance.EndShieldTutorial();
        }
    }

	/// <summary>
	/// Invincible turns off at once. The shield object is hidden only after its one-second shrink
	/// ends.
	/// </summary>
	public void ShieldEnd() {
        Invincible = false;
        shield.gameObject.transform.DOScale(0, 1).OnComplete(() => 
				{
                    shield.gameObject.SetActive(false);
                });
	}

    /// <summary>
    /// Thrust is 1.5 times acceleration. Against the acceleration/2 drag in Update, acceleration 6
    /// gives a net 6 units/s² upward. The cap compares magnitude, so a fast downward speed at or
    /// past the cap also blocks thrust.
    /// </summary>
    void upAction()
    {
		playSound(flame, true);
        if (Mathf.Abs(curspeed) < speedlimits.y)
        {
            curspeed += 1.5f * acceleration * Time.deltaTime;
        }
		newSetDir(1);
    }

	public void up() {
		if(isWorking) {
			// On the first press in the tutorial movement step, speed is zeroed and the tutorial
			// is told about the press.
			if((Tutorial.state == Tutorial.TutorialState.Movement) && (!Tutorial.movementPressed))
			{
				curspeed = 0;
				upAction();
				Tutorial.Instance.OnMovementPress();
			}
			else
			{
				upAction();
			}
		}
	}

	private Vector3 weaponPos;
	SpriteRenderer weaponRend;

    /// <summary>
    /// Turns weapon physics and drawing back on. The weapon is placed at the offset from the
    /// vehicle captured in OnInit.
    /// </summary>
    public void weaponSet() {
        weaponRig.WakeUp();
        weaponRig.isKinematic = false;
        weaponRend.enabled = true;
		weaponCol.enabled = true;

        anim.SetBool("fireend", false);
        weapon.transform.position = transform.position + weaponPos;
    }

    Rigidbody2D weaponRig;
    Collider2D weaponCol;

    /// <summary>
    /// The first call starts a charge and shows the arrow. Later calls turn the arrow by hold time
    /// over maxCharge. While lastFire is -2, nothing happens.
    /// </summary>
    void fireAction()
    {
		if (lastFire == -1) {
			anim.Play("Fire");
			lastFire = Time.time;
			playSound(rotate, true);
			ArrowScript.Instance.gameObject.SetActive(true);
		} else if (lastFire > 0) {
			ArrowScript.Instance.SetRotation((Time.time - lastFire) / maxCharge);
		}
    }

	/// <summary>
	/// Does nothing while the weapon is on cooldown. When not working, fire is still allowed during
	/// the tutorial attack step.
	/// </summary>
	public void fire() {
		if (WeaponScript.Instance.OnCooldown())
			return;
        if (isWorking)
        {
            fireAction();
        }
        else if (Tutorial.state == Tutorial.TutorialState.Attack)
        {
            fireAction();
            Tutorial.Instance.OnAttackPress();
        }
	}

	/// <summary>
	/// Acts only mid-charge. The throw and arrow reset go through WeaponScript and ArrowScript. The
	/// tutorial hints are hidden on any release in the attack step.
	/// </summary>
	public void release() {
		if (WeaponScript.Instance.OnCooldown())
			return;
		if (lastFire > 0) {
			anim.SetBool("fireend", true);
			sc.signalTime = Time.time;
			// A triangle wave with x = held time / maxCharge: x 0.5 gives 0.5, x 1 gives 1, x 1.5
			// gives 0.5, and x 2 gives 0. Holding too long lowers the charge again.
			chargeAmount = -Mathf.Abs(((Time.time - lastFire) / maxCharge) % 2 - 1) + 1;
			lastFire = -2;

			stopSound();
			WeaponScript.Instance.Release();
			ArrowScript.Instance.Reset();
		}
        if (Tutorial.state == Tutorial.TutorialState.Attack)
        {
            TutorialTap.Instance.Hide();
            TutorialMask.Instance.Hide();
        }
	}

	public float getCharge() {
		return chargeAmount;
	}

    /// <summary>
    /// Ignored when not working or dead, so the body, balloon and cloak-room parts keep their last
    /// direction.
    /// </summary>
    void newSetDir(int value)
    {
        if(isWorking && !dead) {
			anim.SetInteger("dir", value);
			baloonAnim.SetInteger("dir", value);
			CloakRoomElementsController.SetTarget(value);
		}
    }

    /// <summary>
    /// After a hit, takeDamage sets delayed for this many seconds. Update counts CurrentDelay down
    /// and clears delayed at zero.
    /// </summary>
    private static float DamageTakeDelay = 0.5f;

    private static bool delayed = false;
    private static float CurrentDelay = 0;

	/// <summary>
	/// Caches components. The weapon offset is read from the scene layout before resetWeapon moves
	/// the weapon away, so that order matters. The object is then put to sleep until a game starts.
	/// </summary>
	public override void OnInit() {
        source = GetComponent<AudioSource>();
        holeanim = hole.GetComponent<Animator>();
        anim = GetComponent<Animator>();
        flamesanim = flames.GetComponent<Animator>();
        livesDisplay = lives.GetComponent<StarScoreDisplay>();
        baloonAnim = baloon.GetComponent<Animator>();

		weaponRend = weapon.GetComponent<SpriteRenderer>();
		weaponPos = weapon.transform.position - transform.position;
        weaponRig = weapon.GetComponent<Rigidbody2D>();
        sc = weapon.GetComponent<WeaponScript>();
        weaponCol = weapon.GetComponent<Collider2D>();

        anim = GetComponent<Animator>();

        lastmove = Time.time;

		resetWeapon();
        sleep();
	}

    /// <summary>
    /// On resume, controls return half a second later rather than at once.
    /// </summary>
    public override void OnGamePaused(bool paused)
    {
        WeaponScript.Instance.setWorking(!paused);
        isWorking = !paused;
        if (paused)
        {
            SetControlsActive(false, true);
        }
        else
        {
            Invoke("activateControls", 0.5f);
        }
    }

    /// <summary>
    /// Sets the direction back to neutral and stops the looping flame sound.
    /// </summary>
    void afterUpInvoke() {
		newSetDir(0);
		stopSound();
	}

	protected override void Awake() {
        base.Awake();
		Instance = this;


        // Each control event is routed to the same method the keyboard path calls.
        upControl.OnActivate += () => { up(); };
        afterUpControl.OnActivate += () => { afterUpInvoke(); };
        fireControl.OnActivate += () => { fire(); };
        releaseControl.OnActivate += () => { release(); };

		handRend = hand.GetComponent<SpriteRenderer>();
	}

    /// <summary>
    /// Sleeps the object and turns colliders back on. GameOver turned them off.
    /// </summary>
    public override void OnLevelReset()
    {
        stopSound();
        resetAnims();
        sleep();
        shield.gameObject.SetActive(false);
        Invincible = false;
        foreach (var col in GetComponents<Collider2D>())
        {
            col.enabled = true;
        }
        isWorking = false;
    }

    /// <summary>
    /// Each upgrade shows when its state equals 2. The last upgrade reads the last state entry, not
    /// the same index. For example, with 4 upgrades and 6 states, upgrade 3 reads States[5].
    /// </summary>
    void SetCloakRoomUpgrades()
    {
        for (int i = 0; i < CloakRoomUpgrades.Length; i++)
        {
            CloakRoomUpgrades[i].SetActive((CloakRoomManager.States[i == CloakRoomUpgrades.Length - 1 ? CloakRoomManager.States.Length - 1 : i]) == 2);
        }
    }

    /// <summary>
    /// Resets all per-run state for a new game. It wakes the object, places it at the game position
    /// with any hand intro, and turns on controls and colliders.
    /// </summary>
    public override void OnGameStart()
    {
        BonusInterface.Instance.OnStart(false);
        SetCloakRoomUpgrades();
        wakeUp();

        setGamePos();
        SeagullCount = 0;
        curspeed = 0;
        isWorking = true;
        setSortingLayer("Player");

        SetControlsActive(true, true);
        deathSplashCreated = false;
        Intro = false;
        dead = false;
        repaired = false;
        weapon.SetActive(true);
        DamageTaken = 0;
        
        WeaponScript.Instance.setWorking(true);
        ArrowScript.Instance.Reset();

        ParachuteManScript.SetDrops();
        DeathSequence = false;
        LevelClearedSequence = false;

        foreach (var col in GetComponents<Collider2D>())
        {
            col.enabled = true;
        }
    }

	/// <summary>
	/// Turning off the colliders stops further hits and border triggers. The coroutine then runs
	/// the fall and opens the end screen.
	/// </summary>
	public void GameOver() {
        foreach (var col in GetComponents<Collider2D>())
        {
            col.enabled = false;
        }
        if (Invincible)
        {
            Invincible = false;
            ShieldEnd();
        }
        SetControlsActive(false, true);
		anim.Play("Death");
		playSound(death, false);
		endTime = Time.time;
		dead = true;
		WeaponScript.Instance.setWorking(false);
		StartCoroutine(OnDeathMovement());
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		// Ignored during the hand intro or the boss finish.
		if (handTimer >= 0 || BossVictoryScreen.BossFinishSequence) return;
        if (other.gameObject.tag == "Border")
        {
            // The upper border bounces the vehicle down at -cap + 0.1; a cap of 3 gives -2.9.
            // Thrust is then locked for 0.3 seconds.
            if (transform.position.y > 0)
            {
                curspeed = -speedlimits.y + 0.1f;
                CameraShakeScript.CameraShake(Vector3.up * 0.2f, 0.2f, false);
				ceilingHit(0.3f);
				if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Tutorial && Tutorial.state == Tutorial.TutorialState.Movement)
				{
					Tutorial.Instance.OnTutorialEnd();
				}
            }
            else
            {
                // The lower border is the water. In the Game scene it kills the player unless god
                // mode, world 2 or a level-cleared sequence applies; in those cases it bounces the
                // vehicle up at full speed.
                if (SceneManager.GetActiveScene().buildIndex == (int)LoadableObjectManager.SceneType.Game)
                {
                    if (GodModeScript.GodMode || CustomLoadingManager.world == 2)
                    {
                        curspeed = speedlimits.y;
                    }
                    else if (!LevelClearedSequence)
                    {
                        // IngameTime grows by deltaTime / 60, so this catches deaths in the first
                        // five minutes.
                        if (GameState.IngameTime < 5f)
                        {
                            AnalyticsManager.Instance.DeathEvent("Water", GameState.IngameTime);
                        }
                        livesDisplay.setValue(0);
                        DeathSequence = true;
                        GameOver();
                    }
                    else
                    {
                        curspeed = speedlimits.y;
                    }
                }
                else if (SceneManager.GetActiveScene().buildIndex == (int)LoadableObjectManager.SceneType.Tutorial)
                {
                    // The Tutorial scene never kills the player here. It shows a splash and
                    // bounces the vehicle up.
                    SpecialEffects.Instance.createEffect(0, transform.position + new Vector3(0, -0.5f, 0));
                    curspeed = speedlimits.y;
                }
            }
        }
        else if (other.gameObject.tag == "Laser")
        {
            takeDamage(transform.position);
        }
    }

	/// <summary>
	/// Laser and Rock hits cost lives outside the tutorial. In the Game scene every hit is reported
	/// to quests. Shielded hits in challenge mode spawn a bonus at the first contact point, except
	/// from lasers.
	/// </summary>
	private void OnCollisionEnter2D(Collision2D collision)
	{
        string otherTag = collision.gameObject.tag;
        if (otherTag == "Laser" || otherTag == "Rock")
        {
            if (LoadableObjectManager.loadedLevel != (int)LoadableObjectManager.SceneType.Tutorial)
            {
                takeDamage(transform.position);
            }
        }
        if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game)
        {
            QuestController.PlayerHit(otherTag);
            if (Invincible)
            {
                QuestController.BonusWeaponHit(otherTag, false);
                QuestController.ShieldHit(otherTag);
                if (GameState.challenge && otherTag != "Laser")
                {
                    BonusGain.Spawn(collision.contacts[0].point);
                }
            }
            // Retagging means later contacts with the same object no longer match the
            // transformable tags.
            if (SpawnerScript.transformable.Contains(otherTag))
            {
                collision.gameObject.tag = "PlayerReacted";
            }
        }
	}

	public void playDeathSound() {
		stopSound();
		playSound(death, false);
	}

    /// <summary>
    /// The clip restarts only when idle or different, so calling this each frame with the same
    /// looping clip keeps playing it without restarts.
    /// </summary>
    void playSound(AudioClip clip, bool cycle)
    {
        if (!source.isPlaying || source.clip != clip)
        {
            source.clip = clip;
            source.loop = cycle;
            source.Play();
        }
    }

    void stopSound()
    {
        source.Stop();
    }

    /// <summary>
    /// rep is the life count before the increment. From 1 the flames are repaired. From 2 the hole
    /// is repaired, and damage clears only at Grade 0. From 3 damage always clears and parachute
    /// generation stops.
    /// </summary>
    public void heal()
    {
        int rep = (int)livesDisplay.value;
        livesDisplay.setValue(rep + 1);
        if (rep == 1)
        {
            flamesanim.Play(GetAnimationName(1));
        }
        else if (rep == 2)
        {
            holeanim.Play(GetAnimationName(2));
            if (StarScoreDisplay.Grade == 0)
            {
                anim.SetBool("damaged", false);
                ParachuteManScript.Instance.stopGen();
                repaired = true;
            }
        }
        else if (rep == 3)
        {
            holeanim.Play(GetAnimationName(2));
            anim.SetBool("damaged", false);
            ParachuteManScript.Instance.stopGen();
            repaired = true;
        }
    }

	public void playStaticAnim() {
		anim.Play("Static");
	}

    /// <summary>
    /// Static, so it also works before any instance exists. The countdown happens in Update.
    /// </summary>
    public static void TempProtection(float timer)
    {
        delayed = true;
        CurrentDelay = timer;
    }

    /// <summary>
    /// Back with one life and full damage visuals. Parachutes start only in the Game scene for
    /// worlds below 2.
    /// </summary>
    public void SetResurrectState()
    {
        livesDisplay.setValue(1);
        anim.SetBool("damaged", true);
        holeanim.Play("DamageHole");
        flamesanim.Play("FlamesBurning");
        if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game && CustomLoadingManager.world < 2)
        {
            ParachuteManScript.Instance.startGen();
        }
        repaired = false;
    }

    /// <summary>
    /// The hit effect always plays. A shield or recent hit absorbs the damage, and only shield use
    /// on a non-seagull hit in the Game scene counts for quests. The SeagullShield flag affects
    /// only that quest count.
    /// </summary>
    public void takeDamage(Vector3 point, bool SeagullShield = false)
    {
        SpecialEffects.Instance.createEffect(1, point);
        if (Invincible || delayed)
        {
			playSound(crash, false);
            if (Invincible && LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game && !SeagullShield)
            {
                QuestController.BonusUsage("Shield");
            }
            return;
        }

		// Cancels any charge and locks controls for 0.4 seconds, even in god mode.
		interrupt(0.4f);

		if(GodModeScript.GodMode) {
			CameraShakeScript.CameraShake(new Vector3(0.2f, 0, 0), 0.1f, true);
			playSound(crash, false);
			return;
		}

		livesDisplay.setValue(livesDisplay.value - 1);
        QuestController.damageTaken = true;
        
		int livesLeft = (int)livesDisplay.value;
		// Reaching zero during a level-cleared sequence skips everything below, so no death
		// follows.
		if (livesLeft <= 0 && LevelClearedSequence)
			return;
		if(livesLeft <= 0) {
			DeathSequence = true;
		}

		CameraShakeScript.CameraShake(new Vector3(0.2f, 0, 0), 0.1f, true);

        TempProtection(DamageTakeDelay);
        if (DamageTaken < 2) DamageTaken++;
        // Zero lives kill the player only in the Game scene. In the tutorial the count reaches
        // zero without a death.
        if (livesLeft == 0)
        {
            if (SceneManager.GetActiveScene().buildIndex == (int)LoadableObjectManager.SceneType.Game)
            {
                AnalyticsManager.Instance.DeathEvent("Damage", GameState.IngameTime);
                playSound(death, false);
                GameOver();
            }
        }
        else if (livesLeft == 1)
        {
            anim.Play("Receive");
            baloonAnim.Play("Receive");
            flamesanim.Play("FlamesBurning");
            playSound(crash, false);
        }
        else if (livesLeft >= 2)
        {
            anim.SetBool("damaged", true);
            anim.Play("Receive");
            baloonAnim.Play("Receive");
            holeanim.Play("DamageHole");
            if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game && CustomLoadingManager.world != 2)
            {
                ParachuteManScript.Instance.startGen();
            }
            playSound(crash, false);
            repaired = false;
        }
    }

	/// <summary>
	/// Only a charge in progress is dropped. A weapon already released keeps flying. Cancelling
	/// restoreMovement stops a pending ceiling unlock from turning on thrust before this lock ends.
	/// </summary>
	void interrupt(float interval) {
		if (lastFire > 0) {
			lastFire = -1;
			resetWeapon();
			ArrowScript.Instance.gameObject.SetActive(false);
		}

		SetControlsActive(false, true);
		CancelInvoke("restoreMovement");
		Invoke("activateControls", interval);
	}

	/// <summary>
	/// Only the thrust controls are locked, so firing still works during the bounce.
	/// </summary>
	void ceilingHit(float interval) {
        afterUpInvoke();
        upControl.Active = false;
        afterUpControl.Active = false;
		Invoke("restoreMovement", interval);
	}

    void restoreMovement()
    {
        upControl.Active = true;
        afterUpControl.Active = true;
    }

	/// <summary>
	/// bonusvalue false leaves the bonus control as it is.
	/// </summary>
	public void SetControlsActive(bool value, bool bonusvalue = true) {
		upControl.Active = value;
		afterUpControl.Active = value;
        fireControl.Active = value;
        releaseControl.Active = value;
        if (bonusvalue)
            bonus.Active = value;
    }

    /// <summary>
    /// In the tutorial, controls the current step forbids are turned off again after the blanket
    /// enable.
    /// </summary>
    public void activateControls()
    {
        SetControlsActive(true, true);
        if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Tutorial)
        {
            Tutorial.DisableRestrictedControls();
        }
    }

    public void deactivateControls() {
        SetControlsActive(false, true);
    }

	public void sleep() {
		gameObject.SetActive(false);	
		weapon.SetActive(false);
	}

	/// <summary>
	/// Also clears inMenu. setInMenu and the end of the death fall set it again.
	/// </summary>
	public void wakeUp() {
		gameObject.SetActive(true);
		weapon.SetActive(true);
		inMenu = false;
	}

    public void setWorking(bool value)
    {
        isWorking = value;
    }

    /// <summary>
    /// Used to draw the vehicle and all its child sprites on one layer: "Player" at start,
    /// "Background" during the fall.
    /// </summary>
    void setSortingLayer(string layer)
    {
        GetComponent<SpriteRenderer>().sortingLayerName = layer;
        foreach(var rend in GetComponentsInChildren<SpriteRenderer>())
        {
            rend.sortingLayerName = layer;
        }
    }

    private bool deathSplashCreated;

	/// <summary>
	/// The step is -2 × modifier × dt. Starting at -3, the vehicle rises at 6 units/s; the modifier
	/// grows 6 per second, so it peaks after 0.5 s and then falls faster and faster. On the frame
	/// the modifier turns positive, the sprites move to the background layer.
	/// </summary>
	IEnumerator OnDeathMovement() {
		while (transform.position.y > -7) {
			transform.Translate(0, -2 *deadSpeedModifier * Time.deltaTime, 0);
			deadSpeedModifier+= 6 * Time.deltaTime;
			if (deadSpeedModifier > 0 && (deadSpeedModifier - 6 * Time.deltaTime <= 0))
			{
				setSortingLayer("Background");
			}
			else if (deadSpeedModifier > 0)
			{
				// One splash below y -4.5. Its effect id depends on the world, and challenge mode
				// always uses 5.
				if (transform.position.y < -4.5f && !deathSplashCreated)
				{
					int id = 0;
                    switch(CustomLoadingManager.world)
                    {
                        case 0:
                            id = 0;
                            break;
                        case 1:
                            id = 5;
                            break;
                        case 2:
                            id = 5;
                            break;
                    }
                    if (GameState.challenge) id = 5;
                    SpecialEffects.Instance.createEffect(id, transform.position + Vector3.up, new Vector3(-2.5f, 0, 0), 2f);
					deathSplashCreated = true;
				}
			}
			yield return null;
		}
		// Past y -7 the state is reset and either the game-over screen or the challenge screen
		// opens.
		resetAnims();
		deadSpeedModifier = -3;
		dead = false;
		inMenu = true;
		SetControlsActive(false, true);
        if (!GameState.challenge)
        {
            GameOverScript.Instance.gameObject.SetActive(true);
            GameOverScript.Instance.call();
            LoadableObjectManager.GameOver();
        }
        else
        {
            ChallengeClearedScript.Instance.gameObject.SetActive(true);
            ChallengeClearedScript.Instance.call();
        }
		
		yield return null;
	}

	/// <summary>
	/// Input runs first, then drag, penalty and protection timers, then movement by the combined
	/// speed. Nothing runs while not working; while dead or in the intro, only the endTime check
	/// runs.
	/// </summary>
	void Update () {

        if (!isWorking)
            return;
        if (!dead && !Intro) {

			if (handTimer >= 0) {
				HandUpdate();
				return;
			}

			if (Input.GetKey(KeyCode.Space))
			{
				fire();
			}
			if (Input.GetKey(KeyCode.W))
			{
                up();
			}

			if (Input.GetKeyUp(KeyCode.Space))
			{
				release();
			}
			if (Input.GetKeyUp(KeyCode.W))
			{
                afterUpInvoke();
			}
            // Tutorial autopilot on the first intro. Below y -1 it thrusts for invokeTime seconds.
            // Otherwise every 2.5 seconds it holds fire for 0.4 to 0.5 seconds and then releases.
            if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Tutorial)
            {
                if (IntroLevel.first)
                {
                    if (curInvokeTime > 0)
                    {
                        curInvokeTime -= Time.deltaTime;
                        up();
                        if (curInvokeTime <= 0)
                        {
                            afterUpInvoke();
                        }
                    }
                    else if (curFireDelay > 0)
                    {
                        curFireDelay -= Time.deltaTime;
                        fire();
                        if (curFireDelay <= 0)
                        {
                            release();
                        }
                    }
                    else
                    {
                        if (curFireTimeout <= 0)
                        {
                            curFireDelay = Random.Range(fireDelay.x, fireDelay.y);
                            curFireTimeout = fireTimeout;
                        }
                        curFireTimeout -= Time.deltaTime;
                        if (SceneManager.GetActiveScene().buildIndex == (int)LoadableObjectManager.SceneType.Tutorial)
                        {
                            if (transform.position.y < -1)
                            {
                                curInvokeTime = invokeTime;
                            }
                        }
                    }
                }
            }
            else
            {
                // Kept in minutes, as the five-minute water-death check expects.
                GameState.IngameTime += Time.deltaTime / 60;
            }

			// Drag pulls speed down at half the acceleration until it reaches the floor.
			// Acceleration 6 gives 3 units/s² down to -1.5.
			if (curspeed > speedlimits.x)
			{
				curspeed-= acceleration / 2 * Time.deltaTime;
			}
			// Counts down in seconds and stops at zero; its value is subtracted from vertical
			// speed.
			if (speedPenalty > 0) {
				speedPenalty-= Time.deltaTime;
				if (speedPenalty < 0)
					speedPenalty = 0;
			}

            if (delayed)
            {
                CurrentDelay-= Time.deltaTime;
                if (CurrentDelay <= 0)
                {
                    CurrentDelay = 0;
                    delayed = false;
                }
            }

            CloakRoomElementsController.OnUpdate();
			// Vertical speed is -SeagullCount + curspeed - speedPenalty. For example, two seagulls
			// with curspeed 1 and no penalty move the vehicle at -1 unit/s.
			transform.Translate(0, ((seagullSpeedModifier * SeagullCount) + curspeed - speedPenalty) * Time.deltaTime, 0);
		}
		// Clears endTime 1.5 seconds after GameOver set it.
		if (endTime > 0 && (Time.time - endTime) > 1.5f) {
			endTime = -1;
		}
	}
}
