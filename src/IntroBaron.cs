/*
 * Scripted tutorial enemy that the spawner moves leftwards, with behaviour set by
 * Tutorial.TargetPracticeState. The first instance created supplies a shared spawner whose
 * interval is frozen. Barons therefore appear only when Spawn places a full wave or SpawnTraining
 * places one at the position for the current practice state. Weapon hits advance the practice
 * state and knock the baron into a falling arc, while touching the player damages them. A baron
 * that leaves the screen without being hit reports a miss to the tutorial and goes back to the
 * pool.
 */
using System.Collections.Generic;
using UnityEngine;
using pelrarix;

public class IntroBaron : UnitBaseScript {

    public static IntervalSpawner CommonSpawner;
    public static List<IntroBaron> Instances = new List<IntroBaron>();
    public static new Vector3[] positions = new Vector3[5] {
        new Vector3(12f,3.5f,0),
        new Vector3(11.5f,2,0),
        new Vector3(11,0.5f,0),
        new Vector3(11.5f,-1,0),
        new Vector3(12,-2.5f,0)
    };
    public GameObject shield;
    private bool shielded;

    public static Vector3[] TrainingPositions = new Vector3[4] {
        new Vector3(11,0,0),
        new Vector3(11,2,0),
        new Vector3(11,0,0),
        new Vector3(11,0,0)
    };

    bool reacted = false;
    bool down = false;
    bool stopped = false;

    /// <summary>
    /// Vertical acceleration, in units per second squared, applied once a baron is falling.
    /// </summary>
    static float acc = -3f;
    public override void OnCreate()
    {
        base.OnCreate();
        if (CommonSpawner == null)
        {
            CommonSpawner = spawner;
            CommonSpawner.Interval.Frozen = true;
        }
        Instances.Add(this);
    }

    void Start () {
    }

    public static void Spawn()
    {
        // Needs at least as many registered instances as there are wave positions, five, so the
        // pool can supply the whole wave.
        if (positions.Length > Instances.Count)
        {
            Debug.Log("Not enough instances of IntroPilot");
            return;
        }
        for (int i = 0; i < positions.Length; i++)
        {
            GameObject baron = CommonSpawner.Pool.Spawn();
            baron.transform.position = positions[i];
        }
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
        reacted = false;
        down = false;
        stopped = false;
        // Only practice state 3 spawns shielded barons. A shielded baron is never destroyed by the
        // weapon, and player contact only hides its shield.
        if (Tutorial.TargetPracticeState == 3)
        {
            shield.SetActive(true);
            shielded = true;
        }
        else
        {
            shield.SetActive(false);
            shielded = false;
        }
    }

    public static void SpawnTraining()
    {
        GameObject baron = CommonSpawner.Pool.Spawn();
        // TrainingPositions has four entries, so the practice state is expected to be in 0 to 3
        // here.
        baron.transform.position = TrainingPositions[Tutorial.TargetPracticeState];
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        string tag = collision.gameObject.tag;
        if (tag == "Player")
        {
            MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
            // The collider is switched off so that one contact counts only once.
            col.enabled = false;
            if(!shielded)
            anim.Play("Destroy");
            else
                shield.SetActive(false);
            // Being touched by the baron in practice state 2 still moves the tutorial on to state
            // 3 and ends that stage.
            if (Tutorial.TargetPracticeState == 2)
            {
                Tutorial.TargetPracticeState++;
                Tutorial.Instance.OnTutorialEnd();
            }
        }
        else if (tag == "Weapon")
        {
            if (Tutorial.TargetPracticeState < 3)
            {
                Tutorial.TargetPracticeState++;
            }

            WeaponScript.Instance.collide(collision.contacts[0].point);
            if (!shielded)
            {
                // A baron halted for the attack prompt gets its spawner speed back, so its fall
                // starts from normal motion.
                if (stopped)
                {
                    TutorialText.Instance.Hide();
                    speed = spawner.Speed.get();
                }
                col.enabled = false;
                anim.Play("Destroy");
                reacted = true;
            }
        }
    }

    public override void OnSpawnerUpdate(){
        gameObject.transform.position += speed * Time.deltaTime * ProgressiveSpeedScript.Instance.GetSpeedModifier(ProgressiveSpeedScript.UnitGroup.Enemy);

        if (reacted || down)
        {
            // Gravity bends the path downward. The rotation points the sprite along its velocity,
            // with 57.29578 converting the radians from Acos to degrees.
            speed = speed + (Vector3.up * acc * Time.deltaTime);
            transform.rotation = Quaternion.Euler(0,0,180 - 57.29578f * Mathf.Acos(speed.x / Mathf.Sqrt(speed.x * speed.x + speed.y * speed.y)) * -Mathf.Sign(speed.y));
        }
        else if (Tutorial.TargetPracticeState == 2){
            // In state 2, an untouched baron starts falling once it crosses the screen centre.
            if (transform.position.x < 0) {
                down = true;
            }
        }

        if (Tutorial.state == Tutorial.TutorialState.Attack && !stopped && !shielded)
        {
            // In the Attack tutorial step, an unshielded baron stops at 80% of the right border
            // and shows prompt 3 until the weapon hits it.
            if (transform.position.x < GameValues.xBorders.y * 0.8f )
            {
                stopped = true;
                speed = Vector3.zero;
                TutorialText.Instance.Set(3, transform.position + new Vector3(-2f, 2f, 0f), 0f);
            }
        }

        // Going past the left edge or falling below -3.9 returns the baron to the pool. An unhit
        // baron counts as a miss, and a fall also spawns an effect.
        if (transform.position.x < -11) {
            if (!reacted)
            {
                Tutorial.Instance.PlayerMissed();
            }
            anim.Play("enemyfly");
            returnToPool();
        } else if (transform.position.y <= -3.9f)
        {
            if (!reacted)
            {
                Tutorial.Instance.PlayerMissed();
            }
            anim.Play("enemyfly");
            returnToPool();
                SpecialEffects.Instance.createEffect(0, transform.position, GameValues.StaticSpeed, 2f);
        }
    }
	void Update () {
	
	}
}
