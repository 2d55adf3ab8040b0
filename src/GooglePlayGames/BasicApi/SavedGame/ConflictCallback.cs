namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// Conflict callback to use when opening a save game resulted
	/// in a conflict.
	/// </summary>
	public delegate void ConflictCallback(IConflictResolver resolver,
	                                      ISavedGameMetadata original,
	                                      byte[] originalData,
	                                      ISavedGameMetadata unmerged,
	                                      byte[] unmergedData);
}
