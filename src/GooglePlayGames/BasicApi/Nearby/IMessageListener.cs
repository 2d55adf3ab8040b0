namespace GooglePlayGames.BasicApi.Nearby
{
	/// <summary>
	/// Listener for receiving messages and disconnection callbacks
	/// from remote devices.  For each message, SendReliable() and SendUnreliable()
	/// may be called to send responses back to the sender's device.
	/// </summary>
	public interface IMessageListener
	{
		/// <summary>
		/// A callback that signals messages received from a remote endpoint.
		/// This method may be re-entrant and must be thread-safe since it will potentially be
		/// invoked multiple times from multiple devices at once.
		/// </summary>
		/// <param name="remoteEndpointId">Remote endpoint identifier.</param>
		/// <param name="data">Data.</param>
		/// <param name="isReliableMessage">If set to <c>true</c> this message
		/// was sent over a reliable channel.</param>
		void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

		/// <summary>
		/// Callback that signals a remote device has disconnected.
		/// This is called only for devices that remain after
		/// the local device has chosen to disconnect from a set of remote
		/// devices.
		/// </summary>
		/// <param name="remoteEndpointId">Remote endpoint identifier.</param>
		void OnRemoteEndpointDisconnected(string remoteEndpointId);
	}
}
