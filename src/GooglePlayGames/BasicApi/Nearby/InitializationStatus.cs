namespace GooglePlayGames.BasicApi.Nearby
{
	/// <summary>
	/// This enumeration represents the result of calling the Initialize() method to
	/// set up the Nearby Connections API.
	/// It indicates whether a subsequent call to Enable() will succeed or not.
	/// </summary>
	public enum InitializationStatus
	{
		/// <summary>
		/// Indicates that the initialization step was successful.  It's safe to
		/// call Enable() following this status code.
		/// </summary>
		Success,

		/// <summary>
		/// Indicates that the initialization step failed because the version of
		/// Google Play Services installed on this device is at a version that
		/// is incompatible with the Nearby Connections API.  The device's copy of
		/// Google Play Services must be updated by the user before attempting to
		/// use the Nearby Connections API.
		/// </summary>
		VersionUpdateRequired,

		/// <summary>
		/// Indicates that some other (internal) error occurred during the initialization call.
		/// If Enable() is called following such a failure, the callback there will
		/// indicate failure as well.
		/// </summary>
		InternalError,
	}
}
