/*
 * Defines shared API types: an invitation-received delegate, a data-source choice starting at
 * zero, and leaderboard collection, start and time-span enums with explicit values starting at
 * one.
 */
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(Multiplayer.Invitation invitation, bool shouldAutoAccept);

    public enum DataSource
    {
        ReadCacheOrNetwork = 0,
        ReadNetworkOnly
    }

    public enum LeaderboardCollection
    {
        Public = 1,
        Social,
    }

    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2,
    }

    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3,
    }
}
