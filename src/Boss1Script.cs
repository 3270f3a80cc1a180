/*
 * Boss that moves to a start point, wanders around it while spawning units, fires a laser when
 * level with the player, and sinks once its health runs out. OnSpawn resets state and sets the
 * entry speed. OnSpawnerUpdate drives entry, wandering, laser timing and the fall each frame, and
 * OnCollisionEnter2D applies damage. The damaged flag set at half health changes both LayersAnim
 * and SpawnUnit.
 */
using UnityEngine;

using pelrarix;

public class Boss1Script : PatternUnitScript {

    public int MaxHealth;

    public GameObject[] LayerObjects;

    public Vector3 startPos;
    public Vector3 speedMin;
    public Vector3 speedMax;

    public float interval;
    public float SpawnInterval;

    public Vector3 DeathAcc;

    public VisualPooler pooler;

    public Animator laser;

    private Animator[] LayerAnims;

    private int health;

    private float timeout;

    private bool entry;
    private bool damaged;
    private bool dead;

    private float elapsed;

    private float spawning;

    private float LaserDelay;

	public override void OnCreate () {
        // The pooler is fetched before base.OnCreate runs. Pools 1 and 2 supply the units
        // SpawnUnit creates, and their own interval spawners are frozen below.
        pooler = SpawnerScript.Instance.World1[9];
        base.OnCreate();
        LayerAnims = new Animator[LayerObjects.Length];
        for (int i = 0; i < LayerObjects.Length; i++) {
            LayerAnims[i] = LayerObjects[i].GetComponent<Animator>();
        }

        ((pooler.PrefabPools[1].Spawner) as IntervalSpawner).Interval.Frozen = true;
        ((pooler.PrefabPools[2].Spawner) as IntervalSpawner).Interval.Frozen = true;
    }

    /// <summary>
    /// Half-health phase change: lowers the laser to local y 0.3, plays death2 on layer 1 and sets
    /// damaged. From then on LayersAnim leaves layer 1 alone and SpawnUnit throws pool 1 units.
    /// </summary>
    void OnDamage() {
        Vector3 pos = laser.gameObject.transform.localPosition;
        pos.y = 0.3f;
        laser.gameObject.transform.localPosition = pos;
        LayerAnims[1].Play("death2");
        damaged = true;
    }

    void OnCollisionEnter2D(Collision2D collision) {
        if(dead)
            return;
        if(collision.gameObject.tag == "Weapon" || collision.gameObject.tag == "BonusWeapon" || collision.gameObject.tag == "PlayerReacted") {
            LayersAnim("damaged");
            
            if(collision.gameObject.tag == "Weapon") {
                WeaponScript.Instance.collide(collision.contacts[0].point);
                // Weapon hits cost 2 health; BonusWeapon and PlayerReacted hits cost 1, and the
                // result is clamped at 0 below.
                health -= 2;
            } else {
                health -= 1;
            }

            if(health < 0)
                health = 0;

            BossHealthBar.Instance.SetBossHealth(health, MaxHealth, false);

            if(!damaged) {
                // The phase threshold is half of MaxHealth, rounded down: 20 gives 10, and 21
                // gives (21 - 1) / 2 = 10. The damaged check makes the change happen only once.
                switch (MaxHealth % 2) {
                    case 0:
                        if(health <= MaxHealth / 2)
                            OnDamage();
                        break;
                    case 1:
                        if (health <= (MaxHealth - 1) / 2)
                            OnDamage();
                        break;
                }
            }

            if(health == 0) {
                MHControlScript.Instance.InitHandAnim();
                LayersAnim("death");
                speed = Vector3.zero;
                dead = true;
            }
        }
    }

    /// <summary>
    /// Plays name plus a 1-based layer number, so idle becomes idle1, idle2, idle3. Layer index 1
    /// is skipped once damaged, so its death2 animation is not overridden.
    /// </summary>
    void LayersAnim(string name) {
        for (int i = 0; i < LayerAnims.Length; i++) {
            if(i == 1 && damaged) continue;
            LayerAnims[i].Play(name + (i+1).ToString());
        }
    }

