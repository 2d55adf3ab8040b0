
namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// Data source to read from if cached data is available.  Generally, caching is used
	/// to return the user's data immediately rather than waiting for a network operation to
	/// complete.  If no cached data is available, a call to the server will be made.
	/// </summary>
	public enum DataSource
	{
		/// <summary>
		/// ReadCacheOrNetwork is 0, so it is the default source.
		/// </summary>
		ReadCacheOrNetwork = 0,
		ReadNetworkOnly = 1
	}
}
