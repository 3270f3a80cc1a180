/*
 * Pooled coin that scrolls with the level, is collected when the player touches it, plays a
 * collect animation and returns to its pool once that animation reaches its empty state or the
 * coin passes x -11. In worlds 0 and 1 outside challenge mode, the spawner interval is tuned from
 * the current level.
 */
using UnityEngine;
using pelrarix;
using DG.Tweening;

public class CoinScript : UnitBaseScript {
    public float[] CoinsFreq;
    float interval;
    float dist = 1.5f;
    bool collected;

    AudioSource source;

    public override void OnCreate() {
        base.OnCreate();

        source = GetComponent<AudioSource>();

        if (CustomLoadingManager.world >= 0 && !GameState.challenge && CustomLoadingManager.world < 2) {
            // For example, a CoinsFreq of 2 gives an interval of 5, so the spawner waits between
            // 3.5 and 6.5.
            interval = 10 / CoinsFreq[CustomLoadingManager.level];
            spawner.Interval.min = interval - dist;
            spawner.Interval.max = interval + dist;
            spawner.Interval.Frozen = false;
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag == "Player") {
            ScoreScript.Instance.addCoin();
            source.Play();
            col.enabled = false;
            speed = new Vector3(-1, 2.5f, 0);
            anim.Play("CoinCollect");
            transform.position += new Vector3(0, 0, -.1f);
            collected = true;
        }
    }

    void Update() {
        if(collected) {
            if(anim.GetCurrentAnimatorStateInfo(0).IsName("CoinEmpty")) {
                anim.Play("Coin");
                returnToPool();
                collected = false;
            }
        }
        if (transform.position.x <= -11)
            returnToPool();
    }
}