	public override void OnSpawn () {
        base.OnSpawn();
        health = MaxHealth;
        BossHealthBar.Instance.SetBossHealth(health, MaxHealth, true);

        // Entry speed is half the offset to startPos: from x 10 to a startPos x of 6 this gives -2
        // on x. Entry ends once within 0.1 of startPos.
        speed = 0.5f*(startPos - transform.position);

        elapsed = 0f;

        entry = true;
        damaged = false;
        dead = false;

        LaserDelay = 5f;
        laser.gameObject.transform.localPosition = new Vector3(-10f, 1.3f, 0f);

        LayersAnim("idle");

        SpawnerScript.Instance.feathers.SetActive(true);
    }

    void SetRandomSpeed() {
        // Each axis heads back toward startPos: at x 7 with startPos x 6 the sign is -1.
        // Mathf.Sign of 0 is 1, so an exact match moves negative.
        float x = -Mathf.Sign(transform.position.x - startPos.x) * Random.Range(speedMin.x, speedMax.x);
        float y = -Mathf.Sign(transform.position.y - startPos.y) * Random.Range(speedMin.y, speedMax.y);
        speed = new Vector3(x, y, 0);

        timeout = interval;
    }

    public Vector3 throwSpeed() {
        Vector3 start = transform.position;
        Vector3 end = MHControlScript.Instance.transform.position;

        Vector3 speed = 4f * (end - start).normalized;
        speed.z = 0f;

        return speed;
    }

    public void SpawnUnit() {
        if(damaged) {
            UnitBaseScript unit = pooler.PrefabPools[1].Spawn(transform.position) as UnitBaseScript;
            unit.transform.position = transform.position - new Vector3(1.2f, 0);

            new Timer(0.01f, false, () => {
                unit.SetSpeed(throwSpeed());
            });

            // Restarting the countdown matters, because until then OnSpawnerUpdate replays pull3
            // every frame while spawning stays at or below zero. With SpawnInterval 4 the next
            // wait is 4 s after a thrown unit and 3 s after a pool 2 unit.
            spawning = SpawnInterval; 
        } else {
            (pooler.PrefabPools[2].Spawn(transform.position) as UnitBaseScript).transform.position = transform.position - new Vector3(1f, 0, 0);
            spawning = SpawnInterval / 2f + 1f;
        }
    }

    public override void OnSpawnerUpdate() {
        base.OnSpawnerUpdate();

        elapsed += Time.deltaTime;

        if(dead) {
            speed += DeathAcc * Time.deltaTime;

            if(transform.position.y < GameValues.DrownPosition - 0.5f) {
                SpecialEffects.Instance.createEffect(0, transform.position);
                QuestController.BossTimer(elapsed);
                BossHealthBar.Instance.Active = false;
                returnToPool();
                BossVictoryScreen.Instance.Show("Boss1", 0);
            }
            return;
        }

        if(LaserDelay > 0f) {
            LaserDelay -= Time.deltaTime;
        } else {
            // Fires when the player's y is within 0.3 of a point 0.5 above the boss, then waits 10
            // s. The first shot waits the 5 s set in OnSpawn.
            if(Mathf.Abs((transform.position.y + 0.5f) - MHControlScript.Instance.transform.position.y) < 0.3f) {
                laser.Play("laserFire");
                LaserDelay = 10f;
            }
        }

        if(entry) {
            if(Mathf.Abs((transform.position - startPos).magnitude) < 0.1f) {
                entry = false;

                spawning = SpawnInterval;
                SetRandomSpeed();
            }
        } else {
            timeout -= Time.deltaTime;
            if(timeout <= 0f) {
                SetRandomSpeed();
            }

            spawning -= Time.deltaTime;
            if(spawning <= 0f) {
                LayerAnims[2].Play("pull3");
            }
        }
    }
}
