/*
 * AppLovin mediation contract: initialization and passing the user's consent flag.
 */
namespace GoogleMobileAds.Common.Mediation.AppLovin
{
    public interface IAppLovinClient
    {
        void Initialize();
        void SetHasUserConsent(bool hasUserConsent);
    }
}
