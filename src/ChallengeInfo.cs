using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Survival record panel. One copy sits on the menu's challenge preview and one in the pause
/// panel; SetVisible picks the pause copy when pause is set, and fade brings the text in.
/// </summary>
public class ChallengeInfo : MonoBehaviour
{
    private static ChallengeInfo menu;
    private static ChallengeInfo pause;

    public bool inPause;
    public Text record;

    static float fadeTime = 1f;

    void Awake()
    {
        if (inPause)
            pause = this;
        else
            menu = this;
        gameObject.SetActive(false);
    }

    public static void SetVisible(bool value, bool inPause = false, bool fade = false)
    {
        ChallengeInfo info = inPause ? pause : menu;
        info.gameObject.SetActive(value);
        info.record.text = GameState.ChallengeRecord.ToString();
        if (fade)
        {
            info.record.color = SpriteManagement.FadedBlack;
            info.record.DOFade(1f, fadeTime);
        }
    }
}
