/*
 * Platform-specific hooks of the Play Games client: building a PlatformConfiguration from the
 * client configuration, creating a token client, fetching player stats through a callback with a
 * status code from a native API client pointer, and setting popup gravity.
 */
namespace GooglePlayGames {
  using System;
  using GooglePlayGames.BasicApi;
  using GooglePlayGames.BasicApi.SavedGame;
  using GooglePlayGames.Native.PInvoke;

  using UnityEngine;

  internal interface IClientImpl {
    GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(
        PlayGamesClientConfiguration clientConfig);

    TokenClient CreateTokenClient(bool reset);

    void GetPlayerStats(
        System.IntPtr apiClientPtr,
        Action<CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);

    void SetGravityForPopups(System.IntPtr apiClient, GooglePlayGames.BasicApi.Gravity gravity);
  }
}
