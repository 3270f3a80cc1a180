/*
 * Per-level data component: it registers itself in QuestController.info under its 1-based world
 * and level, supplies the localized level name and shows its quests in the quest-info panel.
 */
using UnityEngine;

public class EventInfo : MonoBehaviour
{
    // Values for progress, the count of completed quests; 3 or more makes a level gold.
    public enum ModeProgress
    {
        secret = 3,
        completed = 2
    }

    public bool DrivenBySpawner;
    [HideInInspector]
    public int progress;
    public float LevelTime;
    public int world;
    public int level;
    public string LevelDesc;
    public Quest[] quests;
    public string[] LevelNames;

    public string LevelName
    {
        get
        {
            return LevelNames[GameState.LanguageId];
        }
    }

    void Start()
    {
        // world and level are 1-based here; a 0 in either gives index -1 and throws.
        QuestController.info[world-1][level-1] = this;
    }

    public void ShowQuestInfo()
    {
        CanvasScript.Instance.questInfo.gameObject.SetActive(true);
        QuestInformer.Instance.Broadcast(this);
    }

    public string FormLevel()
    {
        // The leading label is fixed text not chosen by LanguageId; world 1, level 3 gives the
        // label, " 1-3", a newline and then the localized name.
        return "Уровень " + world + "-" + level + '\n' + LevelNames[GameState.LanguageId];
    }
}
