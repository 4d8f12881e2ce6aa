namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// Specifies whether to fetch data from local cache only or from network.
	/// </summary>
	public enum DataSource
	{
		/// <summary>
		/// ReadCacheOrNetwork is 0, so it is also the default value.
		/// </summary>
		ReadCacheOrNetwork = 0,  // default
		ReadNetworkOnly = 1,
	}
}
