using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
	/// <summary>
	/// Client for accessing events.
	/// </summary>
	public interface IEventsClient
	{
		/// <summary>
		/// Fetch an event using its ID.
		/// </summary>
		/// <param name="source">Where to fetch from.</param>
		/// <param name="eventId">Event's ID.</param>
		/// <param name="callback">Callback.</param>
		void FetchEvent(DataSource source, string eventId,
						Action<ResponseStatus, IEvent> callback);

		/// <summary>
		/// Fetch all events.
		/// </summary>
		/// <param name="source">Where to fetch from.</param>
		/// <param name="callback">Callback.</param>
		void FetchAllEvents(DataSource source,
							Action<ResponseStatus, List<IEvent>> callback);

		/// <summary>
		/// Increment the event's progress.
		/// </summary>
		/// <param name="eventId">Event ID to increment.</param>
		/// <param name="stepsToIncrement">Steps to increment the event by.</param>
		void IncrementEvent(string eventId, uint stepsToIncrement);
	}
}
