namespace GooglePlayGames.BasicApi.Nearby
{
	/// <summary>
	/// Interface for discovering remote endpoints that are advertising.
	/// By calling StartDiscovery() with an IDiscoveryListener-derived
	/// object, you receive endpoint found and lost callbacks for endpoints
	/// that then appear.
	/// </summary>
	public interface IDiscoveryListener
	{
		/// <summary>
		/// Called whenever a discovered remote endpoint is found. Once this method
		/// is called, you can use SendConnectionRequest to send a request to the
		/// remote endpoint.  After the request is accepted, you'll receive a call
		/// to OnRemoteEndpointConnected followed by OnRemoteConnectionResult containing
		/// a ResponseStatus code indicating whether the connection was established or not.
		/// </summary>
		/// <param name="discoveredEndpoint">Discovered endpoint.</param>
		void OnEndpointFound(EndpointDetails discoveredEndpoint);

		/// <summary>
		/// A callback that indicates when a discovered endpoint is now lost and is no
		/// longer available for communication.  For best results, when this method
		/// is called, you should drop all references to this endpoint identifier and no
		/// longer use it in calls to any methods.
		/// </summary>
		/// <param name="lostEndpointId">Lost endpoint identifier.</param>
		void OnEndpointLost(string lostEndpointId);
	}
}
