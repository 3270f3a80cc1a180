using System;
using System.Collections.Generic;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Event Visibility. Events can be hidden so that they do not appear
    /// as an option for players on the Android Games Hub.  They can also
    /// be explicitly revealed so that they appear by default.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// This event is hidden, and will not appear on Android's Games Hub to users by
        /// default.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// This event is revealed, and will appear by default on Android's Games Hub.
        /// </summary>
        Revealed = 2,
    }

    /// <summary>
    /// Interface for the Events API.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetches all events.
        /// </summary>
        /// <param name="source">Source to retrieve events from.</param>
        /// <param name="callback">Callback invoked on completion.</param>
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Fetches an event.
        /// </summary>
        /// <param name="source">Source to retrieve events from.</param>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="callback">Callback invoked on completion.</param>
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments an event, which has the effect of updating all users
        /// with an instance of this event.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="stepsToIncrement">Amount to increment.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
