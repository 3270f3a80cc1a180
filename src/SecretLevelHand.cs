/*
 * Pooled hands that share one animation. The first copy spawned becomes the leader: it stores its
 * SpriteRenderer in the static Instance and plays Hands. Later copies disable their Animator and
 * copy the leader's current sprite every frame. Despawning the leader clears Instance, after which
 * a newly spawned copy takes over; copies already present stay as followers and stop updating
 * their sprite.
 */
using LevelLoader;
using pelrarix;
using UnityEngine;



public class SecretLevelHand : RenderedObject
{
    static public SpriteRenderer Instance;

    Animator anim;
    SpriteRenderer rend;

    private bool isInstance;

    public override void OnCreate()
    {
        base.OnCreate();
        anim = GetComponent<Animator>();
        rend = GetComponent<SpriteRenderer>();
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
        if (Instance != null)
        {
            isInstance = false;
            anim.Stop();
            anim.enabled = false;
        }
        else
        {
            Instance = rend;
            anim.enabled = true;
            anim.Play("Hands");
            isInstance = true;
        }
    }

    public void Sync()
    {

    }

    public override void OnDespawn()
    {
        base.OnDespawn();
        if (Instance == rend)
        {
            Instance = null;
        }
    }

    void Update()
    {
        if (!isInstance && Instance != null)
        {
            rend.sprite = Instance.sprite;
        }
    }
}
