/*
 * On enable, picks the sprite and share text depending on whether the secret is completed.
 */
using UnityEngine;

public class ShareElement : MonoBehaviour
{
    public Sprite[] sprites;

    void OnEnable()
    {
        GetComponent<SpriteRenderer>().sprite = GameState.SecretCompleted ? sprites[1] : sprites[0];
        ShareText.Instance.ShowText(GameState.SecretCompleted ? 4 : 3);
    }
}
