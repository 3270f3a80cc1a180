/*
 * A pool unit that swings in from the right near the top or bottom edge, rotating and shrinking as
 * it moves right. A weapon hit reverses it; past x 11 it turns back 10% faster with its collider
 * re-enabled. The first created instance records its spawner in source so SecretBoss can freeze
 * that spawner's interval.
 */
using System;
using pelrarix;
using UnityEngine;

public class StopHandScript : UnitBaseScript
{
	/// <summary>
	/// Reassigned whenever a hand is created by a different spawner.
	/// </summary>
	public static IntervalSpawner source;
    private static float viewportPosY = -0.13f;
	private static Vector3[] SpawnPositions;
    private static Vector3[] Scaling = new Vector3[]{Vector3.one, new Vector3(1f, -1f, 1f)};
	private static bool positionsCalculated = false;

    private static float rot = 15f;
    private static Vector2 scaleRange = new Vector2(-2f, 8f);
    private static Vector2 scaleLimits = new Vector2(0.85f, 0.5f);

    private float rotation;
    private float rotationSpeed;
    private int scaling;

    /// <summary>
    /// Positions are computed once, on the first OnCreate, from the game borders: both are at 1.1
    /// times the right border, one near the bottom and one mirrored near the top.
    /// </summary>
    private static void Init()
	{
		if(!positionsCalculated)
		{
			SpawnPositions = new Vector3[2];
			SpawnPositions[0] = new Vector3(GameValues.xBorders.y * 1.1f, GameValues.yBorders.x + GameValues.yBorders.y * StopHandScript.viewportPosY);
			SpawnPositions[1] = new Vector3(GameValues.xBorders.y * 1.1f, GameValues.yBorders.y - GameValues.yBorders.y * StopHandScript.viewportPosY);
			positionsCalculated = true;
		}
	}

    public override void OnCreate()
    {
        base.OnCreate();
        StopHandScript.Init();
        if(StopHandScript.source == null || StopHandScript.source != this.spawner)
        {
            StopHandScript.source = spawner;
        }
    }

    public override void OnSpawn()
	{
        base.OnSpawn();
		// Index 0 spawns at the bottom unflipped; index 1 spawns at the top, flipped vertically.
		this.scaling = UnityEngine.Random.Range(0, 2);
		this.transform.position = SpawnPositions[this.scaling];
        this.transform.localScale = Scaling[this.scaling];

        // Starts at −80° at the bottom or 80° at the top and rotates back toward 0 at 15°/s.
        this.rotation = 80 * (this.scaling == 1?1:-1);
        this.rotationSpeed = StopHandScript.rot * (this.scaling == 1?-1:1);
        this.transform.rotation = Quaternion.Euler(0f, 0f, rotation);
        col.enabled = true;
	}

    private void SetScale()
    {
        // t maps x from −2 to 8 onto 0 to 1 and is clamped. The scale is 0.85 − 0.35t: 0.85 at x
        // −2, 0.675 at x 3 and 0.5 from x 8.
        float t = (this.transform.position.x - scaleRange.x) / (scaleRange.y - scaleRange.x);
        if(t > 1f) t = 1f;
        if(t < 0f) t = 0f;
        this.transform.localScale = Scaling[this.scaling] * (StopHandScript.scaleLimits.x - t * (StopHandScript.scaleLimits.x - StopHandScript.scaleLimits.y));
    }

	private void OnTriggerEnter2D(Collider2D other)
	{
		if(other.gameObject.tag == "Weapon")
		{
			// The collider stays off so the reversed hand passes through until it turns back past
			// x 11.
			col.enabled = false;
			this.rotationSpeed = -rotationSpeed;
            this.speed.x = -speed.x;
			WeaponScript.Instance.collide(other.transform.position);
		}
		else
		{
			if(other.gameObject.tag == "Player")
			{
				MHControlScript.Instance.takeDamage(other.transform.position, false);
				col.enabled = false;
			}
		}
	}

    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        this.rotation += rotationSpeed * Time.deltaTime;
        this.transform.rotation = Quaternion.Euler(0f, 0f, rotation);
        if (this.transform.position.x < -11f)
        {
            returnToPool();
        }
        else if (this.transform.position.x > 11f && this.speed.x > 0f)
        {
            this.rotationSpeed = -this.rotationSpeed;
            // Turning back multiplies horizontal speed by 1.1; for example, 4 becomes −4.4.
            this.speed.x = -this.speed.x * 1.1f;
            col.enabled = true;
        }

        SetScale();
    }
}
