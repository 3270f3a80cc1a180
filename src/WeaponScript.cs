/*
 * Singleton thrown weapon kept across scene loads. Once signalTime holds a time, Update launches
 * the weapon about delay seconds later with a charge-scaled speed. Each frame it then adds a
 * growing gravity term and turns the sprite along its velocity, until it drops to the drown height
 * or passes x 11.1 and resetWeapon returns it. Collisions report hits to QuestController and retag
 * transformable targets, and while SwipeHandScript.slowed holds they can award coins; the cooldown
 * counts down per Grade and is shown on wc.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class WeaponScript : MonoBehaviour 
{
	/// <summary>
	/// Tags that never yield a coin in CheckCoinCondition.
	/// </summary>
	private static List<string> NoCoin = new List<string>
	{
		"Player", "Reacted", "Climber", "Seagull", "Dipe", "Bird"
	};

	public static WeaponScript Instance;
	public float signalTime;
	private float delay = 0.1f;
	public WeaponCooldown wc;
	public float[] cooldowns;
	public Sprite[] looks;
	public ParticleSystem rainbow;

	private static float DefaultRotation = 90;

	private bool isWorking = true;
	private bool flying = false;

	private GameObject splash;
	private float x, y, rotation;
	private Vector3 baseSpeed = new Vector3 (6f, -5f, 0f);
	private Vector3 gravity = new Vector3 (-2f, -6f, 0);
	private Vector3 speed;
	public float ysplash;
	private AudioSource source;
	public Vector3 maxCharge;
	private Vector3 curGravity;
	private static bool rainbowTrace = false;

	public static int Grade = 0;

	private float currentCooldown;

	public void Release()
	{
		currentCooldown = cooldowns [Grade];
	}

	public void ResetCooldown()
	{
		currentCooldown = 0;
		wc.UpdateCooldown(currentCooldown >= 0 ? currentCooldown : 0, cooldowns[Grade]);
	}

	public void SetSprite ()
	{
		// The first entry equal to 2 between border and Length - 2 picks looks[i - border + 1], so
		// index border maps to looks[1] and the last scanned index also enables the rainbow trail;
		// with no match, looks[0] and a 90 degree default rotation are used.
		for (int i = CloakRoomManager.border; i < CloakRoomManager.States.Length - 1; i++)
			if (CloakRoomManager.States [i] == 2)
			{
				GetComponent<SpriteRenderer> ().sprite = looks [i - CloakRoomManager.border + 1];
				DefaultRotation = 0f;
				rainbowTrace = (i == CloakRoomManager.States.Length - 2);
				return;
			}
		GetComponent<SpriteRenderer> ().sprite = looks [0];
		DefaultRotation = 90f;
	}

	private void OnCollisionEnter2D(Collision2D col)
	{
        if (CustomLoadingManager.world < 0 && !GameState.challenge)
            return;
		string tag = col.gameObject.tag;
		CheckCoinCondition (tag, col.gameObject.transform.position);
		// Bosses only report the hit; other targets may also be retagged, and a hit on the object
		// attached to FlashGordonScript reports a reflect.
		if (!SpawnerScript.bosses.Contains(tag))
		{
			QuestController.WeaponHit (tag);
			if (SpawnerScript.transformable.Contains(tag))
				col.gameObject.tag = "PlayerReacted";
			if (FlashGordonScript.Instance != null && FlashGordonScript.Instance.Attached != null && col.gameObject == FlashGordonScript.Instance.Attached.gameObject)
				QuestController.GordonReflect ();
		} else
			QuestController.WeaponHit (tag);
	}

	private void createEffect(Vector3 position)
	{
		int type;
		switch (CustomLoadingManager.world)
		{
			case 0:
				type = 0;
				break;
			case 1:
				type = 5;
				break;
			case 2:
				type = 5;
				break;
			default:
				type = 0;
				break;
		}
        if (GameState.challenge)
            type = 5;
		SpecialEffects.Instance.createEffect (type, position, new Vector3 (-2.5f, 0, 0), 2);
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game)
		{
			string tag = col.gameObject.tag;
			if (tag == "Seagull" || tag == "Gordon" || tag == "Pterotron")
				QuestController.WeaponHit (tag);
		}
	}

	public void CheckCoinCondition(string tag, Vector3 position)
	{
        if (SwipeHandScript.slowed && !NoCoin.Contains(tag) && LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game && !GameState.challenge)
        {
            SpecialEffects.Instance.createEffect(2, position, new Vector3(0, 1f, 0), 2);
            ScoreScript.Instance.addCoin();
        }
    }
    
    public void collide(Vector3 point)
    {
        if (GameState.challenge)
            BonusGain.Spawn(transform.position);
        if (rainbowTrace)
            rainbow.gameObject.SetActive(false);
        CameraShakeScript.CameraShake(new Vector3(.1f, 0, 0), .1f, true);
        SpecialEffects.Instance.createEffect(3, point, new Vector3(-3, 0, 0), 2);
        MHControlScript.Instance.resetWeapon();
        flying = false;
        source.Play();
    }

    private void Awake()
    {
        // -delay marks that no throw is pending; the launch check in Update also resets signalTime
        // to it after firing.
        signalTime = -delay;
        DontDestroyOnLoad(gameObject);
        Instance = this;
        source = GetComponent<AudioSource>();
    }

    public void setWorking(bool value)
    {
        isWorking = value;
    }

    public bool isReady()
    {
        return isWorking && !flying;
    }

    public bool OnCooldown()
    {
        return currentCooldown > 0;
    }

	void Update()
	{
		if (isWorking)
		{
			if (rainbowTrace)
				rainbow.startRotation = Mathf.Deg2Rad * (-transform.rotation.eulerAngles.z - DefaultRotation);
			if (!PauseScript.paused)
			{
				currentCooldown -= Time.deltaTime;
				wc.UpdateCooldown(currentCooldown >= 0 ? currentCooldown : 0, cooldowns[Grade]);
			}
			// Fires once in the last frames before delay elapses: with delay 0.1 and frame time
			// 0.02, an elapsed time of 0.07 gives 0.07 + 0.04 > 0.1, so the throw starts then.
			if (signalTime != -delay && Time.time - signalTime < delay && Time.time - signalTime + 2 * Time.deltaTime > delay)
			{
				MHControlScript.Instance.weaponSet();
				// A charge of 0 gives baseSpeed (6, -5) and a charge of 1 gives maxCharge, with
				// values in between interpolated.
				speed = baseSpeed + MHControlScript.Instance.getCharge() * (maxCharge - baseSpeed);
				// Gravity starts at a tenth, (-0.2, -0.6), and then grows each frame.
				curGravity = gravity * 0.1f;
				flying = true;
				signalTime = -delay;
				if (rainbowTrace) {
					rainbow.gameObject.SetActive (true);
				}
			}

			// Dropping to the drown height counts as a miss in the Game scene and leaves a splash
			// effect; leaving past x 11.1 only resets the weapon.
			if (transform.position.y <= GameValues.DrownPosition)
			{
				if (rainbowTrace)
					rainbow.gameObject.SetActive(false);
				if (LoadableObjectManager.loadedLevel == (int)LoadableObjectManager.SceneType.Game)
					QuestController.WeaponMiss ();
				createEffect (transform.position);
				MHControlScript.Instance.resetWeapon();
				flying = false;
			}
			else if (transform.position.x >= 11.1f)
			{
				if (rainbowTrace)
					rainbow.gameObject.SetActive(false);
				MHControlScript.Instance.resetWeapon();
				flying = false;
			}
            if (flying)
            {
				x = (speed + curGravity).x;
				y = (speed + curGravity).y;
				// Acos of the normalised x is turned into degrees and signed by y; at launch with
				// charge 0 the velocity is (5.8, -5.6), about 44 degrees below horizontal, so the
				// default sprite gets 90 - 44 = 46.
				rotation = DefaultRotation
					- 57.295779513082320876798154814105f * Mathf.Acos (x / Mathf.Sqrt (x * x + y * y)) * -Mathf.Sign(y);
				transform.position += (speed + curGravity) * Time.deltaTime;
				transform.rotation = Quaternion.Euler(0, 0, rotation);
				// Gravity grows with time, so after one second of flight curGravity is about
				// (-2.2, -6.6).
				curGravity += gravity * Time.deltaTime;
			}
		}
	}
}
