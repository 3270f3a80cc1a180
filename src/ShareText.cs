using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Caption of the share page, picked by id in the current language.
/// </summary>
public class ShareText : MonoBehaviour
{
    public static ShareText Instance;
    public Text text;
    public string[] russian;
    public string[] english;

    void Awake()
    {
        Instance = this;
    }

    public void ShowText(int id)
    {
        text.text = GameState.LanguageId == 0 ? russian[id] : english[id];
        text.enabled = true;
    }

    public void Hide()
    {
        text.enabled = false;
    }
}
