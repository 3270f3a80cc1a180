/*
 * Spawns a row of four tail obstacles at fixed horizontal screen fractions. Each one enters from
 * just below or just above the view, slides vertically until it reaches a stop height, and then
 * drifts with the shared static speed. Spawn converts viewport fractions to world positions once,
 * then for each slot spawns from the prefab pool and calls Init on LastSpawned, which OnSpawn sets
 * to the new instance, so Init must directly follow source.Spawn. A hit from a reacting tag
 * disables the collider and sends the piece vertically away from the centre line until it leaves
 * bounds and returns to the pool.
 */
using UnityEngine;

public class DipeTailDefend : PatternUnitScript
{
    public static pelrarix.PrefabPool source;
    public static DipeTailDefend LastSpawned;
    /// <summary>
    /// Horizontal viewport fractions, one per spawned piece, so Spawn makes four; values of 1 and
    /// above lie at or beyond the right screen edge.
    /// </summary>
    private static float[] xViewportPositions = { 0.6f, 0.8f, 1, 1.2f };
    /// <summary>
    /// Index 0 lies below the view and index 1 above it, so pieces always start off screen.
    /// </summary>
    private static float[] yViewportPositions = { -0.3f, 1.3f };
    private static Vector3 afterSpeed = new Vector3(0, 5, 0);
    /// <summary>
    /// x is the stop height for pieces moving up and y is the stop height for pieces moving down.
    /// </summary>
    private static Vector2 yLimits = new Vector2(-1.2f, 2.8f);
    private static float[] xPositions;
    private static float[] yPositions;
    private static bool calculated = false;

    private int direction;
    private string objTag;
    private SpriteRenderer rend;

    private static void Calculate()
    {
        // World positions come from Camera.main only on the first call, and later camera changes
        // are not picked up.
        if (!calculated)
        {
            calculated = true;
            xPositions = new float[xViewportPositions.Length];
            yPositions = new float[yViewportPositions.Length];
            Vector3 viewportPos;
            for (int i = 0; i < xViewportPositions.Length; ++i)
            {
                viewportPos = Camera.main.ViewportToWorldPoint(Vector3.right * xViewportPositions[i]);
                xPositions[i] = viewportPos.x;
            }
            for (int i = 0; i < yViewportPositions.Length; ++i)
            {
                viewportPos = Camera.main.ViewportToWorldPoint(Vector3.up * yViewportPositions[i]);
                yPositions[i] = viewportPos.y;
            }
        }
    }

    public void Init(int id)
    {
        // yId 0 starts below the screen with direction 1 (moving up); yId 1 starts above with
        // direction -1.
        int yId = Random.Range(0, 2);
        direction = (yId == 0) ? 1 : -1;
        transform.position = new Vector3(xPositions[id], yPositions[yId], 0);
        transform.rotation = Quaternion.Euler(0, 0, 90);
        // A negative x scale mirrors the sprite for pieces coming from the top.
        transform.localScale = new Vector3(direction, 1, 1);
        // Forces the vertical speed sign to match direction, e.g. speed.y 3 with direction -1
        // becomes -3, keeping the magnitude.
        if (Mathf.Sign(speed.y) != direction)
            speed.y = -speed.y;
        rend.flipY = Random.Range(0, 2) == 0;
        col.enabled = true;
    }

    public static void Spawn()
    {
        Calculate();
        for (int i = 0; i < xViewportPositions.Length; ++i)
        {
            source.Spawn();
            LastSpawned.Init(i);
        }
    }

    public override void OnCreate()
    {
        base.OnCreate();
        source = pool as pelrarix.PrefabPool;
        rend = GetComponent<SpriteRenderer>();
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
        LastSpawned = this;
        gameObject.tag = "DipeTail";
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        objTag = collision.gameObject.tag;
        if (SpawnerScript.reactAll.Contains(objTag))
        {
            if (objTag == "Player")
                MHControlScript.Instance.takeDamage(collision.contacts[0].point, false);
            else if (collision.gameObject.tag == "Weapon")
                WeaponScript.Instance.collide(collision.contacts[0].point);
            else
                SpecialEffects.Instance.createEffect(1, collision.contacts[0].point);
            col.enabled = false;
            // Pieces above y = 0 fly up at 5 and those below fly down, plus the static drift.
            speed = afterSpeed * Mathf.Sign(transform.position.y) + GameValues.StaticSpeed;
            // Direction 0 stops the stop-height checks and enables the out-of-bounds return in
            // OnSpawnerUpdate.
            direction = 0;
        }
    }

    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        // A rising piece stops once it passes y = -1.2 and a falling one once it passes 2.8; after
        // either stop, or after a hit, the piece returns to the pool when |y| > 7 or |x| > 12.
        if (direction == 1 && transform.position.y > yLimits.x)
        {
            speed = GameValues.StaticSpeed;
            direction = 0;
        }
        else if (direction == -1 && transform.position.y < yLimits.y)
        {
            speed = GameValues.StaticSpeed;
            direction = 0;
        }
        else if (direction == 0 && (Mathf.Abs(transform.position.y) > 7 || Mathf.Abs(transform.position.x) > 12))
            returnToPool();
    }
}
