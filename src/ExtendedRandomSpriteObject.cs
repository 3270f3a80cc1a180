/*
 * Background piece whose sprite depends on mode: a random challenge sprite, the sprite of the
 * loaded custom level, or a random one from its own array.
 */
using UnityEngine;
using pelrarix;
using LevelLoader;
using DG.Tweening;

public class ExtendedRandomSpriteObject : BackgroundRandomSpriteObject
{
	/// <summary>
	/// Does not call base.OnSpawn; Reassign alone sets the sprite.
	/// </summary>
	public override void OnSpawn ()
	{
        Reassign();
	}
    public void Reassign()
    {
        // Challenge mode takes priority over a loaded custom world.
        if (GameState.challenge)
        {
            AssignChallenge();
            return;
        }
        if (CustomLoadingManager.world > -1)
        {
            AssignCustom();
        }
        else
        {
            AssignStandard();
        }
    }
    public void AssignStandard()
    {
        (objectRenderer as SpriteRenderer).sprite = sprites[Random.Range(0, sprites.Length)];
    }

    public void AssignCustom()
    {
        (objectRenderer as SpriteRenderer).sprite = SpriteManager.backgroundSprites[CustomLoadingManager.world][CustomLoadingManager.level];
    }

    /// <summary>
    /// Picks from row 1 at index 0 to 9, because the integer Random.Range excludes its upper bound.
    /// </summary>
    public void AssignChallenge()
    {
        (objectRenderer as SpriteRenderer).sprite = SpriteManager.backgroundSprites[1][Random.Range(0, 10)];
    }
}
