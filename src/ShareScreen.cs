using UnityEngine;

/// <summary>
/// Result card opened from the level-cleared screen, showing the moustaches won in that level.
/// </summary>
public class ShareScreen : MonoBehaviour
{
    public static ShareScreen Instance;
    /// <summary>
    /// Quests completed in the last cleared level, set by PauseQuestDisplay.ShowTasks.
    /// </summary>
    public static int LastCleared;

    public SpriteRenderer moustache;
    public Sprite[] moustacheSprites;

    public bool Active
    {
        set
        {
            gameObject.SetActive(value);
            moustache.sprite = moustacheSprites[LastCleared];
        }
    }

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }
}
