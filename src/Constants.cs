/*
 * Holds one compile-time string constant, leaderboard_challengescore, for use across the program.
 */
using UnityEngine;

public static class Constants{
    public const string leaderboard_challengescore = "LEADERBOARD_ID_PLACEHOLDER";
}
