/*
 * Drives a pooled seagull that either clings to the player for a few seconds or falls away when
 * struck. A player contact without invincibility parents it to the player, freezes it and raises
 * SeagullCount. After timeout seconds, OnSpawnerUpdate detaches it, lowers the count and lets it
 * fall. Contacts with an invincible player, Weapon contacts and Down calls instead disable its
 * collider and send it falling at (-2, -4, 0). It is pooled once past the left edge or below the
 * drown height.
 */
using UnityEngine;

public class SeagullScript:pelrarix.UnitBaseScript
{
    SpriteRenderer rend;
    float timeout=5f;
    /// <summary>
    /// -1 means not attached to the player; any other value counts seconds attached.
    /// </summary>
    float timer=-1;
    public override void OnDespawn()
    {
        base.OnDespawn();
        // A seagull pooled while still attached is detached and the count lowered, so SeagullCount
        // stays balanced.
        if (timer != -1f)
        {
            timer = -1f;
            transform.SetParent(SpawnerScript.Instance.transform);
            MHControlScript.Instance.SeagullCount--;
            speed = new Vector3(-2,-4,0);
            anim.enabled = true;
        }
    }
    public void Down()
    {
        col.enabled = false;
        speed = new Vector3(-2, -4, 0);
        transform.rotation=Quaternion.Euler(0, 0, 90);
        SpecialEffects.Instance.createEffect(1, transform.position);
    }
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "Player")
        {
            if (!MHControlScript.Instance.Invincible)
            {
                col.enabled = false;
                speed = Vector3.zero;
                anim.enabled = false;
                transform.rotation = Quaternion.Euler(0, 0, 90);
                transform.SetParent(MHControlScript.Instance.transform);
                // Placed midway between itself and the player, offset by -0.12 on z, and drawn on
                // the Player sorting layer.
                transform.position = 0.5f * (transform.position + MHControlScript.Instance.transform.position) - new Vector3(0, 0, 0.02f) - new Vector3(0, 0, 0.1f);
                rend.sortingLayerName = "Player";
                rend.sortingOrder = 3;
                MHControlScript.Instance.SeagullCount++;
                QuestController.TotalSeagullCount();
                QuestController.SeagullCount(MHControlScript.Instance.SeagullCount);
                timer = 0;
            }
            else
            {
                // With an invincible player, the seagull is knocked down instead, reported as a
                // shield hit, and gives a bonus in challenge mode.
                QuestController.BonusWeaponHit("Seagull", true);
                QuestController.ShieldHit("Seagull");
                if (GameState.challenge) {
                    BonusGain.Spawn(transform.position);
                }
                MHControlScript.Instance.takeDamage(0.5f*(transform.position + collider.gameObject.transform.position),true);
                col.enabled = false;
                speed = new Vector3(-2, -4, 0);
                transform.rotation = Quaternion.Euler(0, 0, 90);
            }
        }
        else if (collider.gameObject.tag == "Weapon")
        {
            col.enabled = false;
            speed = new Vector3(-2, -4, 0);
            transform.rotation = Quaternion.Euler(0, 0, 90);
            WeaponScript.Instance.collide(0.50f * (transform.position + collider.gameObject.transform.position));
        }

    }
    // Use this for initialization
    void Awake()
    {
        rend = GetComponent<SpriteRenderer>();
    }
    public override void OnSpawnerUpdate()
    {
        base.OnSpawnerUpdate();
        if (timer != -1)
        {
            timer += Time.deltaTime;
            // After five seconds attached, it falls away and returns under the spawner's
            // transform.
            if (timer > timeout)
            {
                timer = -1;
                speed = new Vector3(-2, -4, 0);
                anim.enabled = true;
                transform.SetParent(SpawnerScript.Instance.transform);
                MHControlScript.Instance.SeagullCount--;
            }
        }
        // Sorting is reset so a seagull that was attached draws normally when reused.
        if (transform.position.x < -11)
        {
            returnToPool();
            GetComponent<SpriteRenderer>().sortingLayerName = "Default";
            rend.sortingOrder = 0;
        }
        else if (transform.position.y < GameValues.DrownPosition)
        {
            SpecialEffects.Instance.createEffect(0, transform.position, new Vector3(-2, 0, 0), 2f);
            transform.rotation = Quaternion.Euler(0, 0, 0);
            GetComponent<SpriteRenderer>().sortingLayerName = "Default";
            rend.sortingOrder = 0;
            returnToPool();
        }
    }
}
