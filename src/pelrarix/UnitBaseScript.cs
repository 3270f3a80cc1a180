/*
 * Base behaviour for spawned enemy units: each unit is put under the SpawnerScript object, takes
 * its position and speed from its spawner, and moves in a straight line on each spawner update.
 */
using UnityEngine;

namespace pelrarix
{
    public class UnitBaseScript : IntervalSpawnerObject
    {
        protected Collider2D col;
        protected Animator anim;

        public override void OnCreate()
        {
            gameObject.transform.parent = SpawnerScript.Instance.gameObject.transform;
            col = gameObject.GetComponent<Collider2D>();
            anim = gameObject.GetComponent<Animator>();
            
            speed = spawner.Speed.get();
        }

        public override void OnSpawn()
        {
            // Each spawn takes a fresh position and speed from the spawner and turns the collider
            // back on, while OnCreate only looks up components and sets the parent.
            gameObject.transform.position = spawner.Position.get();
            speed = spawner.Speed.get();
            col.enabled = true;
        }

        public override void OnSpawnerUpdate()
        {
            // The speed vector is scaled by frame time and the enemy speed modifier, so doubling
            // the modifier doubles the distance moved per frame.
            gameObject.transform.position += speed * Time.deltaTime * ProgressiveSpeedScript.Instance.GetSpeedModifier(ProgressiveSpeedScript.UnitGroup.Enemy);
        }
    }
}
