/*
 * Sets the sprite from localizations by GameState.LanguageId: index 0 for Russian, 1 for any other
 * language.
 */
using UnityEngine;

public class LanguageSprite : MonoBehaviour
{
    public Sprite[] localizations;

    void Awake()
    {
        GetComponent<SpriteRenderer>().sprite = localizations[GameState.LanguageId];
    }
}
