/*
 * Pooled rhythm note for a note event. Each spawn places it at x 11 in one of three lanes and
 * moves it at the static game speed. Player contact marks it as pressed. When it passes x -11, a
 * note that was not pressed damages the player and counts as missed, and a pressed one counts as
 * passed. Once all BigBoss.NoteCount notes are counted, the event ends, and it is won only if
 * every note was passed.
 */
using UnityEngine;
using pelrarix;

public class NoteScript : PatternUnitScript {
    public static PrefabPool source;

    public GameObject pressed;

    static Vector3[] positions = new Vector3[] {
        new Vector3(11, 1.7f, 0),
        new Vector3(11, 0, 0),
        new Vector3(11, -1.7f, 0)
    };

    static Vector3 pressedScale = new Vector3(.7f, .7f, 1);

    static int lastSpawn = -1;

    bool reacted;
    AudioSource audio;

    public override void OnCreate() {
        base.OnCreate();
        source = pool as PrefabPool;
        audio = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Picks a lane without jumping straight between the top and bottom lanes. After lane 0 the
    /// next is 0 or 1, after lane 2 it is 1 or 2, and at the start or after lane 1 it can be any
    /// lane, since integer Random.Range excludes its upper bound.
    /// </summary>
    static int GetSpawnIndex() {
        if(lastSpawn == -1 || lastSpawn == 1) {
            lastSpawn = Random.Range(0, positions.Length);
        }
        else if (lastSpawn == 2) {
            lastSpawn = Random.Range(1, positions.Length);
        } else if (lastSpawn == 0) {
            lastSpawn = Random.Range(0, 2);
        }
        return lastSpawn;
    }

    public override void OnSpawn() {
        base.OnSpawn();

        pressed.SetActive(false);
        transform.localScale = Vector3.one;
        col.enabled = true;

        transform.position = positions[GetSpawnIndex()];
        reacted = false;

        speed = GameValues.StaticSpeed;
    }

    public static void Spawn() {
        source.Spawn();
    }

    void OnTriggerEnter2D(Collider2D other) {
        if(other.gameObject.tag == "Player") {
            audio.Play();
            transform.localScale = pressedScale;
            pressed.SetActive(true);
            col.enabled = false;
            reacted = true;
        }
    }

    public override void OnSpawnerUpdate() {
        base.OnSpawnerUpdate();

        if(transform.position.x < -11) {
            if (!reacted) {
                MHControlScript.Instance.takeDamage(MHControlScript.Instance.transform.position, false);
                NoteSpawner.missed++;
            } else {
                NoteSpawner.passed++;
            }
            if(NoteSpawner.passed == BigBoss.NoteCount) {
                BigBoss.Instance.EndEvent(true);
                GuitarHeroEvent.Instance.SetActive(false);
            } else if(NoteSpawner.passed + NoteSpawner.missed == BigBoss.NoteCount) {
                BigBoss.Instance.EndEvent(false);
                GuitarHeroEvent.Instance.SetActive(false);
            }
            returnToPool();
        }
    }
}
