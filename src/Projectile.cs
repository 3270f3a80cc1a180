/*
 * Pooled projectile fired at the player. On spawn it takes a random sprite, a start point and an
 * angle, then moves along that angle at a fixed speed plus a leftward drift. In world 1 it leaves
 * one of two projector fires, and in world 2 it leaves the secret boss eye at the eye's rotation.
 * In challenge mode it uses Projector's shared position and direction. It damages the player on
 * contact and returns to the pool when it hits or passes the game borders.
 */
using UnityEngine;
using pelrarix;

public class Projectile : PatternUnitScript {
    public static PrefabPool source;

    public Sprite[] sprites;

    SpriteRenderer rend;

    static float minRotation = 10;
    static Vector2 rotationLimits = new Vector2(-70, 40);

    static float AbsSpeed = 5;

    float rotation;

    public override void OnCreate() {
        base.OnCreate();
        rend = GetComponent<SpriteRenderer>();

        // The static source is set only when the pool is a PrefabPool, and Spawn depends on it.
        if(pool is PrefabPool) {
            source = pool as PrefabPool;
        } else {
            Debug.Log("Projectile unit has no pool associated with it!");
        }
    }

    public static void Spawn() {
        source.Spawn();
    }

    void OnTriggerEnter2D(Collider2D other) {
        if(other.gameObject.tag == "Player") {
            MHControlScript.Instance.takeDamage(transform.position, false);
            returnToPool();
        }
    }

    /// <summary>
    /// Speed is 5 along the angle, mirrored to head left, plus a -2.5 scroll on x. For example, 30
    /// degrees gives (-4.33 - 2.5, -2.5) = (-6.83, -2.5).
    /// </summary>
    Vector3 GetSpeed(float rotation) {
        float x = -Mathf.Cos(Mathf.Deg2Rad * rotation) * AbsSpeed;
        float y = Mathf.Sin(Mathf.Deg2Rad * rotation) * AbsSpeed * -1;

        return new Vector3(x-2.5f, y, 0);
    }

    public override void OnSpawn() {
        base.OnSpawn();

        rend.sprite = sprites[Random.Range(0, sprites.Length)];

        if (!GameState.challenge) {
            switch (CustomLoadingManager.world) {
                    case 1:
                    int fireNum = Random.Range(0, 2);
                    transform.position = Projectors.Instance.Fire(fireNum);
                
                    switch (fireNum) {
                        case 0:
                            // Direction 0 aims between 10 and 40 degrees, and direction 1 between
                            // -70 and -30.
                            rotation = Random.Range(minRotation, rotationLimits.y);
                            break;
                        case 1:
                            rotation = Random.Range(rotationLimits.x, -minRotation - 20);
                            break;
                    }

                    transform.rotation = Quaternion.Euler(0, 0, rotation);
                    break;
                case 2:
                    Vector3 eyePos = SecretBoss.Instance.eye.transform.position;
                    transform.position = eyePos;

                    rotation = SecretBoss.Instance.eye.Rotation;
                    transform.rotation = Quaternion.Euler(0, 0, rotation);
                    break;
            }
        } else {
            transform.position = Projector.SpawnPos;

            switch(Projector.dir) {
                case 0:
                    rotation = Random.Range(minRotation, rotationLimits.y);
                    break;
                case 1:
                    rotation = Random.Range(rotationLimits.x, -minRotation - 20);
                    break;
            }

            transform.rotation = Quaternion.Euler(0, 0, rotation);
        }

        speed = GetSpeed(rotation);
    }

    public override void OnSpawnerUpdate() {
        base.OnSpawnerUpdate();

        // Returns to the pool past the left border or beyond the vertical border in either
        // direction.
        if(transform.position.x < GameValues.xBorders.x ||
            Mathf.Abs(transform.position.y) > GameValues.yBorders.y) {
            returnToPool();
        }
    }
}
