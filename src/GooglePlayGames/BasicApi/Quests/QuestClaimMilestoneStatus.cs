namespace GooglePlayGames.BasicApi.Quests
{
	/// <summary>
	/// Quest claim milestone status indicates whether or not a quest milestone
	/// claim attempt succeeded.
	/// </summary>
	public enum QuestClaimMilestoneStatus
	{
		/// <summary>
		/// The quest claim operation was successful.
		/// </summary>
		Success = 0,

		/// <summary>
		/// Bad input supplied to underlying API.
		/// </summary>
		BadInput = 1,

		/// <summary>
		/// An unspecified internal error occurred.
		/// </summary>
		InternalError = 2,

		/// <summary>
		/// The user did not have permission to claim the milestone.
		/// </summary>
		NotAuthorized = 3,

		/// <summary>
		/// Milestone could not be claimed because the operation timed out.
		/// </summary>
		Timeout = 4,

		/// <summary>
		/// Milestone was already claimed prior to the attempt being made.
		/// </summary>
		MilestoneAlreadyClaimed = 5,

		/// <summary>
		/// Milestone claim attempt failed, may be retried.
		/// </summary>
		MilestoneClaimFailed = 6
	}
}
