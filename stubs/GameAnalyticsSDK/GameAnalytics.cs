// Stand-in for the GameAnalytics SDK (an analytics service): each event is kept, as its text, in Events.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }
    public enum GAResourceFlowType { Undefined, Source, Sink }
    public enum GAErrorSeverity { Undefined, Debug, Info, Warning, Error, Critical }

    public static class GameAnalytics
    {
        /// <summary>The events sent, oldest first.</summary>
        public static readonly List<string> Events = new List<string>();

        static void Send(params object[] parts) { Events.Add(string.Join(" ", parts)); }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02)
        {
            Send("progression", status, progression01 + "/" + progression02);
        }
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03, int score)
        {
            Send("progression", status, progression01 + "/" + progression02 + "/" + progression03, score);
        }
        public static void NewDesignEvent(string eventName, float eventValue) { Send("design", eventName, eventValue); }
        public static void NewErrorEvent(GAErrorSeverity severity, string message) { Send("error", severity, message); }
        /// <summary>
        /// Any currency or item type is kept here; the GameAnalytics SDK drops a resource event
        /// whose currency or item type is not set up in its settings.
        /// </summary>
        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Send("resource", flowType, currency, amount, itemType, itemId);
        }
    }
}
