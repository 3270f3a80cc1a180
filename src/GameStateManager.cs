/*
 * Persistent scene object that loads the save when it wakes and turns level events into coin
 * rewards, progress and analytics. With LoadData off it skips the file and applies the SaveData
 * set in the inspector. Clearing a level advances progress only outside challenge mode, and only
 * when the cleared level is the furthest unlocked one.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class GameStateManager : LoadableObject
{
    public bool LoadData;
    public GameState.SaveData data;

    protected override void Awake()
    {
        DontDestroyOnLoad(gameObject);
        LoadableObjectManager.Add(this);

        if (LoadData)
            GameState.load();
        else
            GameState.extract(data);
    }

    public override void OnLevelCleared()
    {
        GameState.AddCoins(ScoreScript.Instance.getCurrentValue());
        AnalyticsManager.Instance.CoinGainEvent(ScoreScript.Instance.getCurrentValue(), CustomLoadingManager.world.ToString(),  CustomLoadingManager.level);
        // world and level are 0-based here (the analytics calls add 1). World 1, level 2 with size
        // 10 gives 13, so advance runs only when progress is exactly 13.
        int nextLevel = CustomLoadingManager.world * GameState.size + CustomLoadingManager.level + 1;
        AnalyticsManager.Instance.ProgressionLevelEvent(LevelStatus.Complete, CustomLoadingManager.world + 1, CustomLoadingManager.level + 1, 0);
        if (!GameState.challenge && nextLevel == GameState.progress)
        {
            GameState.advance();
        }
    }

    public override void OnGameOver()
    {
        AnalyticsManager.Instance.ProgressionLevelEvent(LevelStatus.Fail, CustomLoadingManager.world + 1, CustomLoadingManager.level + 1, 0);
    }

    public override void OnLevelReset()
    {
        AnalyticsManager.Instance.CustomLevelRestarted();
    }

    public override void OnLevelLoad(int level)
    {
        AnalyticsManager.Instance.ProgressionLevelEvent(LevelStatus.Start, CustomLoadingManager.world + 1, CustomLoadingManager.level + 1, 0);
    }
}
