namespace GooglePlayGames.BasicApi.Events
{
	/// <summary>
	/// Events are uniquely identified by a string; their visibility only describes
	/// whether or not they're displayed to users after logging in to the game.
	/// </summary>
	/// <remarks>
	/// This visibiliy is configured in the EventsConfiguration class.
	/// </remarks>
	public enum EventVisibility
	{
		/// <summary>
		/// Starts at 1, so 0 names no visibility.
		/// </summary>
		Hidden = 1,
		Revealed = 2
	}
}
