/*
 * Cloud carried by HandPut. It reverses whenever it is beyond 11 units from x = 0 and picks a
 * random direction on release. Once FadeScript reports day, it fades at fadeSpeed per second and
 * returns itself to the pool.
 */
using UnityEngine;
using pelrarix;
using DG.Tweening;

public class NightCloud : EnvironmentItem
{
    static float fadeSpeed = 0.5f;
    public Sprite[] sprites;
    SpriteRenderer rend;

    Timer fade;

    public override void OnCreate() {
        rend = GetComponent<SpriteRenderer>();
    }
    public override void OnSpawn()
    {
        base.OnSpawn();
        rend.sprite = sprites[Random.Range(0,sprites.Length)];
    }

    public void setRandomSpeed(){
        int rng = Random.Range(0, 100);
        if (rng < 50)
        {
            speed = -speed;
        }
    }

    void Update(){
        if (Mathf.Abs(transform.position.x) > 11){
            speed = -speed;
        }
        if (!FadeScript.Instance.IsNight){
            var temp = rend.color;
            temp.a -= Time.deltaTime * fadeSpeed;
            rend.color = temp;
            if (temp.a <= 0){
                returnToPool();
                // Alpha goes back to 1 after the return, so the next spawn starts opaque.
                temp.a = 1;
                rend.color = temp;
            }
        }
    }
}
