// Stand-in for the Google Play Games plug-in (a sign-in service): PlayGamesPlatform signs in as the host's
// Host.SignInAnswer says, and the types that src's trimmed plug-in copies name, as plain declarations.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; private set; }

        /// <summary>Makes this platform the one that Social uses.</summary>
        public static PlayGamesPlatform Activate()
        {
            if (Instance == null) Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get; private set; }
        public int LeaderboardsShown { get; private set; }
        public void Authenticate(Action<bool> callback) { authenticated = Host.SignInAnswer; callback(authenticated); }
        /// <summary>
        /// Any progress, even 0, records the achievement here; Play Games reveals an achievement at
        /// 0 and unlocks it only at 100.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (authenticated) Host.Achievements.Add(achievementID); callback(authenticated); }
        /// <summary>
        /// The score and board are ignored here; Play Games posts the score to that leaderboard.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback) { callback(authenticated); }
        public void ShowLeaderboardUI() { if (authenticated) LeaderboardsShown++; }
    }
}

namespace GooglePlayGames.OurUtils { internal class Placeholder { } }
namespace GooglePlayGames.Native.PInvoke { public abstract class PlatformConfiguration { } }

namespace GooglePlayGames.BasicApi
{
    public enum CommonStatusCodes { Success = 0, Error = 13 }
    public enum ResponseStatus { Success = 1, Timeout = -5, InternalError = -2 }
    public class PlayerStats { }
}

namespace GooglePlayGames.BasicApi.Events { public interface IEvent { } }
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }
    public class TurnBasedMatch { }
}
namespace GooglePlayGames.BasicApi.Nearby { public struct EndpointDetails { } }
namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata { }
    public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2 }
    public enum SelectUIStatus { SavedGameSelected = 1, UserClosedUI = 2 }
    public struct SavedGameMetadataUpdate { }
}
