/*
 * Pooled hand that grabs an existing cloud and pulls it down out of view. On spawn it takes entry
 * 0 of the first environment pool whose name contains Cloud, stops that cloud and appears below
 * it; if that pool's Pooled array is empty, the hand goes straight back to the pool. Update eases
 * toward the cloud, and within 0.7 units plays set, parents the cloud and sinks. Once y drops
 * below 13, both go back to their pools.
 */
using UnityEngine;
using pelrarix;

public class HandScript : EnvironmentItem
{

    VisualPooler environmentPooler;
    PrefabPool cloudPool;
    EnvironmentItem cloud;
    bool grabbed;

    Animator anim;

    /// <summary>
    /// Offset of the hand from the cloud it holds.
    /// </summary>
    Vector3 diff = new Vector3(0.6f, 2.2f, 0);

    public override void OnCreate()
    {
        base.OnCreate();
        anim = GetComponent<Animator>();
        environmentPooler = BackgroundPooler.Instance.GetCurrentEnvironment();
        // Takes only the first matching pool.
        foreach(PrefabPool p in environmentPooler.PrefabPools){
            if (p.Name.Contains("Cloud")){
                cloudPool = p;
                break;
            }
        }
    }

    bool getPooledCloud()
    {
        if (cloudPool.Pooled.Length>0)
        {
            cloud = (EnvironmentItem)(cloudPool.Pooled[0]);
            return true;
        }
        return false;
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
        if (getPooledCloud())
        {    
            transform.position = cloud.transform.position - diff - new Vector3(0, 3, 0);
            cloud.Speed = Vector3.zero;
            // Shifts the cloud 0.005 units along -z.
            cloud.transform.Translate(0, 0, -0.005f);
        }
        else
        {
            returnToPool();
        }
    }

    void Update()
    {
        if (grabbed)
        {
            transform.position -= new Vector3(0, 3, 0) * Time.deltaTime;
            if (transform.position.y < 13)
            {
                grabbed = false;
                cloud.transform.parent = BackgroundPooler.Instance.GetCurrentLayers()[cloud.boundToLayer].QuadHolder.transform;
                cloud.returnToPool();
                returnToPool();
            }
        }
        else
        {
            // Closes 3 × deltaTime of the remaining gap each frame, about 5% per frame at 60 fps.
            transform.position += (cloud.transform.position - diff - transform.position) * 3 * Time.deltaTime;
            if ((cloud.transform.position - diff - transform.position).magnitude < 0.7f)
            {
                anim.Play("set");
                grabbed = true;
                cloud.transform.parent = transform;
            }
        }
    }
}
