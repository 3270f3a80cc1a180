/*
 * Declares binding interfaces for Play Games results and stats: Result exposes a Status,
 * ResultCallback receives a typed Result, Stats starts a player-stats load as a pending result,
 * and Stats_LoadPlayerStatsResult carries the loaded PlayerStats.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games.Stats;

namespace Com.Google.Android.Gms.Common.Api{
    public interface Result{
        Status getStatus();
    }
    public interface ResultCallback<R> where R : Result
    {
        void onResult(R arg_Result_1);
    }
}

namespace Com.Google.Android.Gms.Games.Stats{
    public interface Stats{
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }
    public interface Stats_LoadPlayerStatsResult : Result
    {
        PlayerStats getPlayerStats();
    }
}
