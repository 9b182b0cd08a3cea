/*
 * Runs a bottom banner ad and interstitial ads through Google Mobile Ads with AppLovin mediation,
 * driven by game events. Start initializes both SDKs, then 2 seconds later builds a banner sized
 * from the UI ad container. The banner is hidden or shown again whenever the view, the control
 * scheme or a purchase changes, based on persisted app data and the current view. An interstitial
 * is requested at game start only if ads are not removed and at least 90 seconds have passed since
 * the last request, whose time is saved in app data. It is shown at game over if it has loaded,
 * and destroyed once closed.
 */
using System;
using System.Globalization;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.AppLovin;
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
    private const string AD_UNIT_UNUSED = "unused";
    /// <summary>
    /// Minimum gap in seconds between interstitial requests, compared in LoadInterstitial against
    /// the UTC timestamp persisted in app data.
    /// </summary>
    private const float SECONDS_BETWEEN_INTERSTITIALS = 90f;

    [SerializeField]
    private BannerView bannerView;
    /// <summary>
    /// Null when no interstitial has been requested or after one has been closed; ShowInterstitial
    /// checks for this.
    /// </summary>
    private InterstitialAd interstitial;

    public void Start()
    {
        string appId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(appId);

        AppLovin.Initialize();

        // Invoke looks the method up by its string name, so renaming DelayedStart stops the banner
        // from ever being created, with no compile error.
        Invoke("DelayedStart", 2f);
    }

    public void DelayedStart()
    {
        SetupBannerAds();
    }

    #region Events

    void OnEnable()
    {
        // Each subscription here is paired with a removal in OnDisable; EventManager.Current must
        // already exist when this component is enabled.
        EventManager.Current.OnViewChanged += OnViewChangedHandler;
        EventManager.Current.OnControlSchemeChanged += OnControlSchemeChanged;
        EventManager.Current.OnBeginGameStart += OnBeginGameStartHandler;
        EventManager.Current.OnGameOver += OnGameOverHandler;
        EventManager.Current.OnAfterPurchaseComplete += OnAfterPurchaseCompleteHandler;
    }

    void OnDisable()
    {
        EventManager.Current.OnViewChanged -= OnViewChangedHandler;
        EventManager.Current.OnControlSchemeChanged -= OnControlSchemeChanged;
        EventManager.Current.OnBeginGameStart -= OnBeginGameStartHandler;
        EventManager.Current.OnGameOver -= OnGameOverHandler;
        EventManager.Current.OnAfterPurchaseComplete -= OnAfterPurchaseCompleteHandler;
    }

    void OnBeginGameStartHandler(System.EventArgs e)
    {
        // Only a request; LoadInterstitial may skip it because of the 90 second gap or removed
        // ads, and the ad is shown later by OnGameOverHandler.
        LoadInterstitial();
    }

    void OnAfterPurchaseCompleteHandler(PurchaseCompleteEventArgs e)
    {
        RefreshBannerView();
    }

    void OnGameOverHandler(System.EventArgs e)
    {
        ShowInterstitial();
    }

    void OnControlSchemeChanged(System.EventArgs e)
    {
        RefreshBannerView();
    }

    void OnViewChangedHandler(ViewChangedEventArgs e)
    {
        RefreshBannerView();
    }

    #endregion

    #region Banner

    /// <summary>
    /// Checks run in a fixed order: removed ads hide the banner, then GameView with button controls
    /// hides it, then AboutView hides it, and every other case shows it. The ad container's active
    /// state always follows the banner.
    /// </summary>
    void RefreshBannerView()
    {
        if (bannerView == null)
        {
            return;
        }

        // The flag is stored as an int, and only the value 1 counts as removed.
        var hasRemovedAds = AppDataManager.AppData.hasRemovedAds == 1;

        if (hasRemovedAds)
        {
            Debug.Log("Banner View Refreshed - Hide");

            bannerView.Hide();
            CanvasManager.Current.adContainer.SetActive(false);
        }
        else if (CanvasManager.Current.currentView.name == "GameView" && AppDataManager.AppData.controlScheme == ControlScheme.Buttons)
        {
            Debug.Log("Banner View Refreshed - Hide");

            bannerView.Hide();
            // Turn off visibility on ad container
            CanvasManager.Current.adContainer.SetActive(false);
        }
        else if (CanvasManager.Current.currentView.name == "AboutView")
        {
            Debug.Log("Banner View Refreshed - Hide");

            bannerView.Hide();
            CanvasManager.Current.adContainer.SetActive(false);
        }
        else
        {
            Debug.Log("Banner View Refreshed - Show");

            // Turn on visibility on ad container
            CanvasManager.Current.adContainer.SetActive(true);
            bannerView.Show();
        }
    }

    #endregion

    #region Interstitial

    public void LoadInterstitial()
    {
        var appData = AppDataManager.AppData;

        // An empty stored value becomes DateTime.MinValue, so the first request always passes.
        // RoundtripKind keeps the UTC kind written by the "o" format below. For example, a request
        // stored at 12:00:00 UTC allows the next one only after 12:01:30 UTC.
        var lastInterstitialAt = string.IsNullOrEmpty(appData.lastInterstitialAtString) ? DateTime.MinValue : DateTime.Parse(appData.lastInterstitialAtString, null, DateTimeStyles.RoundtripKind);

        if (appData.hasRemovedAds != 1 && lastInterstitialAt.AddSeconds(SECONDS_BETWEEN_INTERSTITIALS) < DateTime.UtcNow)
        {
            string adUnitId = GetInterstitialAdUnitId();

            // The previous instance is destroyed before a new one replaces it.
            if (interstitial != null)
            {
                interstitial.Destroy();
            }

            interstitial = new InterstitialAd(adUnitId);

            AdRequest request = new AdRequest.Builder().Build();

            interstitial.LoadAd(request);

            // The close handler is attached to each new instance because a fresh object is created
            // on every request.
            interstitial.OnAdClosed += HandleInterstitialClosed;

            // The timestamp is saved when the request is made, not when the ad is shown, so the 90
            // second gap counts from the request.
            appData.lastInterstitialAtString = DateTime.UtcNow.ToString("o");
            AppDataManager.Save();
        }
    }

    /// <summary>
    /// A game over with no loaded interstitial, or after ads are removed, shows nothing.
    /// </summary>
    public void ShowInterstitial()
    {
        if (AppDataManager.AppData.hasRemovedAds != 1 && interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }

    /// <summary>
    /// Clearing the field makes ShowInterstitial show nothing until the next game start requests a
    /// new ad.
    /// </summary>
    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        interstitial.Destroy();
        interstitial = null;
    }

    #endregion

    #region Setup Banner Ad Specifics

    public void SetupBannerAds()
    {
        var bannerAdUnitId = GetBannerAdUnitId();

        // Container size in screen pixels, divided below into the units the banner size uses.
        Vector2 rectSize = CanvasManager.Current.GetAdContainerSize();

        // Pixels are converted to density-independent units by dividing by dpi/160 rounded, at least 1.
        // Example: a 1080 × 150 px container at 480 dpi uses factor 3, giving 360 × 50.
        int densityFactor = Mathf.Max(1, Mathf.RoundToInt(Screen.dpi / 160f));
        // The casts truncate, so for example 1080 / 3 = 360 exactly, but 1000 / 3 becomes 333.
        AdSize adSize = new AdSize((int)(rectSize.x / densityFactor), (int)(rectSize.y / densityFactor));

        Debug.Log("Ad Banner Setup");
        Debug.Log(string.Format("Rect Size {0} x {1}", rectSize.x, rectSize.y));
        Debug.Log(string.Format("Screen.dpi {0}", Screen.dpi));
        Debug.Log(string.Format("Adsize Size {0} x {1}", adSize.Width, adSize.Height));

        // The banner is anchored to the bottom of the screen. RefreshBannerView below decides
        // right away whether it is visible in the current view.
        bannerView = new BannerView(bannerAdUnitId, adSize, AdPosition.Bottom);

        AdRequest request = new AdRequest.Builder().Build();

        bannerView.LoadAd(request);

        RefreshBannerView();
    }

    private string GetBannerAdUnitId()
    {
        string ret = string.Empty;

        // Debug builds use the first unit ID and release builds use the second.
        // GetInterstitialAdUnitId makes the same choice.
        if (Debug.isDebugBuild)
        {
            ret = "ca-app-pub-3940256099942544/6300978111";
        }
        else
        {
            ret = "YOUR_BANNER_AD_UNIT_ID";
        }

        return ret;
    }

    private string GetInterstitialAdUnitId()
    {
        string ret = string.Empty;

        if (Debug.isDebugBuild)
        {
            ret = "ca-app-pub-3940256099942544/1033173712";
        }
        else
        {
            ret = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        }

        return ret;
    }

    #endregion
}
