/*
 * Tracks quest progress for a level and turns gameplay events into that progress. Gameplay code
 * calls the static QuestController methods. They find the quests in cur.quests whose type and
 * condition match, advance or set them through AddProgress or SetProgress, and refresh each
 * quest's line through QuestInformer.SetText. The event methods leave progress alone in challenge
 * mode and in world 2. A Quest clamps progress at its target, marks itself completed and ignores
 * later changes. Completing a main quest flags the level as cleared and hands a Timer a callback
 * that calls SpawnerScript's EndLevel.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Quest
{
    /// <summary>
    /// Completing a main quest, through either AddProgress or SetProgress, starts the level-cleared
    /// sequence.
    /// </summary>
    public bool main, resetProgress;
    public string message;
    public float progress;
    public float target;

    /// <summary>
    /// type decides which QuestController event feeds this quest. condition narrows it: a tag to
    /// match, empty to accept any tag, or, for BossTimer and ContinousHitting, a whole number read
    /// with int.Parse. messages needs one entry per GameState.LanguageId.
    /// </summary>
    public QuestController.QuestType type;
    public string condition;
    public string[] messages;

    [HideInInspector]
    public bool completed;

    private static Timer.ActivationDelegate me;

    /// <summary>
    /// Most events add the default 1. TimeStep adds fractional frame times instead. Calls are
    /// ignored once the quest is completed or while MHControlScript.DeathSequence is set.
    /// </summary>
    public void AddProgress(float value = 1)
    {
        if( completed || MHControlScript.DeathSequence)
            return;

        // A value of -1 zeroes progress rather than subtracting. This is checked before the target
        // test, which is how PlayerHit restarts TraveledUntouched.
        if (value == -1) //recover flag
        {
            progress = 0;
            return;
        }

        if (progress < target)
        {
            progress += value;
            // Overshoot is clamped. Example: target 3, progress 2.5, adding 1 gives 3.5, which
            // becomes 3 and marks the quest completed.
            if (progress >= target)
            {
                progress = target;
                completed = true;

                // Because completed blocks every later call, each main quest schedules EndLevel at
                // most once.
                if (main == true)
                {
                    MHControlScript.LevelClearedSequence = true;
                    new Timer(1f, false, delegate ()
                    {
                        SpawnerScript.Instance.EndLevel();
                    });
                }

            }
        }
    }
    /// <summary>
    /// Sets an absolute value, which may lower progress (a HitsInARow reset, a ContinousHitting
    /// timeout) or raise it (SeagullCount). Unlike AddProgress, there is no DeathSequence check and
    /// no -1 flag. A completed quest keeps its value, so a later reset to 0 cannot undo a finished
    /// streak.
    /// </summary>
    public void SetProgress(float value = 0)
    {
        if (completed)
            return;

        progress = value;

        if (progress >= target)
        {
            progress = target;
            completed = true;

            // A main quest reached by a set count ends the level as AddProgress does.
            if (main == true)
            {
                MHControlScript.LevelClearedSequence = true;
                new Timer(1f, false, delegate ()
                {
                    SpawnerScript.Instance.EndLevel();
                });
            }
        }
    }
    /// <summary>
    /// Builds the quest's display line. It also marks the quest completed when progress has reached
    /// the target, without the main-quest handling, and tints QuestInformer's text half-transparent
    /// black when completed, opaque black otherwise. Example: progress 2.7 and target 5 give the
    /// message followed by " 2/5", because both casts truncate.
    /// </summary>
    public string FormMessage(bool ShowProgress = true)
    {
        if (progress >= target)
            completed = true;

        QuestInformer.Instance.obj.color = completed ?   SpriteManagement.GetAlphaBlack(0.5f) : SpriteManagement.VisibleBlack;

        if (ShowProgress)
            return messages[GameState.LanguageId] + " " + (int)progress + "/" + (int)target;
        else
            return messages[GameState.LanguageId];

    }
}

public static class QuestController
{
    public enum QuestType
    {
        //regular type quests
       
        WeaponHit,                //basic task, destroyed target with a weapon
        DistanceTraveled,         //basic task, travels distance
        TraveledUntouched,        //basic task, travels distance without getting hit
        SeagullsCollected,        //basic task, collects seagulls during the level
        HitsInARow,               //basic task, requires to hit n times per target
        BossFinalHit,             //basic task, deals a final hit on the boss

        //special level type quests
        BonusWeaponHit,           //strikes a target with a limited weapon
        ContinousHitting,         //hits a target repeatedly within specified timer
        BaronDestruction,         //hit the exploding barons
        ParachuteCaught,          //reward from the parachute
        SelfAttack,               //the player attacked himseld (seagulls)
        RocketReflect,            //rockets redirected by other targets
        SunriseSunsetWatched,     //clouds tuned on/off
        BoatStrike,               
        FinishedUnharmed,
        RockHit,
        FinishedRepaired,
        DeltaRockHit,
        GordonReflect,
       RocketFlyThrough,
        BossTimer,
        CoinsCollected,
        BonusUsage,
        SlowTimeKills,
        SeagullPlaneHit,
        NoMagic,
        NoWeapon,
        NoParachute,
        ShieldHit,
        DeltaRockPreciseHit,
        FlyingBoatHit,
        CrocoHit,
        ReflectedEggHit,
        EnemyKill,
        FlyingCrocoHit,
        TotalSeagullsCollected,
        NoSabreSeagullKills,
        SabreSeagullEscapeKill,
        FrogHit
    }

    /// <summary>
    /// Three groups of ten EventInfo slots, allocated by the static constructor below. cur is the
    /// EventInfo whose quests every event method scans, so it must be assigned before any event
    /// arrives.
    /// </summary>
    public static EventInfo[][] info = new EventInfo[3][];
    public static EventInfo cur;
    static QuestController()
    {
        for (int i = 0; i < info.Length; i++)
            info[i] = new EventInfo[10];
    }

    /// <summary>
    /// State for ContinousHitting: the pending timer, the quest it will reset and that quest's
    /// index in cur.quests, which SetText needs.
    /// </summary>
    private static Timer continousHitsTimer;
    private static Quest track;
    private static int id;

    /// <summary>
    /// Flags for one run. OnGameStart clears them and LevelClearedChecks reads them.
    /// ParachuteCollect sets parachuteUsed, and WeaponHit and WeaponMiss set weaponUsed.
    /// </summary>
    public static bool damageTaken;
    public static bool parachuteUsed;
    public static bool magicUsed;
    public static bool weaponUsed;
    public static bool sabreSeagullKilled;

    /// <summary>
    /// This is the ContinousHitting timer callback. It zeroes the last recorded quest and refreshes
    /// its line, and has no effect once that quest is completed.
    /// </summary>
    private static void Nullify()
    {
        track.SetProgress(0);
        QuestInformer.Instance.SetText(id);
    }

    /// <summary>
    /// Matching rule: an empty condition from the caller advances every quest of the type, whatever
    /// its condition. A tag advances quests whose condition equals it or is empty. Example:
    /// EnemyKill("X") advances EnemyKill quests with condition "X" or "". The loop does not stop at
    /// the first match, so every matching quest changes.
    /// </summary>
    private static void MakeProgress(QuestType type, string condition = "", float progress = 1, bool set = false)
    {
        if (GameState.challenge || CustomLoadingManager.world == 2)
            return;

        for (int i = 0; i < cur.quests.Length; i++)
            if (cur.quests[i].type == type)
                if (condition == string.Empty || cur.quests[i].condition == condition || cur.quests[i].condition == string.Empty)
                {
                    if (!set)
                    {
                        if (progress == 1)
                            cur.quests[i].AddProgress();
                        else
                            cur.quests[i].AddProgress(progress);
                    }
                    else
                        cur.quests[i].SetProgress(progress);
                    // Each matched quest's line is refreshed, including one the change did not
                    // affect because it was already completed.
                    QuestInformer.Instance.SetText(i);
                }
    }

    public static void FrogUsage()
    {
        MakeProgress(QuestType.FrogHit);
    }

    public static void SabreSeagullEscapeKill()
    {
        MakeProgress(QuestType.SabreSeagullEscapeKill);
    }

    public static void FlyingCrocoHit()
    {
        MakeProgress(QuestType.FlyingCrocoHit);
    }

    public static void EnemyKill(string tag)
    {
        MakeProgress(QuestType.EnemyKill, tag);
    }

    public static void CrocodileHit(string tag)
    {
        MakeProgress(QuestType.CrocoHit, tag);
    }

    public static void EggReflect(string tag)
    {
        MakeProgress(QuestType.ReflectedEggHit, tag);
    }

    public static void ShieldHit(string tag)
    {
        MakeProgress(QuestType.ShieldHit, tag);
    }


    public static void FlyingBoatStrike()
    {
        MakeProgress(QuestType.FlyingBoatHit);
    }

    public static void DeltaRockPreciseHit()
    {
        MakeProgress(QuestType.DeltaRockPreciseHit);
    }

    public static void SeagullHit()
    {
        MakeProgress(QuestType.SeagullPlaneHit);
    }

    public static void BonusUsage(string bonus)
    {
        MakeProgress(QuestType.BonusUsage, bonus);

    }

    public static void CoinCollected()
    {
        MakeProgress(QuestType.CoinsCollected);

    }

    /// <summary>
    /// The condition is a whole-number time limit, and progress is made only when the reported time
    /// is strictly below it. Example: condition "60" with time 45.2 advances the quest, while time
    /// 60 does not. Tags play no part here.
    /// </summary>
    public static void BossTimer(float time)
    {
        if (GameState.challenge || CustomLoadingManager.world == 2)
            return;

        for (int i = 0; i < cur.quests.Length; i++)
            if (cur.quests[i].type == QuestType.BossTimer && int.Parse(cur.quests[i].condition) > time)
            {
                cur.quests[i].AddProgress();
                QuestInformer.Instance.SetText(i);
            }
    }

    public static void RocketFlies()
    {
        MakeProgress(QuestType.RocketFlyThrough, string.Empty);
    }
    public static void GordonReflect()
    {
        MakeProgress(QuestType.GordonReflect, string.Empty);
    }
    public static void RockHit(string tag)
    {
        MakeProgress(QuestType.RockHit, tag);
    }

    public static void BoatStrike()
    {
        MakeProgress(QuestType.BoatStrike);
    }

    public static void Sunset()
    {
        MakeProgress(QuestType.SunriseSunsetWatched);
    }

    public static void RocketReflected()
    {
        MakeProgress(QuestType.RocketReflect);
    }
    
    /// <summary>
    /// This checks challenge mode itself and leaves world 2 to MakeProgress. The regular count also
    /// goes through MakeProgress, so HitsInARow, ContinousHitting and SlowTimeKills, which only
    /// WeaponHit handles, are not touched, and weaponUsed is not set.
    /// </summary>
    public static void BonusWeaponHit(string tag, bool CountAsRegular = true)
    {
        if (GameState.challenge)
            return;

        // Hits tagged Reacted or PlayerReacted never count here, as in WeaponHit and PlayerHit.
        if (tag == "Reacted" || tag == "PlayerReacted")
            return;
        
        MakeProgress(QuestType.BonusWeaponHit, tag);

        if (CountAsRegular)
            MakeProgress(QuestType.WeaponHit, tag);
    }

    public static void BaronDestroyed()
    {
        MakeProgress(QuestType.BaronDestruction);
    }

    public static void ParachuteMissed()
    {

    }

    /// <summary>
    /// Setting parachuteUsed makes the NoParachute quest fail at level end.
    /// </summary>
    public static void ParachuteCollect()
    {
        parachuteUsed = true;
        MakeProgress(QuestType.ParachuteCaught);
    }

    /// <summary>
    /// A single hit can advance several quests of different types in one pass. Unlike MakeProgress,
    /// this also handles the streak, timed and slow-time types.
    /// </summary>
    public static void WeaponHit(string tag)
    {
        if (CustomLoadingManager.world == 2)
            return;
        if (GameState.challenge)
            return;

        // This is set before the Reacted check, so even an ignored reacted hit counts as weapon
        // use for NoWeapon. It is not set in world 2 or in challenge mode, since those return
        // first.
        weaponUsed = true;

        if (tag == "Reacted" || tag == "PlayerReacted")
            return;

        for (int i = 0; i < cur.quests.Length; i++)
        {
            if (cur.quests[i].type == QuestType.WeaponHit)
            {

                if (cur.quests[i].condition == tag || cur.quests[i].condition == string.Empty)
                {
                    cur.quests[i].AddProgress();
                    QuestInformer.Instance.SetText(i);
                }
            }
            else if (cur.quests[i].type == QuestType.HitsInARow)
            {
                // A hit on the matching tag extends the streak, and a hit on any other tag drops
                // it to 0. Example with condition "Boat": hits on Boat, Boat, then Rock leave
                // progress at 1, 2, 0.
                if (cur.quests[i].condition == tag || cur.quests[i].condition == string.Empty)
                {
                    cur.quests[i].AddProgress();
                    QuestInformer.Instance.SetText(i);
                }
                else
                {
                    cur.quests[i].SetProgress(0);
                    QuestInformer.Instance.SetText(i);
                }
            }
            else if (cur.quests[i].type == QuestType.ContinousHitting)
            {
                // For this type the condition is the whole number passed to Timer, and the tag is
                // not checked. Each hit destroys the previous timer, builds a new one whose
                // callback zeroes the quest through Nullify, adds 1, and records the quest in
                // track and id.
                if( continousHitsTimer != null)
                    continousHitsTimer.Destroy();

                continousHitsTimer = new Timer(int.Parse(cur.quests[i].condition), false, delegate ()
                {
                    Nullify();
                });

                cur.quests[i].AddProgress();

                Debug.Log(cur.quests[i].progress);
                Debug.Log(int.Parse(cur.quests[i].condition));
                track = cur.quests[i];
                id = i;

                QuestInformer.Instance.SetText(i);
            }
            else if (cur.quests[i].type == QuestType.SlowTimeKills)
            {
                // Hits landing while SwipeHandScript.slowed is false are ignored, not treated as a
                // reset.
                if(SwipeHandScript.slowed)
                    if (cur.quests[i].condition == tag || cur.quests[i].condition == string.Empty)
                    {
                        cur.quests[i].AddProgress();
                        QuestInformer.Instance.SetText(i);
                    }
            }


        }
    }
    //condition - tag or empty
    public static void BossFinish(string tag)
    {
        MakeProgress(QuestType.BossFinalHit, tag);
    }

    public static void DeltaRockHit()
    {
        MakeProgress(QuestType.DeltaRockHit);
    }
    /// <summary>
    /// An empty condition with set and 0 drops every HitsInARow streak to zero, whatever its tag.
    /// weaponUsed is set even in modes where progress is skipped.
    /// </summary>
    public static void WeaponMiss()
    {
        weaponUsed = true;
        MakeProgress(QuestType.HitsInARow, string.Empty, 0, true);
    }

    /// <summary>
    /// The -1 amount uses AddProgress's recover flag, so TraveledUntouched starts again from zero.
    /// The same tag then counts toward SelfAttack and WeaponHit through MakeProgress, which leaves
    /// streak quests alone.
    /// </summary>
    public static void PlayerHit(string tag)
    {
        if (CustomLoadingManager.world == 2)
            return;
        if (GameState.challenge)
            return;

        if (tag == "Reacted" || tag == "PlayerReacted")
            return;

        MakeProgress(QuestType.TraveledUntouched, string.Empty, -1);
        MakeProgress(QuestType.SelfAttack, tag);
        MakeProgress(QuestType.WeaponHit, tag);

    }

    /// <summary>
    /// This sets rather than adds, so callers pass the running total. Example: a count of 7 against
    /// a target of 5 clamps to 5 and completes the quest.
    /// </summary>
    public static void SeagullCount(int count)
    {
        MakeProgress(QuestType.SeagullsCollected, string.Empty, count, true);
    }

    public static void TotalSeagullCount()
    {
        MakeProgress(QuestType.TotalSeagullsCollected);
    }

    /// <summary>
    /// Both quests gain Time.deltaTime per call, so if this runs once per frame, a target of 30 is
    /// reached after 30 seconds. PlayerHit zeroes TraveledUntouched on each hit.
    /// </summary>
    public static void TimeStep()
    {
        MakeProgress(QuestType.DistanceTraveled, string.Empty, Time.deltaTime);
        MakeProgress(QuestType.TraveledUntouched, string.Empty, Time.deltaTime );
    }

    /// <summary>
    /// Without this call before a run, a flag set in an earlier run would still fail NoWeapon,
    /// NoMagic and the other finish-time checks.
    /// </summary>
    public static void OnGameStart()
    {
        damageTaken = false;
        parachuteUsed = false;
        magicUsed = false;
        weaponUsed = false;
        sabreSeagullKilled = false;
    }

    /// <summary>
    /// Each finish-time quest whose condition held over the run gets one unit of progress, so a
    /// target of 1 completes it. FinishedRepaired instead reads MHControlScript.Instance.Repaired.
    /// </summary>
    public static void LevelClearedChecks()
    {
        if (GameState.challenge || CustomLoadingManager.world == 2)
            return;

        for (int i = 0; i < cur.quests.Length; i++)
        {
            switch (cur.quests[i].type)
            {
                case QuestType.FinishedUnharmed:
                    if (!damageTaken)
                        cur.quests[i].AddProgress();
                    break;
                case QuestType.FinishedRepaired:
                    if (MHControlScript.Instance.Repaired)
                        cur.quests[i].AddProgress();
                    break;
                case QuestType.NoParachute:
                    if (!parachuteUsed)
                        cur.quests[i].AddProgress();
                    break;
                case QuestType.NoWeapon:
                    if (!weaponUsed)
                        cur.quests[i].AddProgress();
                    break;
                case QuestType.NoMagic:
                    if (!magicUsed)
                        cur.quests[i].AddProgress();
                    break;
                case QuestType.NoSabreSeagullKills:
                    if (!sabreSeagullKilled)
                        cur.quests[i].AddProgress();
                    break;
            }
        }
    }
}
