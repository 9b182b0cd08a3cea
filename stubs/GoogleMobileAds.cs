// Stand-in for the Google Mobile Ads SDK: ads "load" at once, loading (with the ad unit id), showing
// and hiding print a line, and an interstitial closes as soon as it is shown. An interstitial cannot
// be used after Destroy. Nothing is fetched.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public enum AdPosition { Bottom }

    public class AdSize
    {
        public AdSize(int width, int height) { Width = width; Height = height; }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class AdRequest
    {
        private AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }

    public class BannerView
    {
        private readonly string adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { Console.WriteLine("Ads: banner loaded " + adUnitId); }

        public void Show() { Console.WriteLine("Ads: banner shown"); }

        public void Hide() { Console.WriteLine("Ads: banner hidden"); }
    }

    public class InterstitialAd
    {
        private bool isLoaded;
        private bool isDestroyed;
        private readonly string adUnitId;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { isLoaded = true; Console.WriteLine("Ads: interstitial loaded " + adUnitId); }

        public bool IsLoaded() { CheckNotDestroyed(); return isLoaded; }

        /// <summary>
        /// Shows a loaded ad once, then raises OnAdClosed at once.
        /// </summary>
        public void Show()
        {
            if (!isLoaded)
            {
                return;
            }
            isLoaded = false;
            Console.WriteLine("Ads: interstitial shown");
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }

        public void Destroy() { CheckNotDestroyed(); isDestroyed = true; isLoaded = false; }

        private void CheckNotDestroyed()
        {
            if (isDestroyed)
            {
                throw new InvalidOperationException("interstitial used after Destroy");
            }
        }
    }
}

namespace GoogleMobileAds.Api.Mediation.AppLovin
{
    public static class AppLovin
    {
        public static void Initialize() { }
    }
}
