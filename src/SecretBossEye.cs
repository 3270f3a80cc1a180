/*
 * Aims the boss's eye at the player each frame unless it is locked. The boss locks it at a fixed
 * angle when repositioning and unlocks it when flight starts, and hits on the eye are forwarded to
 * the boss.
 */
using UnityEngine;

public class SecretBossEye : MonoBehaviour
{
	public SecretBoss boss;

	public bool Locked { get; set; }
    public float Rotation { get { return rotation; } }

    private Transform eye;
    private float rotation = 0;

    private void Awake()
	{
		Locked = false;
		eye = this.transform;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		boss.OnTriggerEnter2D(other);
	}

	public void SetRotation(float rotation)
	{
		eye.rotation = Quaternion.Euler(0f, 0f, rotation);
        Locked = true;
	}

	private void Update()
	{
		if(!Locked)
		{
			Vector3 direction = MHControlScript.Instance.transform.position - transform.position;
        	// The angle stays within ±90°: it is the atan of |dy|/|dx| in degrees, signed by −dy.
        	// For example, a player 3 left and 3 below gives 45°.
        	rotation = 180f/Mathf.PI * Mathf.Atan(Mathf.Abs(direction.y)/Mathf.Abs(direction.x)) * Mathf.Sign(-direction.y);
        	eye.rotation = Quaternion.Euler(0f, 0f, rotation);
        }
	}
}
