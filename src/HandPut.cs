/*
 * Pooled hand that carries a night cloud to a random point in the day/night sector, lets it go,
 * and withdraws. On spawn it takes a cloud from DayNightChange.clouds, holds it at a fixed offset
 * and turns toward the destination. State 0 moves in; on arrival it plays unset and waits in state
 * -1 while a 0.5 s timer runs. The timer calls releaseCloud, which hands the cloud back to its
 * layer and sets state 1, moving back out and returning the hand to the pool.
 */
using UnityEngine;
using pelrarix;
using LevelLoader;

public class HandPut : EnvironmentItem
{
    static Vector3 diff = new Vector3(0.3f, 2.35f, -0.01f);
    static float transitionTime = 0.5f;
    static float yOffset = 3;
    static float xOffset = 2;
    NightCloud attached;
    Vector3 startPos;
    Vector3 destination;

    Animator anim;
    float t;
    bool toDestroy;

    int state = -1;

    public override void OnCreate()
    {
        base.OnCreate();
        anim = GetComponent<Animator>();
    }
    public override void OnSpawn()
    {
        base.OnSpawn();

        // While the background is shifted up, no cloud is taken, and the hand returns itself on
        // its next tick.
        toDestroy = BackgroundPooler.yOffset > 0;
        if (toDestroy) return;
        attached = DayNightChange.clouds.Spawn().GetComponent<NightCloud>();
        
        attached.transform.parent = transform;
        attached.transform.localPosition = diff;
        attached.Speed = Vector3.zero;
        state = 0;
        destination = DayNightChange.Instance.settings.sector.GetPosition();
        // The start lies 3 units below the destination and further out on the same side, in
        // proportion to the distance from centre. With destination x 4 and half-width 8, the start
        // x is 5.
        startPos = destination - new Vector3(-Mathf.Sign(destination.x) * xOffset * (( Mathf.Abs(destination.x)) / (Camera.main.orthographicSize * Camera.main.aspect)), yOffset, 0);
        transform.position = startPos;
        anim.Play("final");

        Vector3 delta = destination - startPos;
        // Converts atan(|dy|/|dx|) from radians to degrees and measures it from vertical, with
        // sign opposite to dx. For dx -1 and dy 3 the angle is 90 - 71.57, about 18.4 degrees. The
        // cloud is counter-rotated to stay upright.
        var angle = (-Mathf.Sign(delta.x)) * ((90 - 57.29578f * Mathf.Atan(Mathf.Abs(delta.y) / Mathf.Abs(delta.x))));
        transform.rotation = Quaternion.Euler(0, 0, angle);
        attached.transform.localRotation = Quaternion.Euler(0, 0, -angle);
    }

    public void releaseCloud(){
        attached.transform.parent = BackgroundPooler.Instance.GetCurrentLayers()[attached.boundToLayer].QuadHolder.transform;
        // Restores the spawner's speed, then setRandomSpeed reverses it half the time.
        attached.Speed = attached.spawner.Speed.get(); 
        attached.setRandomSpeed();
        state = 1;
    }

    public override void OnSpawnerUpdate()
    {
        if (toDestroy){
            returnToPool();
            return;
        }
        switch (state)
        {
            case 0:
                transform.position = Vector3.Lerp(startPos, destination, t);
                // t grows by 1 over transitionTime seconds, so each leg takes 0.5 s.
                t += Time.deltaTime / transitionTime;
                if (t >= 1)
                {
                    state = -1;
                    t = 0;
                    anim.Play("unset");
                    new Timer(0.5f, false, new Timer.ActivationDelegate(releaseCloud));
                }
                break;
            case 1:
                transform.position = Vector3.Lerp(destination, startPos, t);
                t += Time.deltaTime / transitionTime;
                if (t >= 1)
                {
                    state = 0;
                    t = 0;
                    returnToPool();
                }
                break;
            default:
                break;
        }
    }
}
