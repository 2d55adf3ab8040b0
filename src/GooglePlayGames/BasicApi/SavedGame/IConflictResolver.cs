namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Conflict resolver used by the saved game API. When a conflict is
    /// encountered this interface is passed to the user to signal which
    /// metadata the caller thinks is correct.
    /// </summary>
	public interface IConflictResolver
	{
		/// <summary>
		/// Describes the metadata chosen.
		/// </summary>
		/// <param name='chosenMetadata'>The choice of which metadata to use.</param>
		void ChooseMetadata(ISavedGameMetadata chosenMetadata);
    }
}
