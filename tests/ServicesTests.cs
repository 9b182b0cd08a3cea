/*
 * Checks the store, leaderboards, ads and analytics through the lines they print (Store:, Social:,
 * Ads:, Analytics:, Leaderboard) and through saved AppData. Purchases go through Store.Current.
 * WithPaidStore swaps in PaidStore for one body and restores the earlier store in finally. BuyAll
 * and EndGame are command sequences for Session.Run, and LastBanner picks the newest banner state
 * from printed output. Timing checks use the wait command to move game time past the 2 s setup
 * delays.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine.Purchasing;
using Xunit;

public class ServicesTests {
    /// <summary>
    /// The first entry alone opens the store, so the first test splits the sequence with Take(1)
    /// and Skip(1) to check that the dialog is open in between.
    /// </summary>
    static readonly string[] BuyAll = { "click MainMenuView BtnStore_Click", "click StoreDialog BtnRemoveAds_Click",
        "click StoreDialog BtnMoreBombs_Click", "click StoreDialog BtnMoreSwapBlocks_Click", "click StoreDialog BtnClose_Click" };

    /// <summary>Leaves a running game for home and waits out the game over.</summary>
    static readonly string[] EndGame = { "click GameView BtnPause_Click", "click GameView BtnHome_Click", "wait 3" };

    /// <summary>
    /// Answers every purchase at once as paid, for the same product id.
    /// </summary>
    class PaidStore : Store {
        public override void Purchase(string productId, Action<string, bool> onAnswer) => onAnswer(productId, true);
    }

    /// <summary>Runs the body with a store that answers paid, then puts the unpaid one back.</summary>
    static void WithPaidStore(Action body) {
        // The store in place is kept so finally can put it back even when an assertion in the body
        // throws, and later tests see the unpaid store again.
        Store unpaid = Store.Current;
        Store.Current = new PaidStore();
        try {
            body();
        } finally {
            Store.Current = unpaid;
        }
    }

    /// <summary>
    /// Last throws when no banner line was printed, so callers must have waited past the banner
    /// setup.
    /// </summary>
    static string LastBanner(string output) => output.Split('\n').Last(l => l.StartsWith("Ads: banner")).Trim();

    [Fact]
    public void StoreOpensFromHomeAsksForEachProductAndUnpaidChangesNothing() {
        using var s = new Session();
        Assert.Contains("modal: StoreDialog", s.Run(BuyAll.Take(1).Append("show").ToArray()));
        string bought = s.Run(BuyAll.Skip(1).Append("show").ToArray());
        Assert.Equal(new[] { "Store: remove_ads not paid", "Store: more_bombs not paid", "Store: more_swap_blocks not paid" },
            bought.Split('\n').Where(l => l.StartsWith("Store:")));
        Assert.Contains("view: MainMenuView", bought);
        Assert.DoesNotContain("modal: StoreDialog", bought);
        // Unpaid answers leave ads on and the bomb and swap counts at their starting 3.
        Assert.Equal((0, 3, 3), (AppDataManager.AppData.hasRemovedAds, AppDataManager.AppData.numBomb, AppDataManager.AppData.numChangeNext));
    }

    [Fact]
    public void LeaderboardsSignInAfterTwoSecondsShowTheBoardGetNewHighscoresAndSignOutWhenOff() {
        using var s = new Session(debug: true);
        s.StartGame();
        s.Run("click GameView BtnPause_Click", "click GameView BtnHome_Click", "wait 1", "click MainMenuView BtnLeaderboards_Click");
        Assert.Contains("modal: ActivateLeaderboardsDialog", s.Run("show"));
        s.Run("click ActivateLeaderboardsDialog BtnYes_Click");
        // A new platform instance is set before the restart so the sign-in is seen from a
        // signed-out start: not yet at 1.9 s, and done after 2.1 s.
        PlayGamesPlatform.Instance = new PlayGamesPlatform();
        s.Restart(debug: true);
        s.Run("wait 1.9");
        Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());
        s.Run("wait 0.2", "click MainMenuView BtnStartGame_Click", "wait 1");
        Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
        s.Place(Session.Ring1);
        string shown = s.Run("key DownArrow", "wait 2", "click GameView BtnPause_Click", "click GameView BtnHome_Click", "wait 1",
            "click MainMenuView BtnLeaderboards_Click");
        // The ring scores 80, and opening the leaderboards prints that score under the high-scores
        // board id.
        Assert.Contains("Leaderboard " + GPGSIds.leaderboard_high_scores + ": 80", shown);
        // Turning leaderboards off in settings signs out.
        s.Run("click MainMenuView BtnSettings_Click", "click SettingsView BtnToggleLeaderboardState_Click");
        Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());
    }

    [Fact]
    public void EditorBoardOpensThePromptAndGameCenterReportsOnlyWhileSignedIn() {
        using var s = new Session();
        var editor = new UnityEditorLeaderboardManager();
        editor.Login();
        Assert.True(editor.IsLoggedIn());
        editor.ShowLeaderBoard(editor.GetLeaderBoardId(LeaderboardManager.LEADERBOARD_HIGH_SCORE));
        string shown = s.Run("show");
        Assert.Contains("modal: PromptDialog", shown);
        Assert.Contains("LblTitle: Global Leaderboard\nLblMessage: Mock unity leaderboard", shown);
        var gameCenter = new GameCenterService();
        string board = gameCenter.GetLeaderBoardId(LeaderboardManager.LEADERBOARD_HIGH_SCORE);
        // Reported before Login, so it must not be printed; the trailing space in "score 5 " keeps
        // scores such as 50 from matching.
        gameCenter.AddScoreToLeaderBoard(board, 5);
        gameCenter.Login();
        Assert.True(gameCenter.IsLoggedIn());
        gameCenter.AddScoreToLeaderBoard(board, 80);
        Assert.DoesNotContain("score 5 ", s.Output);
        Assert.Contains("Social: score 80 reported to " + board, s.Output);
    }

    [Fact]
    public void BannerIsSetUpAfterTwoSecondsAndInterstitialLoadsAtStartAndShowsAtGameOver() {
        using var s = new Session();
        // With dpi at 60 the printed banner size is 1080 x 150.
        UnityEngine.Screen.dpi = 60;
        Assert.DoesNotContain("Ads:", s.Run("wait 1.9"));
        string setUp = s.Run("wait 0.2");
        Assert.Equal("Ads: banner shown", LastBanner(setUp));
        Assert.Contains("Adsize Size 1080 x 150", setUp);
        s.StartGame();
        Assert.Contains("Ads: interstitial shown", s.Run(EndGame));
        // The second game ends soon after the first interstitial, well within the wait the next
        // test checks, so nothing loads or shows.
        string again = s.Run("click MainMenuView BtnStartGame_Click", "wait 1") + s.Run(EndGame);
        Assert.DoesNotContain("Ads: interstitial", again);
        Assert.DoesNotContain("Exception", again);
        s.Restart();
        // The load time is saved and is read back after the restart.
        Assert.NotNull(AppDataManager.AppData.lastInterstitialAtString);
    }

    [Theory]
    [InlineData(60, false)]
    [InlineData(100, true)]
    public void InterstitialLoadsOnlyNinetySecondsAfterTheLastLoad(int secondsAgo, bool loads) {
        using var s = new Session();
        // The time is stored in UTC in round-trip "o" form. A time 60 s ago is too recent for a
        // load, while 100 s ago allows one, and that load overwrites the stored time.
        string last = DateTime.UtcNow.AddSeconds(-secondsAgo).ToString("o");
        AppDataManager.AppData.lastInterstitialAtString = last;
        s.StartGame();
        Assert.Equal(loads, s.Run(EndGame).Contains("Ads: interstitial shown"));
        Assert.Equal(loads, AppDataManager.AppData.lastInterstitialAtString != last);
    }

    [Theory]
    [InlineData(1, "", false)]
    [InlineData(0, "Buttons", false)]
    [InlineData(0, "About", false)]
    [InlineData(0, "Taps", true)]
    public void BannerIsHiddenWithRemovedAdsOnButtonsGameAndAboutAndShownElsewhere(int removedAds, string where, bool shown) {
        using var s = new Session();
        AppDataManager.AppData.hasRemovedAds = removedAds;
        if (where == "About") s.Run("click ActivateLeaderboardsDialog BtnNo_Click", "click MainMenuView BtnDormedexGames_Click");
        else if (where != "") s.StartGame(where);
        s.Run("wait 2.1");
        Assert.Equal(shown ? "Ads: banner shown" : "Ads: banner hidden", LastBanner(s.Output));
        Assert.Equal(shown, CanvasManager.Current.adContainer.activeSelf);
    }

    [Fact]
    public void GameEventsAreLoggedWithTheirParameters() {
        using var s = new Session(debug: true);
        s.StartGame("Taps");
        // A 2 s level change lets the 2 s wait reach level 2 before the bomb is used.
        Settings.Current.secondsBetweenLevelChange = 2;
        // Ring1 plus one more block two cells below the centre; the bomb touch then reports one
        // destroyed block.
        s.Place(Session.Ring1.Concat(new[] { 0, -2 }).ToArray());
        s.Run("key DownArrow", "wait 2", "click PanFeatureBomb BtnBomb_Click", "touch 4 3", "wait 1", "click PanFeatureSwapNext BtnSwapNext_Click",
            "click GameView BtnPause_Click", "click GameView BtnHome_Click", "wait 3");
        // The first Analytics line is skipped. The swap-next line at index 5 is checked by its
        // start only and then removed, so the rest can be compared in order.
        var logged = s.Output.Split('\n').Where(l => l.StartsWith("Analytics:")).Skip(1).ToList();
        Assert.StartsWith("Analytics: event_feature_swap_next previous_block=Group", logged[5]);
        logged.RemoveAt(5);
        Assert.Equal(new[] {
            "Analytics: screen GameView class=GameView", "Analytics: event_control_scheme_changed control_scheme=Taps",
            "Analytics: level_start level_name=1", "Analytics: level_up level=2", "Analytics: event_feature_bomb num_block_destroyed=1",
            "Analytics: post_score score=80 level=2", "Analytics: level_end level_name=2 success=N/A", "Analytics: screen MainMenuView class=MainMenuView",
        }, logged);
    }

    [Fact]
    public void AnInterstitialLoadedBeforeAdsAreRemovedIsNotShown() {
        WithPaidStore(() => {
            using var s = new Session();
            s.StartGame();
            // Ads are removed after the game has started, when the interstitial may already be
            // loaded, and it still must not show at game over.
            IAPManager.BuyProductID(IAPManager.kProductIDRemoveAds);
            Assert.DoesNotContain("Ads: interstitial shown", s.Run(EndGame));
        });
    }

    [Fact]
    public void PaidPurchasesRemoveAdsForGoodAndAddTwentyFiveBombsAndSwaps() {
        WithPaidStore(() => {
            using var s = new Session();
            // The wait 2 lets the banner set up first; the paid removal then leaves it hidden.
            Assert.Equal("Ads: banner hidden", LastBanner(s.Run(BuyAll.Prepend("wait 2").ToArray())));
            s.Restart();
            // Each paid pack adds 25 to the starting 3, giving 28; removed ads is stored as 1.
            Assert.Equal((1, 28, 28), (AppDataManager.AppData.hasRemovedAds, AppDataManager.AppData.numBomb, AppDataManager.AppData.numChangeNext));
            s.StartGame("Taps");
            string shown = s.Run("wait 2", "show");
            // The bomb panel and the swap panel each show a count of 28.
            Assert.Equal(2, shown.Split('\n').Count(l => l == "LblCount: 28"));
            Assert.Equal("Ads: banner hidden", LastBanner(shown));
            // With ads removed before any game, no interstitial load time was ever stored.
            Assert.Null(AppDataManager.AppData.lastInterstitialAtString);
        });
    }
}
