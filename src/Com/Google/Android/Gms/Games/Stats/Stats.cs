/*
 * Stats loads player stats through a GoogleApiClient and returns a PendingResult to wait on.
 * Stats_LoadPlayerStatsResult extends Result, so it carries a Status along with the PlayerStats.
 */
namespace Com.Google.Android.Gms.Games.Stats {
  public interface Stats {
    Com.Google.Android.Gms.Common.Api.PendingResult<Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
  }

  public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result {
    Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats();
  }

}  // namespace Com.Google.Android.Gms.Games.Stats
