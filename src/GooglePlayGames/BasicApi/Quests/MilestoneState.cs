namespace GooglePlayGames.BasicApi.Quests
{
	/// <summary>
	/// Milestone state indicates whether a Milestone is completed, claimed, or neither.
	/// </summary>
	public enum MilestoneState
	{
		/// <summary>
		/// Milestone has not been started.  This state is only used if the milestone does
		/// not have a required quest.
		/// </summary>
		NotStarted = 1,

		/// <summary>
		/// Incomplete, the player has not earned this Milestone. It is still available to complete.
		/// </summary>
		NotCompleted = 2,

		/// <summary>
		/// Complete, the player has earned this Milestone, but the reward has not yet been sent to the
		/// player's game. (If there is no reward, then being earned is enough to complete the Qquest.)
		/// </summary>
		CompletedNotClaimed = 3,

		/// <summary>
		/// Claimed, the player has earned this Qquest and closed it by claiming the reward, or if there is no Qquest for this
		/// Milestone then the Qquest completes when the player has earned the Milestone, and the player has
		/// received the reward.
		/// </summary>
		Claimed = 4
	}
}
