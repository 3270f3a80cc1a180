/*
 * Totals a finished survival run from ChallengeScore, fills the result texts, keeps the best total
 * as the record and, when the menu control is pushed, goes back to the main menu. Awake stores the
 * static Instance and hides the panel; call stops ChallengeScore and then broadcasts GameOver to
 * the LoadableObjects.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// End screen of a survival run, shown by MHControlScript instead of the game-over panel. It
/// totals the score, keeps the record and leads back to the menu.
/// </summary>
public class ChallengeClearedScript : MonoBehaviour
{
    public static ChallengeClearedScript Instance;

    public Text timeScore;
    public Text hitBonus;
    public Text survivalBonus;
    public Text coinBonus;
    public Text score;
    public Text record;
    public PushControl menu;

    void Awake()
    {
        Instance = this;
        menu.Active = true;
        menu.OnActivate += delegate
        {
            ToMenu();
        };
        gameObject.SetActive(false);
    }

    public void call()
    {
        ChallengeScore.Active = false;
        // The total adds the survival and coin bonuses to GetScore, which already holds the time
        // score and the hit bonus.
        int total = ChallengeScore.GetScore() + ChallengeScore.GetSurvivalBonus() + ChallengeScore.GetCoinBonus();
        timeScore.text = ChallengeScore.GetTimeScore().ToString();
        // The hit bonus is the score less the time score: with a score of 500 and a time score of
        // 320 it shows 180.
        hitBonus.text = (ChallengeScore.GetScore() - ChallengeScore.GetTimeScore()).ToString();
        survivalBonus.text = ChallengeScore.GetSurvivalBonus().ToString();
        coinBonus.text = ChallengeScore.GetCoinBonus().ToString();
        score.text = total.ToString();
        // Only a strictly higher total replaces the record and saves, so tying the record writes
        // nothing.
        if (total > GameState.ChallengeRecord)
        {
            GameState.ChallengeRecord = total;
            GameState.save();
        }
        record.text = GameState.ChallengeRecord.ToString();
        if (GameState.GooglePlayAuth)
            Social.ReportScore(total, Constants.leaderboard_challengescore, success => { });
        LoadableObjectManager.GameOver();
    }

    void ToMenu()
    {
        MenuSounds.PlaySound(MenuSounds.ClipName.Click);
        ControlsScript.Instance.hide();
        // The level is reset before the panel hides and the main menu loads.
        LoadableObjectManager.ResetLevel();
        gameObject.SetActive(false);
        LoadableObjectManager.LoadLevel((int)LoadableObjectManager.SceneType.MainMenu);
    }
}
