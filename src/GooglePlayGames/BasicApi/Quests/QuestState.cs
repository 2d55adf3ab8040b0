namespace GooglePlayGames.BasicApi.Quests
{
	/// <summary>
	/// The possible states for a quest.
	/// </summary>
	public enum QuestState
	{
		/// <summary>
		/// Upcoming quest states mean that an quest is visible, but cannot be started until a certain point in time.
		/// </summary>
		Upcoming = 1,

		/// <summary>
		/// Open quests are available, but not yet started.
		/// </summary>
		Open = 2,

		/// <summary>
		/// Quest was accepted by the player and active, will be completed or failed if milestones complete or time expires.
		/// </summary>
		Accepted = 3,

		/// <summary>
		/// A quest is completed when the last milestone is achieved.
		/// </summary>
		Completed = 4,

		/// <summary>
		/// Quest has expired and completes contributing to leaderboards etc.
		/// </summary>
		Expired = 5,

		/// <summary>
		/// Quest can fail if specified conditions are met.  You can also optionally define specific criteria
		/// when you will fail the quest, for now it happens when the end date is passed.
		/// </summary>
		Failed = 6
	}
}
