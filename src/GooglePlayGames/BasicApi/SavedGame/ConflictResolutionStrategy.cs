namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// Resolution strategy to use as a hint when describing the
	/// default desired action when a conflict occurs during a
	/// save game open operation.
	/// </summary>
	public enum ConflictResolutionStrategy
	{
		/// <summary>
		/// UseLongestPlaytime is 0, so it is the default strategy.
		/// </summary>
		UseLongestPlaytime = 0,
		UseOriginal = 1,
		UseUnmerged = 2
	}
}
