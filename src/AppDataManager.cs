using UnityEngine;

/// <summary>
/// The first instance loads and holds the saved AppData. The static AppData and Save go through it,
/// so they only work after its Awake has run.
/// </summary>
public class AppDataManager : MonoBehaviour
{
	private const string APP_DATA_FILENAME = "appData";

    static AppDataManager Current;

    public AppData appData;

    public bool doResetAppData = false;

    StorageService storageService;

    public static AppData AppData
    {
        get
        {
            return Current.appData;
        }
    }

	#region Unity

	// Use this for initialization
	void Awake () {
        // Later instances neither load nor replace Current.
        if (Current == null)
        {
            Init();

            Current = this;
        }
    }

    void OnEnable()
    {
        EventManager.Current.OnPurchaseComplete += OnPurchaseCompleteHandler;
    }

    void OnDisable()
    {
        EventManager.Current.OnPurchaseComplete -= OnPurchaseCompleteHandler;
    }

    #endregion

    #region Event Handlers

    void OnPurchaseCompleteHandler(PurchaseCompleteEventArgs e)
    {
        // A failed purchase changes nothing, saves nothing and raises no AfterPurchaseComplete.
        if (e.IsSuccess == false)
        {
            return;
        }

        // Each consumable adds 25. An unrecognised product ID still saves and raises the follow-up
        // event.
        if (e.ProductId == IAPManager.kProductIDRemoveAds)
        {
            AppDataManager.AppData.hasRemovedAds = 1;
        }
        else if (e.ProductId == IAPManager.kProductIDMoreBombs)
        {
            AppDataManager.AppData.numBomb += 25;
        }
        else if (e.ProductId == IAPManager.kProductIDMoreSwapBlocks)
        {
            AppDataManager.AppData.numChangeNext += 25;
        }

        AppDataManager.Save();

        // Raised after saving, so listeners such as the banner refresh see the updated data.
        EventManager.Current.RaiseAfterPurchaseComplete(e);
    }

    #endregion

    #region Load and Save

    void Init()
    {
        storageService = new StorageService();

        LoadAppData();
    }

    void LoadAppData()
    {
        // A reset is honoured only in debug builds. The flag is cleared so a later load in the
        // same session does not reset again.
        var doReset = doResetAppData && Debug.isDebugBuild;

        storageService = new StorageService();

        if (doReset)
        {
            doResetAppData = false;

            appData = new AppData();
            appData.Init();
        }
        else
        {
            appData = storageService.Load<AppData>(AppDataManager.APP_DATA_FILENAME);

            // With no stored data, fresh defaults are used.
            if (appData == null)
            {
                appData = new AppData();
                appData.Init();
            }
        }

        // Order matters: InitVersioning sets sessionType and latestVersionOpened, which
        // ApplyVersioningRules reads.
        InitVersioning();

        ApplyVersioningRules();

        // 0 means no starting level was ever set; the lowest valid level is 1.
        if (appData.initialLevel == 0)
        {
            appData.initialLevel = 1;
        }

        // Every load saves, so the version fields and the level default are persisted.
        this.SaveAppData();
    }

    void InitVersioning()
    {
        var currentVersion = Application.version;

        if (string.IsNullOrEmpty(appData.latestVersionOpened))
        {
            // If no app version, we are here because we are migrating
            // from older version with no 'versioning' capabilities at all.

            // So check if it was already installed before the big update (1.0)
            // by checking the created date. If it was created BEFORE the update
            // it means it was already installed and we have an UPGRADE.

            var isUpgrade = System.Convert.ToDateTime(appData.createdAtString) < (new System.DateTime(2018, 06, 04));

            // If created after, it means it's a first install!

            if (isUpgrade)
            {
                appData.sessionType = SessionType.Upgrade;
            }
            else
            {
                appData.sessionType = SessionType.First;
            }
        }
        else if (appData.latestVersionOpened != currentVersion)
        {
            // But if it's here, it means that we are using
            // the new versioning system in this new version
            // and we already migrated.

            // If, stored app version and build version are different,
            // this is an upgrade (either minor or major).

            appData.sessionType = SessionType.Upgrade;
        }
        else
        {
            // We are either launching a newly installed app
            // or running the game in a previously migrated environment.

            appData.sessionType = SessionType.Standard;
        }

        // Update latest version

        appData.latestVersionOpened = currentVersion;
    }

    void ApplyVersioningRules()
    {
        if (appData.sessionType == SessionType.Upgrade)
        {
            // latestVersionOpened already holds the running version here, so this matches an
            // upgrade into version "1.0".
            if (appData.latestVersionOpened == "1.0")
            {
                // Fix issue with settings not being set to true
                appData.isMusicEnabled = true;
                appData.isSoundEnabled = true;
            }
        }
    }

    public void SaveAppData()
	{
        // Stored as a round-trip UTC string.
        appData.updatedAtString = System.DateTime.UtcNow.ToString("o");

		storageService.Save(appData, APP_DATA_FILENAME);
	}

    #endregion
    #region Global Methods

    public static void Save()
    {
        Current.SaveAppData();
    }

    #endregion
}
