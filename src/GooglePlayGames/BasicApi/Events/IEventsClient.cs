using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events {
    /// <summary>
    /// Represents a collection of all games's events.
    /// </summary>
    public interface IEventsClient {
        /// <summary>
        /// Fetches all events.
        /// </summary>
        /// <param name="source">Data source.</param>
        /// <param name="callback">Callback invoked upon completion.</param>
        void FetchAllEvents(DataSource source,
            Action<ResponseStatus,List<IEvent>> callback);

        /// <summary>
        /// Fetches a single event.
        /// </summary>
        /// <param name="source">Data source.</param>
        /// <param name="eventId">The event's identifier.</param>
        /// <param name="callback">Callback invoked upon completion.</param>
        void FetchEvent(DataSource source, string eventId,
            Action<ResponseStatus,IEvent> callback);

        /// <summary>
        /// Increments the event.
        /// </summary>
        /// <param name="eventId">The event identifier to increment.</param>
        /// <param name="stepsToIncrement">Steps to increment by.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
