/*
 * Shows the selected level's quests, name and moustache progress in the menu. The static chapter
 * and part pick the level. DOTween animates the text typing and the fades.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MenuQuestDisplay : MonoBehaviour
{
    public static MenuQuestDisplay Instance;
    public static int chapter;
    public static int part;

    public Text[] tasks;
    public Text LvName;
    public Text LvDesc;

    public SpriteRenderer moustache;
    public Sprite[] moustacheSprites;


    static float fadeTime = 1.0f;
    static float textTime = 1.0f;

    void Awake()
    {
        Instance = this;
        foreach (Text task in tasks)
        {
            task.fontSize = ScreenInfo.fontSize;
        }
        LvName.fontSize = ScreenInfo.fontSize;
    }

    /// <summary>
    /// Chapters 0 to 2 pick World1 to World3, and part indexes into that world. Any other chapter
    /// logs a message and returns a new EventInfo.
    /// </summary>
    EventInfo GetCurrent()
    {
        EventInfo current;
        switch (chapter)
        {
            case 0:
                current = SpawnerScript.Instance.World1[part].GetComponent<EventInfo>();
                break;
            case 1:
                current = SpawnerScript.Instance.World2[part].GetComponent<EventInfo>();
                break;
            case 2:
                current = SpawnerScript.Instance.World3[part].GetComponent<EventInfo>();
                break;
            default:
                current = new EventInfo();
                Debug.Log("Empty EventInfo in ShowTasks");
                break;
        }
        return current;
    }

    public void ReassignMoustache()
    {
        EventInfo current = GetCurrent();
        moustache.sprite = moustacheSprites[current.progress];
    }

    /// <summary>
    /// tasks must hold at least as many entries as the level has quests. Each text is cleared, then
    /// typed in over textTime, which is one second.
    /// </summary>
    public void ShowTasks()
    {
        EventInfo current = GetCurrent();
        string taskText;
        for (int i = 0; i < current.quests.Length; i++)
        {
            taskText = current.quests[i].FormMessage(false);
            tasks[i].text = string.Empty;
            tasks[i].color = SpriteManagement.VisibleBlack;
            tasks[i].DOText(taskText, textTime);
        }

        // The moustache starts from the faded colour and fades up to full alpha; the level's
        // progress indexes moustacheSprites.
        moustache.color = SpriteManagement.FadedWhite;
        moustache.sprite = moustacheSprites[current.progress];
        moustache.DOFade(1.0f, fadeTime);

        LvName.text = string.Empty;
        LvName.color = SpriteManagement.VisibleBlack;
        LvName.DOText(current.LevelName, textTime);
    }

    /// <summary>
    /// Fades everything out in half the fade time, 0.5 seconds.
    /// </summary>
    public void Clear()
    {
        foreach (Text task in tasks)
        {
            task.DOFade(0, fadeTime/2.0f);
        }
        LvName.DOFade(0, fadeTime/2.0f);

        moustache.DOFade(0.0f, fadeTime/2.0f);
    }

}
