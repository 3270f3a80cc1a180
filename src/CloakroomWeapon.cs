/*
 * Fires a projectile whose sprite depends on the cloakroom state array. It flies in an arc, turns
 * to face its direction of travel, and hides itself past x = 8. SetState should run before Fire so
 * the sprite, rainbow flag and base rotation agree.
 */
using UnityEngine;

public class CloakroomWeapon : MonoBehaviour
{
    public SpriteRenderer rend;
    public Sprite[] sprites;
    public ParticleSystem rainbow;

    private static Vector3 gravity = new Vector3(-2, -6, 0);
    private Vector3 speed;
    private Vector3 curGravity;
	private float rotation;
    private float x;
    private float y;
    
    private float DefaultRotation;
    private bool rainbowOn = true;
    
    public void SetState()
    {
        // The first entry from border onward that equals 2 picks sprite i - border. Only the
        // second-to-last entry enables the rainbow.
        for (int i = CloakRoomManager.border; i < CloakRoomManager.States.Length; i++)
        {
            if (CloakRoomManager.States[i] == 2)
            {
                rainbowOn = i == CloakRoomManager.States.Length - 2;
                rend.sprite = sprites[i - CloakRoomManager.border];
                DefaultRotation = 0;
                return;
            }
        }
        // If no entry equals 2, the last sprite is used, turned 90 degrees.
        rainbowOn = false;
        rend.sprite = sprites[sprites.Length - 1];
        DefaultRotation = 90;
    }

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void Fire(Vector3 position)
    {
        gameObject.SetActive(true);
        rainbow.gameObject.SetActive(rainbowOn);
        transform.position = position;
        // Each shot resets the velocity and gravity, so every shot follows the same arc.
        speed = new Vector3(7, 4, 0);
        curGravity = Vector3.zero;
    }

    void Update()
    {
        if (rainbowOn)
            rainbow.startRotation = Mathf.Deg2Rad * (-transform.rotation.eulerAngles.z - DefaultRotation);
        x = (speed + curGravity).x;
        y = (speed + curGravity).y;
        // Velocity (7, 4) gives acos(7/8.06) ≈ 29.7 degrees, signed by y, added to
        // DefaultRotation.
        rotation = DefaultRotation - Mathf.Rad2Deg * Mathf.Acos(x / Mathf.Sqrt(x * x + y * y)) * -Mathf.Sign(y);
        transform.position += (speed + curGravity) * Time.deltaTime;
        transform.rotation = Quaternion.Euler(0, 0, rotation);
        // Gravity is added after the move, so it only affects the next frame.
        curGravity += gravity * Time.deltaTime;
        if (transform.position.x > 8)
            gameObject.SetActive(false);
    }
}
