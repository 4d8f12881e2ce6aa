/*
 * Declares what each client implementation must provide: popup gravity, platform configuration
 * built from client settings, token client creation, and player stats retrieval.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
	/// <summary>
	/// Interface that all client impls must support.
	/// </summary>
	internal interface IClientImpl
	{
		void SetGravityForPopups(IntPtr apiClient, Gravity gravity);

		PlatformConfiguration CreatePlatformConfiguration(
			PlayGamesClientConfiguration clientConfig);

		TokenClient CreateTokenClient(bool reset);

		/// <summary>
		/// Stats are returned through the callback together with a CommonStatusCodes value rather
		/// than as a return value.
		/// </summary>
		void GetPlayerStats(IntPtr apiClientPtr,
						 Action<CommonStatusCodes, PlayerStats> callback);
	}
}
