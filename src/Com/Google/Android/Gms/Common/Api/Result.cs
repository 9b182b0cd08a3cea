/*
 * Result exposes a Status, and ResultCallback<R> receives any Result-derived value through
 * onResult.
 */
namespace Com.Google.Android.Gms.Common.Api {
  public interface Result {
    Com.Google.Android.Gms.Common.Api.Status getStatus();
  }

  public interface ResultCallback<R> where R : Com.Google.Android.Gms.Common.Api.Result {
    void onResult(R arg_Result_1);
  }

}  // namespace Com.Google.Android.Gms.Common.Api
