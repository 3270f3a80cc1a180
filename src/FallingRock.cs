/*
 * Controls one shared rock that SpawnRock activates at a position and drops from speed -3 with a
 * further -3 per second, so after one second it falls at 6. Awake keeps it across scene loads and
 * hides it. The rock disappears on contact with Player or Climber, or once it sinks half a unit
 * below the drown line.
 */
using UnityEngine;

public class FallingRock : LoadableObject
{
    public static FallingRock Instance;
    private static Vector3 startSpeed = new Vector3(0, -3, 0);
    private static Vector3 accel = new Vector3(0, -3, 0);
    private Vector3 speed;

    protected override void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        gameObject.SetActive(false);
    }

    public static void SpawnRock(Vector3 position)
    {
        Instance.gameObject.SetActive(true);
        Instance.transform.position = position;
        Instance.speed = startSpeed;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Climber")
        {
            SpecialEffects.Instance.createEffect(1, transform.position);
            gameObject.SetActive(false);
        }
        else if (SpawnerScript.reactAll.Contains(collision.gameObject.tag))
            QuestController.RockHit(collision.gameObject.tag);
    }

    private void Update()
    {
        transform.position += speed * Time.deltaTime;
        speed += accel * Time.deltaTime;
        if (transform.position.y < GameValues.DrownPosition - 0.5f)
        {
            SpecialEffects.Instance.createEffect(0, transform.position);
            gameObject.SetActive(false);
        }
    }
}
