/*
 * Shows the quest list, level name and coin counter for the current level, either on the pause
 * panel or on the level-cleared screen, as a singleton kept across scenes. ShowTasks looks up the
 * level's EventInfo from the menu's chapter and part and fills the text slots for the chosen
 * screen. On the cleared screen it also pays out coins for newly completed quests and saves. The
 * cleared coin label starts at zero, and GainCoins, invoked a second later, runs CoinProgress to
 * count it up to the score. Clear hides everything: instantly when hard, by fading otherwise.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class PauseQuestDisplay : LoadableObject
{
    public static PauseQuestDisplay Instance;

    public Text[] tasks;    
    public Text[] pauseTasks;

    public Text LvName;

    public SpriteRenderer moustache;
    public Sprite[] moustacheSprites;

    public GameObject coinInfo;    

    public Text coins;    

    public GameObject coinInfoCleared;
    public Text coinsCleared;

    /// <summary>
    /// Counting rate in coins per second; GainCoins overwrites it so that the count-up lasts about
    /// two seconds.
    /// </summary>
    static float CoinProgressStep = .1f;

    static float fadeTime = 1f;
    static float textTime = 1f;

    /// <summary>
    /// Level info picked by the last ShowTasks call; null after an unmapped chapter.
    /// </summary>
    EventInfo target;

    public EventInfo Target
    {
        get
        {
            return target;
        }
    }

    protected override void Awake()
    {
        Instance = this;

        foreach (Text t in tasks)
        {
            t.fontSize = Mathf.CeilToInt(ScreenInfo.fontSize);
        }

        LvName.fontSize = ScreenInfo.fontSize;

        LoadableObjectManager.Add(this);
        DontDestroyOnLoad(gameObject);
    }

    public override void OnLevelLoad(int level)
    {
        // The canvas survives scene loads, so it has to be pointed at each new scene's main
        // camera.
        GetComponent<Canvas>().worldCamera = Camera.main;
    }

    public int ShowTasks(bool pause)
    {
        // Cleared-screen calls reset the secret flag; it is set again below only when this call
        // leaves everything gold.
        if (!pause) LevelClearedScript.LaunchSecret = false;        

        int progress = 0;
        string toShow;
        Text[] tasksToShow;

        // Only chapters 0 to 2 map to a world array; any other chapter leaves target null and
        // returns -1 without touching the display.
        switch (MenuQuestDisplay.chapter)
        {
            case 0:
                target = SpawnerScript.Instance.World1[MenuQuestDisplay.part].GetComponent<EventInfo>();
            break;

            case 1:
                target = SpawnerScript.Instance.World2[MenuQuestDisplay.part].GetComponent<EventInfo>();
            break;

            case 2:
                target = SpawnerScript.Instance.World3[MenuQuestDisplay.part].GetComponent<EventInfo>();
                break;

            default:
            target = null;
            Debug.Log("Empty EventInfo in ShowTasks");
            return -1;
        }

        // Each slot array must hold at least as many Text items as the level has quests.
        tasksToShow = pause ? pauseTasks : tasks;

        for (int i = 0; i < target.quests.Length; i++)
        {
            toShow = pause ? target.quests[i].FormMessage(true) : target.quests[i].FormMessage(false);

            tasksToShow[i].color = SpriteManagement.VisibleBlack;

            if(!pause)
            {
                tasksToShow[i].text = string.Empty;
                tasksToShow[i].DOText(toShow, textTime);
            }
            else
            {
                tasksToShow[i].text = toShow;
            }
            

            if (target.quests[i].completed) progress++;
        }

        ShareScreen.LastCleared = progress;

        // Pays only on the cleared screen and only for quests beyond the stored progress, so
        // showing the same result again pays nothing. For example, stored progress 1 with 3 now
        // completed pays MoustacheGains[1] and MoustacheGains[2], then stores 3 and saves.
        if (!pause && progress > target.progress)
        {
            for (int i = target.progress; i < progress; i++)
            {
                ScoreScript.Instance.AddReward(LevelClearedScript.MoustacheGains[i]);
                GameState.AddCoins(LevelClearedScript.MoustacheGains[i]);
            }

            target.progress = progress;
            GameState.save();

            if (GameState.IsAllGold())
            {
                LevelClearedScript.LaunchSecret = true;
            }
        }

        if(!pause)
        {
            LvName.color = SpriteManagement.VisibleBlack;

            if(!pause)
            {
                LvName.text = string.Empty;
                LvName.DOText(target.LevelName, textTime);
            }
            else
            {
                LvName.text = target.LevelName;
            }
                
        }

        // The pause screen shows the current score at once; the cleared screen starts at zero and
        // counts up after one second.
        Text coinText = pause ? coins : coinsCleared;

        GameObject coinInfoToShow = pause ? coinInfo : coinInfoCleared;

        coinInfoToShow.SetActive(true);

        coinText.color = SpriteManagement.FadedBlack;

        if(pause)
        {
            coinText.text = "x " + ScoreScript.Instance.getCurrentValue();
        }
        else
        {
            coinText.text = "х 0";
            Invoke("GainCoins", 1f);
        }

        coinText.DOFade(1f, fadeTime);

        // Number of completed quests, or -1 when the chapter is not mapped.
        return progress;
    }

    void GainCoins()
    {
        // A score of 40 gives a rate of 20 per second, about two seconds in all; with a score of 0
        // the loop ends at once.
        CoinProgressStep = ScoreScript.Instance.getCurrentValue() / 2f;
        StartCoroutine(CoinProgress());
    }

    IEnumerator CoinProgress()
    {
        float value = 0f;

        while(value < ScoreScript.Instance.getCurrentValue())
        {
            value += CoinProgressStep * Time.deltaTime;
            coinsCleared.text = "x " + Mathf.FloorToInt(value);
            yield return null;
        }

        // Writes the exact score, because the floored frame steps can stop short of it or pass it.
        coinsCleared.text = "x " + ScoreScript.Instance.getCurrentValue();

        yield return null;
    }

    public void Clear(bool hard = false)
    {
        // A hard clear snaps every element to the faded colour and hides both coin panels with no
        // tweens.
        if(hard)
        {
            foreach (Text t in tasks)
            {
                t.color = SpriteManagement.FadedBlack;
            }

            foreach (Text t in pauseTasks)
            {
                t.color = SpriteManagement.FadedBlack;
            }

            LvName.color = SpriteManagement.FadedBlack;            

            coins.color = SpriteManagement.FadedBlack;
            coinInfo.SetActive(false);

            coinsCleared.color = SpriteManagement.FadedBlack;
            coinInfoCleared.SetActive(false);

            moustache.color = SpriteManagement.FadedBlack;

        } 
        else
        {

            foreach (Text t in tasks)
            {
                // A soft clear fades the texts and the moustache over half the fade time (0.5 s)
                // and the coin labels over a quarter (0.25 s). Each coin panel is deactivated only
                // when its fade completes.
                t.DOFade(0f, fadeTime/2f);
            }

            foreach (Text t in pauseTasks)
            {
                t.DOFade(0f, fadeTime / 2f);
            }

            LvName.DOFade(0f, fadeTime / 2f);            

            coins.DOFade(0f, fadeTime/4f).OnComplete(() => coinInfo.SetActive(false));
            coinsCleared.DOFade(0f, fadeTime / 4f).OnComplete(() => coinInfoCleared.SetActive(false));

            moustache.DOFade(0f, fadeTime / 2f);
        }
    }
}
