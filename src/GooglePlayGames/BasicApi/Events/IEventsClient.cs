using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
	/// <summary>
	/// Results are delivered through callbacks rather than return values.
	/// </summary>
	public interface IEventsClient
	{
		/// <summary>
		/// Fetches all events defined for this game. Results are passed to the supplied callback.
		/// </summary>
		/// <param name="source">The source of events.</param>
		/// <param name="callback">The callback to call when the events are returned.</param>
		void FetchAllEvents(DataSource source, System.Action<ResponseStatus, List<IEvent>> callback);

		/// <summary>
		/// Fetches the event.
		/// </summary>
		/// <param name="source">The source of the event</param>
		/// <param name="eventId">The identifier of the event</param>
		/// <param name="callback">The callback to call when the event is returned.</param>
		void FetchEvent(DataSource source, string eventId, System.Action<ResponseStatus, IEvent> callback);

		/// <summary>
		/// Increments the progress of the supplied event.
		/// </summary>
		/// <param name="eventId">The identifier of the event.</param>
		/// <param name="stepsToIncrement">Steps to increment.</param>
		void IncrementEvent(string eventId, uint stepsToIncrement);
	}
}
