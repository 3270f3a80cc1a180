/*
 * Forwards game events to two analytics services: the GameAnalytics SDK and a GoogleAnalyticsV3
 * component. Other code reaches it through the static Instance. Each public method in the Methods
 * region routes to private GameA* and/or GoogleA* helpers, and some entry points report to only
 * one of the two services. The helpers build event ids from enum ToString() values joined with
 * colons, so renaming an enum member changes the reported event name. Awake starts the Google
 * session, so it must run before any Google call.
 */
using System;
using GameAnalyticsSDK;
using Facebook.Unity;
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance to wake. A later instance leaves it unchanged but still
    /// starts a session on its own googleAnalytics field.
    /// </summary>
    public static AnalyticsManager Instance;
    /// <summary>
    /// Assigned in the inspector; Awake dereferences it at once, so leaving it empty makes Awake
    /// throw.
    /// </summary>
    public GoogleAnalyticsV3 googleAnalytics;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        GoogleAStart();
    }

    #region DataConvert

    /// <summary>
    /// Any status other than Start, Fail or Complete falls through to Fail.
    /// </summary>
    private GAProgressionStatus LevelStatusToGAStatus(LevelStatus status)
    {
        switch (status)
        {
            case LevelStatus.Start:
                return GAProgressionStatus.Start;
            case LevelStatus.Fail:
                return GAProgressionStatus.Fail;
            case LevelStatus.Complete:
                return GAProgressionStatus.Complete;
        }

        return GAProgressionStatus.Fail;
    }

    #endregion

    #region GameAnalytics

    /// <summary>
    /// Reports progression under level and tutorial, with no world part.
    /// </summary>
    private void GameAProgressionEventLevel(LevelStatus status)
    {
        var lev1 = "level";                                          //level
        var lev2 = "tutorial";
        GameAnalytics.NewProgressionEvent(LevelStatusToGAStatus(status),lev1,lev2);
    }
    private void GameAProgressionEventLevel(LevelStatus status, int worldNumber)
    {
        var lev1 = "level";                                          //level
        var lev2 = "world" + worldNumber;//world
        GameAnalytics.NewProgressionEvent(LevelStatusToGAStatus(status),lev1,lev2);
    }
    /// <summary>
    /// Sends a three-part progression id plus a score; for world 2, level 5 the parts are level,
    /// world2 and level5, and the score is mustacheCollected.
    /// </summary>
    private void GameAProgressionEventLevel(LevelStatus status ,int worldNumber, int levelNumber, int mustacheCollected)
    {
        var lev1 = "level";                                          //level
        var lev2 = "world" + worldNumber;//world
        var lev3 = "level" + levelNumber;//1-1
        GameAnalytics.NewProgressionEvent(LevelStatusToGAStatus(status), lev1, lev2, lev3, mustacheCollected);
    }

    private void GameACustomEvent(CustomEvents custEvent, float value)
    {
        GameAnalytics.NewDesignEvent(custEvent.ToString(), value);
    }
    private void GameAGlobalEvent(GlobalEvents globalEvent, float value)
    {
        // Produces ids such as Global:ShopVisited; the Global prefix comes from the CustomEvents
        // enum, not from GlobalEvents.
        GameAnalytics.NewDesignEvent(CustomEvents.Global.ToString() + ":" + globalEvent.ToString(), value);
    }
    private void GameAGameplayEvent(GameplayEvents gpEvent, string gpEventLev1, float parameter)
    {
        // The enum values are converted by implicit ToString in the concatenation, giving ids such
        // as Gameplay:Death followed by the cause, so free-text causes become part of the event
        // id.
        GameAnalytics.NewDesignEvent(CustomEvents.Gameplay + ":" + gpEvent + ":" + gpEventLev1, parameter);
    }
    private void GameADeathEvent(string deathCause, float inGameTime)
    {
        GameAGameplayEvent(GameplayEvents.Death, deathCause, inGameTime);
    }

    private void GameAError(GAErrorSeverity severity, ErrorMessages message)
    {
        GameAnalytics.NewErrorEvent(severity, message.ToString());
    }

    private void GameALevelClearFirstTime(int levelNumber)
    {
        // The level number lives only in the id; level 3 reports Gameplay:LevelCleared:Level3 with
        // value 0.
        var lev1 = "Level" + levelNumber.ToString();
        GameAGameplayEvent(GameplayEvents.LevelCleared, lev1, 0);
    }

    private void GameATutorialLessonPassed(int lessonId, float time)
    {
        var lev1 = "Tutorial:Lesson" + lessonId;
        GameAnalytics.NewDesignEvent(lev1, time);
    }

    private void GameAPurchaseEvent(int cointSpent, PurchaseItemType itemType,
        string ItemName, int itemLevelPurchased)
    {
        // A Sink flow records coins leaving the economy. The item type is the enum name, and the
        // item id is the name plus the purchased level, for example Speed level 2.
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, PurchaseCurrency.Coins.ToString(), cointSpent, itemType.ToString(), ItemName + " level "+itemLevelPurchased.ToString());
    }

    private void GameACoinGainEvent(int cointGained, String worldName,int levelId)
    {
        // A Source flow records coins entering the economy. The world name is the item type, and
        // the item id starts with a space, for example " level 7".
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, PurchaseCurrency.Coins.ToString(), cointGained, worldName," level "+levelId.ToString());
    }


    #endregion

    #region GoogleAnalytics


    private void GoogleAStart()
    {
        googleAnalytics.StartSession();
    }

    private void GoogleAFirstLaunch()
    {
        // The label is the local time string, and the event value is 0.
        googleAnalytics.LogEvent(CustomEvents.Global.ToString(), GlobalEvents.FirstLaunch.ToString(),DateToString(),0);
    }
    private void GoogleALevelClearFirstTime(int levelNumber)
    {
        googleAnalytics.LogEvent(CustomEvents.Gameplay.ToString(), GameplayEvents.LevelCleared.ToString(), levelNumber.ToString(), 0);

    }
    private void GoogleAGlobalEvent(GlobalEvents globalEvent)
    {
        googleAnalytics.LogEvent(CustomEvents.Global.ToString(), globalEvent.ToString(), DateToString(), 0);
    }

    private void GoogleALogScreen(string screenName)
    {
        googleAnalytics.LogScreen(screenName);
    }

    private void GoogleAGameplayEvent(GameplayEvents gpEvent, string gpEventLev1, float parameter)
    {
        // Google event values are integers, so the float is rounded to the nearest whole number,
        // with halves going to even: 2.5 becomes 2 and 3.5 becomes 4. A value outside the long
        // range throws.
        long eventValue = Convert.ToInt64(parameter);
        googleAnalytics.LogEvent(CustomEvents.Gameplay.ToString(), gpEvent.ToString(), gpEventLev1, eventValue);
    }
    private void GoogleADeathEvent(string deathCause, float inGameTime)
    {
        GoogleAGameplayEvent(GameplayEvents.Death, deathCause, inGameTime);
    }
    #endregion

    #region OtherStuff

    string DateToString()
    {
        // Uses local time as 24-hour hour and minute, then day, full month name and four-digit
        // year. The month name follows the current culture.
        return DateTime.Now.ToString("HH:mm dd MMMM, yyyy");
    }

    #endregion

    #region Methods

    public void TutorialLessonPassed(int lessonId, float time)
    {
        GameATutorialLessonPassed(lessonId,time);
    }

    public void FirstLaunch()
    {
        // Only Google receives a first-launch event.
        GoogleAFirstLaunch();
    }

    public void ProgressionLevelEvent(LevelStatus status, int worldNumber, int levelNumber, int mustacheCollected)
    {
        // Worlds numbered zero or below are dropped without any report.
        if (worldNumber <= 0)
        {
            return;
        }

        GameAProgressionEventLevel(status, worldNumber,levelNumber,mustacheCollected);
    }

    public void LevelCompletedProgress(int levelNumber)
    {
        // Level clears go to both services, Google with the raw number as label.
        GoogleALevelClearFirstTime(levelNumber);
        GameALevelClearFirstTime(levelNumber);

    }
    public void DeathEvent(string deathCause, float inGameTime)
    {
        GameADeathEvent(deathCause, inGameTime);
        GoogleADeathEvent(deathCause, inGameTime);
    }

    public void CustomLevelRestarted()
    {
        // Only GameAnalytics is told, with value 1 per restart.
        GameACustomEvent(CustomEvents.LevelRestart,1);
    }
    public void ShopVisited()
    {
        GameAGlobalEvent(GlobalEvents.ShopVisited, 1);
        GoogleAGlobalEvent(GlobalEvents.ShopVisited);
    }

    public void GarageVisited()
    {
        GameAGlobalEvent(GlobalEvents.GarageVisited, 1);
        GoogleAGlobalEvent(GlobalEvents.GarageVisited);
    }

    public void LogScreen(string screenName)
    {
        // Has no GameAnalytics counterpart.
        GoogleALogScreen(screenName);
    }


    /// <summary>
    /// Potions map to Boost; every other shop group is reported as Magic.
    /// </summary>
    public PurchaseItemType PurchaseItemTypeConvert(ShopElement.Group groupName)
    {
        switch (groupName)
        {
            case ShopElement.Group.Potions:
                return PurchaseItemType.Boost;
        }
        return PurchaseItemType.Magic;
    }

    public void PurchaseEvent(int cointSpent, PurchaseItemType itemType, string ItemName, int itemLevelPurchased)
    {        
        GameAPurchaseEvent(cointSpent,itemType,ItemName,itemLevelPurchased);
    }

    public void PurchaseEvent(int cointSpent, ShopElement.Group groupName, string ItemName, int itemLevelPurchased)
    {
        GameAPurchaseEvent(cointSpent,PurchaseItemTypeConvert(groupName),ItemName,itemLevelPurchased);
    }

    public void CoinGainEvent(int cointGained, string worldName,int levelId)
    {
        GameACoinGainEvent(cointGained, worldName, levelId);
    }
    #endregion

}
