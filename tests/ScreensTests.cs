/*
 * Drives the game's menus, dialogs and in-game panels through Session commands and checks what
 * `show` prints, the saved AppData, the GameManager state and live UI objects. Each test opens a
 * Session on a new temporary data folder. Many tests seed AppDataManager.AppData, save it, and
 * call Restart so that a new Game starts from those values. Started and Session.StartGame take a
 * first start through the leaderboards question, the three how-to-play steps and the scheme choice
 * to a running game, and EndGame runs that game out. State is read through singletons such as
 * GameManager.Current and CanvasManager.Current.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreensTests {
    /// <summary>
    /// The game screen is the third entry of CanvasManager's views; the cast throws if that entry
    /// is not a GameView.
    /// </summary>
    static GameView View => (GameView)CanvasManager.Current.views[2];

    /// <summary>
    /// Returns a debug session already in a running game with the given scheme; the caller owns it
    /// and disposes it with using.
    /// </summary>
    static Session Started(string scheme = "Buttons") {
        var s = new Session(debug: true);
        s.StartGame(scheme);
        return s;
    }

    static void EndGame(Session s) {
        // Drops the spawner's first shape at column 0 from the top row, as Session.Drop does, so
        // the board keeps filling until the game can end.
        s.Drop(0, 0);
        // Waits in 0.1 s steps, at most 150 of them (15 s of game time), and stops as soon as the
        // state reads Ended; it asserts nothing, so a game that never ends only fails in the
        // caller's checks.
        for (int i = 0; i < 150 && GameManager.Current.state != GameState.Ended; i++) s.Run("wait 0.1");
    }

    [Fact]
    public void FirstStartShowsSavedHighscoreAndAsksForLeaderboardsOnce() {
        using var s = new Session();
        // Saved before Restart, so the new Game on the same data folder starts with a highscore of
        // 120 and shows it on the home screen.
        AppDataManager.AppData.highscore = 120;
        AppDataManager.Save();
        s.Restart();
        string show = s.Run("show");
        Assert.Contains("LblHighScore: 120", show);
        Assert.Contains("modal: ActivateLeaderboardsDialog", show);
        // Yes is saved, so after the next Restart the flag is true and no modal line is printed.
        s.Run("click ActivateLeaderboardsDialog BtnYes_Click");
        s.Restart();
        Assert.True(AppDataManager.AppData.doesWantLeaderboards);
        Assert.DoesNotContain("modal:", s.Run("show"));
    }

    [Fact]
    public void LevelPickerAppearsOnceLevelTwoIsReachedAndSavesTheChoice() {
        using var s = new Session();
        s.Run("click ActivateLeaderboardsDialog BtnNo_Click");
        // With the default highest level the level picker is absent from the home screen.
        Assert.DoesNotContain("LblLevel", s.Run("show"));
        AppDataManager.AppData.highestLevel = 2;
        AppDataManager.Save();
        s.Restart();
        Assert.Contains("LblLevel: Level 1", s.Run("show"));
        // One step right moves the picker from Level 1 to Level 2, and the choice is stored as
        // initialLevel across a restart.
        Assert.Contains("LblLevel: Level 2", s.Run("click PanInitialLevel BtnNextLevel_Click", "show"));
        s.Restart();
        Assert.Equal(2, AppDataManager.AppData.initialLevel);
    }

    [Theory]
    [InlineData(1, "BtnPreviousLevel")]
    [InlineData(3, "BtnNextLevel")]
    public void LevelPickerArrowsStopAtOneAndTheHighestLevel(int level, string button) {
        using var s = new Session();
        AppDataManager.AppData.highestLevel = 3;
        AppDataManager.AppData.initialLevel = level;
        AppDataManager.Save();
        s.Restart();
        s.Run($"click PanInitialLevel {button}_Click");
        Assert.Equal(level, AppDataManager.AppData.initialLevel);
        var arrow = CanvasManager.Current.homeView.transform.Find("PanInitialLevel").Find(button).GetComponentInChildren<UseThemeColor>();
        Assert.Equal(ThemeColor.White, arrow.themeColor);
    }

    [Fact]
    public void FirstStartTeachesThenAsksTheSchemeThenStartsAtTheChosenLevel() {
        using var s = new Session();
        // Both levels are set in memory only, not saved, and the game started later must begin at
        // level 2.
        AppDataManager.AppData.highestLevel = AppDataManager.AppData.initialLevel = 2;
        s.Run("click ActivateLeaderboardsDialog BtnNo_Click", "click MainMenuView BtnStartGame_Click", "wait 0.5");
        // The how-to-play dialog has three steps; each shows its own LblStepN label and is
        // advanced by Next.
        for (int step = 1; step <= 3; step++) {
            string show = s.Run("show");
            Assert.Contains("modal: HowToPlayDialog", show);
            Assert.Contains($"LblStep{step}: ", show);
            s.Run("click HowToPlayDialog BtnNext_Click");
        }
        Assert.Contains("modal: PanChooseControlScheme", s.Run("show"));
        // While the scheme question is open the game has not started, and the state still reads
        // Ended.
        Assert.Equal(GameState.Ended, GameManager.Current.state);
        s.Run("click PanChooseControlScheme BtnTaps_Click", "wait 1");
        Assert.Equal(GameState.Running, GameManager.Current.state);
        Assert.Equal(2, LevelManager.Current.level);
        Assert.Equal(ControlScheme.Taps, AppDataManager.AppData.controlScheme);
    }

    [Theory]
    [InlineData(false, false, "modal: HowToPlayDialog")]
    [InlineData(true, false, "modal: PanChooseControlScheme")]
    [InlineData(true, true, null)]
    public void StartAsksOnlyWhatWasNotYetDoneAndLaterStartsGoStraightIn(bool shown, bool asked, string expected) {
        using var s = new Session();
        AppDataManager.AppData.hasShownHowToPlay = shown;
        AppDataManager.AppData.hasAskedToChooseControlScheme = asked;
        string show = s.Run("click ActivateLeaderboardsDialog BtnNo_Click", "click MainMenuView BtnStartGame_Click", "wait 0.5", "show");
        // FirstOrDefault gives null when no modal line is printed, which matches the null expected
        // in the third case.
        Assert.Equal(expected, show.Split('\n').FirstOrDefault(l => l.StartsWith("modal:"))?.Trim());
        Assert.Equal(asked ? GameState.Starting : GameState.Ended, GameManager.Current.state);
    }

    [Fact]
    public void ButtonsSchemeShowsPanelThatMovesAndTurnsAndLabelsAndMessagesFollowTheScore() {
        using var s = new Session(debug: true);
        AppDataManager.AppData.highestLevel = AppDataManager.AppData.initialLevel = 2;
        s.StartGame("Buttons");
        Assert.True(View.PanButtons.activeSelf);
        Assert.False(View.ImgLogo.activeSelf);
        // Ring1 fills the eight cells around the player's centre. Down then completes the ring for
        // 160 at level 2, twice the 80 the same ring gives at level 1 in the game-over test.
        s.Place(Session.Ring1);
        string show = s.Run("wait 0.1", "click PanButtons BtnDown_Click", "wait 0.8", "show");
        Assert.Contains("LblCurrentScore: 160", show);
        Assert.Contains("LblLevel: Level 2", show);
        Assert.Contains("GameMessage(Clone): +160", show);
        // 1.5 s later the +160 message has been replaced by the rating message, and 1.5 s after
        // that no GameMessage clone is left.
        show = s.Run("wait 1.5", "show");
        Assert.Contains("GameMessage(Clone): NOT BAD!", show);
        Assert.DoesNotContain("+160", show);
        Assert.DoesNotContain("GameMessage", s.Run("wait 1.5", "show"));
        // A single block one cell below the centre, which the following moves work against.
        s.Place(0, -1);
        s.Run("wait 0.1", "click PanButtons BtnDown_Click", "wait 0.5", "click PanButtons BtnTurn_Click", "click PanButtons BtnLeft_Click",
            "click PanButtons BtnRight_Click", "click PanButtons BtnUp_Click");
        // Grid returns rows top first with trailing spaces trimmed, so row 3 must read exactly
        // this after down, turn, left, right and up.
        Assert.Equal("...P@....", s.Grid()[3]);
    }

    [Theory]
    [InlineData("Taps", "touch 4 6")]
    [InlineData("Swipes", "swipe 4 4 4 7")]
    public void TapsAndSwipesShowTheLogoAndMoveThePlayer(string scheme, string input) {
        using var s = Started(scheme);
        Assert.True(View.ImgLogo.activeSelf);
        Assert.False(View.PanButtons.activeSelf);
        s.Run(input);
        Assert.Equal("....@....", s.Grid()[3]);
    }

    [Fact]
    public void PauseByButtonBackKeyAndBackgroundAndChangeThemeAndControlsWhilePaused() {
        using var s = Started();
        // Each way to pause is checked in turn and then resumed with Escape. A left click while
        // paused must leave the player in row 4.
        foreach (string pause in new[] { "click GameView BtnPause_Click", "key Escape", "background" }) {
            s.Run(pause);
            Assert.Equal(GameState.Paused, GameManager.Current.state);
            Assert.True(View.PanPaused.activeSelf);
            s.Run("click PanButtons BtnLeft_Click");
            Assert.Equal("....@....", s.Grid()[4]);
            s.Run("key Escape");
            Assert.Equal(GameState.Running, GameManager.Current.state);
            Assert.False(View.PanPaused.activeSelf);
        }
        // Escape pauses again, so the theme switch happens while paused; the theme button's image
        // becomes the Sun sprite.
        s.Run("key Escape", "click GameView BtnChangeTheme_Click");
        Assert.Equal("Sun", View.BtnChangeTheme.transform.Find("Image").GetComponent<Image>().sprite.name);
        // After Escape the scheme dialog is still the modal and the pause panel is hidden.
        // Choosing Swipes brings the pause panel back with the logo, and the state stays Paused.
        string show = s.Run("click GameView BtnChangeControls_Click", "key Escape", "show");
        Assert.Contains("modal: ChooseControlSchemeDialog", show);
        Assert.False(View.PanPaused.activeSelf);
        s.Run("click ChooseControlSchemeDialog BtnSwipes_Click");
        Assert.True(View.PanPaused.activeSelf);
        Assert.True(View.ImgLogo.activeSelf);
        Assert.Equal(GameState.Paused, GameManager.Current.state);
        s.Run("click GameView BtnHome_Click", "wait 1");
        Assert.Equal("MainMenuView", CanvasManager.Current.currentView.name);
    }

    [Fact]
    public void BackKeyAndBackgroundPauseOnlyWhileRunningOrPaused() {
        using var s = new Session();
        s.Run("click ActivateLeaderboardsDialog BtnNo_Click");
        // Both first-start flags are set in memory, so Start goes straight into the start without
        // dialogs.
        AppDataManager.AppData.hasShownHowToPlay = AppDataManager.AppData.hasAskedToChooseControlScheme = true;
        // Escape 0.4 s into the start leaves the state Starting; once Running, Background after a
        // Pause click keeps it Paused.
        s.Run("click MainMenuView BtnStartGame_Click", "wait 0.4", "key Escape");
        Assert.Equal(GameState.Starting, GameManager.Current.state);
        s.Run("wait 1", "click GameView BtnPause_Click", "background");
        Assert.Equal(GameState.Paused, GameManager.Current.state);
    }

    [Fact]
    public void GameOverCountsTheNewHighscoreAndReplayAndHomeWork() {
        using var s = Started();
        // On a fresh save the ring scores 80 at level 1, which beats the stored 0.
        s.Place(Session.Ring1);
        s.Run("wait 0.1", "click PanButtons BtnDown_Click", "wait 2");
        EndGame(s);
        string show = s.Run("show");
        Assert.Contains("LblGameOverLabel: NEW HIGHSCORE!", show);
        // Substring(18) skips "LblGameOverScore: ", which is 18 characters, so the shown number is
        // still counting up below 80; one second later it reads 80.
        Assert.True(int.Parse(show.Split('\n').First(l => l.StartsWith("LblGameOverScore")).Substring(18)) < 80);
        Assert.Contains("LblGameOverScore: 80", s.Run("wait 1", "show"));
        // The highscore effect is found by its clone name among every Transform in the scene.
        Assert.Contains(Object.FindObjectsOfType(typeof(Transform)), t => t.name == "NewHighscoreFX(Clone)");
        s.Run("click GameView BtnReplay_Click", "wait 1.5");
        Assert.Equal(GameState.Running, GameManager.Current.state);
        Assert.False(View.PanGameOver.activeSelf);
        // The replayed game ends without beating 80, so the label reads YOU SCORED and home keeps
        // the highscore of 80.
        EndGame(s);
        Assert.Contains("LblGameOverLabel: YOU SCORED", s.Run("show"));
        s.Run("click GameView BtnHome_Click", "wait 1");
        Assert.Contains("LblHighScore: 80", s.Run("show"));
        Assert.Equal("MainMenuView", CanvasManager.Current.currentView.name);
    }

    [Fact]
    public void SettingsToggleAndSaveAndTakeEffectAndGoHome() {
        using var s = new Session();
        // The music source is taken before the toggles so the test can check that this same source
        // stops.
        AudioSource music = AudioManager.Current.transform.Find("MusicSource").GetComponent<AudioSource>();
        string show = s.Run("click ActivateLeaderboardsDialog BtnNo_Click", "click MainMenuView BtnSettings_Click", "show");
        Assert.Contains("LblMusicState: On", show);
        Assert.Contains("LblSoundState: On", show);
        Assert.Contains("LblLeaderboardState: Off", show);
        Assert.Contains("LblVersionState: App Version " + Application.version, show);
        Assert.True(music.isPlaying);
        // Each toggle flips its own setting: music and sound go Off and leaderboards go On.
        show = s.Run("click SettingsView BtnToggleMusicState_Click", "click SettingsView BtnToggleSoundState_Click",
            "click SettingsView BtnToggleLeaderboardState_Click", "wait 1", "show");
        Assert.Contains("LblMusicState: Off", show);
        Assert.Contains("LblSoundState: Off", show);
        Assert.Contains("LblLeaderboardState: On", show);
        Assert.False(music.isPlaying);
        // With sound and music off, changing the theme plays no AudioSource under AudioManager.
        // The settings screen is views[1], and its theme image turns to Sun.
        s.Run("wait 1", "click SettingsView BtnChangeTheme_Click");
        Assert.DoesNotContain(AudioManager.Current.GetComponentsInChildren<AudioSource>(), a => a.isPlaying);
        Assert.Equal("Sun", CanvasManager.Current.views[1].transform.Find("BtnChangeTheme").Find("Image").GetComponent<Image>().sprite.name);
        Assert.Contains("modal: ChooseControlSchemeDialog", s.Run("click SettingsView BtnChangeControlScheme_Click", "show"));
        // Escape after choosing Swipes returns from settings to the main menu.
        s.Run("click ChooseControlSchemeDialog BtnSwipes_Click", "key Escape");
        Assert.Equal("MainMenuView", CanvasManager.Current.currentView.name);
        s.Restart();
        // All four settings choices survived the restart from the saved data.
        Assert.Equal((false, false, true, ControlScheme.Swipes), (AppDataManager.AppData.isMusicEnabled, AppDataManager.AppData.isSoundEnabled,
            AppDataManager.AppData.doesWantLeaderboards, AppDataManager.AppData.controlScheme));
        // Music and sound are turned back on before Start, so music is playing once the game view
        // is shown.
        s.Run("click MainMenuView BtnSettings_Click", "click SettingsView BtnToggleMusicState_Click", "click SettingsView BtnToggleSoundState_Click",
            "key Escape", "click MainMenuView BtnStartGame_Click", "wait 1");
        Assert.True(AudioManager.Current.transform.Find("MusicSource").GetComponent<AudioSource>().isPlaying);
        Assert.Equal("GameView", CanvasManager.Current.currentView.name);
    }

    [Fact]
    public void AboutOpensFromHomeAndGoesBack() {
        using var s = new Session();
        s.Run("click ActivateLeaderboardsDialog BtnNo_Click", "click MainMenuView BtnDormedexGames_Click");
        Assert.Contains("LblAbout: ", s.Run("show"));
        Assert.Equal("AboutView", CanvasManager.Current.currentView.name);
        // Back within the menu's fade-out time.
        string show = s.Run("key Escape", "wait 1", "show");
        Assert.Equal("MainMenuView", CanvasManager.Current.currentView.name);
        Assert.DoesNotContain("LblAbout", show);
        // A fresh data folder shows a highscore of 0.
        Assert.Contains("LblHighScore: 0", show);
    }

    [Fact]
    public void DayNightThemeRecoloursTheScreen() {
        using var s = Started();
        Text score = View.LblCurrentScore.GetComponent<Text>();
        SpriteRenderer center = GameManager.Current.player.centerBlock.GetComponent<SpriteRenderer>();
        // The day theme draws the score text black.
        Assert.Equal(new Color(0, 0, 0), score.color);
        // Changing the theme while paused turns the score text and the player's centre block
        // white, and the home screen's highscore label is white after returning home.
        s.Run("click GameView BtnPause_Click", "click GameView BtnChangeTheme_Click");
        Assert.Equal(new Color(1, 1, 1), score.color);
        Assert.Equal(new Color(1, 1, 1), center.color);
        s.Run("click GameView BtnHome_Click", "wait 1");
        Assert.Equal(new Color(1, 1, 1), CanvasManager.Current.homeView.GetComponent<MainMenuView>().LblHighScore.GetComponent<Text>().color);
    }
}
