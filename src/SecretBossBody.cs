/*
 * Forwards trigger hits on this collider to the boss's handler.
 */
using UnityEngine;

public class SecretBossBody : MonoBehaviour
{
	public SecretBoss boss;

	private void OnTriggerEnter2D(Collider2D other)
	{
		boss.OnTriggerEnter2D(other);
	}
}
