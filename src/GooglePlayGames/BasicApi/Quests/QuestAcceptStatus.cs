namespace GooglePlayGames.BasicApi.Quests
{
	/// <summary>
	/// Quest Accept Status indicates the status of an accepted quest.
	/// </summary>
	public enum QuestAcceptStatus
	{
		/// <summary>
		/// Successfully accepted the quest.
		/// </summary>
		Success = 0,

		/// <summary>
		/// Bad input supplied to the call.
		/// </summary>
		BadInput = 1,

		/// <summary>
		/// Some other internal, unclassified error occured.
		/// </summary>
		InternalError = 2,

		/// <summary>
		/// Authorization failed for this request.
		/// </summary>
		NotAuthorized = 3,

		/// <summary>
		/// There as a response timeout.
		/// </summary>
		Timeout = 4,

		/// <summary>
		/// The quest is no longer available, but was available when you
		/// tried to accept the quest. This is a normal operating condition, in
		/// that it can happen at any time because of server-side circumstances.
		/// </summary>
		QuestNoLongerAvailable = 5,

		/// <summary>
		/// The quest is not yet started, but you tried to accept it. This is a
		/// normal operating condition, in that it can happen at any time because
		/// of server-side circumstances.
		/// </summary>
		QuestNotStarted = 6
	};
}
