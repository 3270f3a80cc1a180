/*
 * Pooled background piece that takes a random entry of sprites each time it spawns. At creation it
 * only logs when its renderer is not a SpriteRenderer.
 */
using UnityEngine;
using pelrarix;
using LevelLoader;
using DG.Tweening;

public class BackgroundRandomSpriteObject : RenderedObject
{
	public Sprite[] sprites;
    public override void OnCreate() {
        base.OnCreate();
        if (!(objectRenderer as SpriteRenderer)){ 
            Debug.Log("No SpriteRenderer on RandomSpriteObject " + gameObject.name);
        }
    }
    public override void OnSpawn() {
        base.OnSpawn();
        (objectRenderer as SpriteRenderer).sprite = sprites[Random.Range(0,sprites.Length)];
    }
}
