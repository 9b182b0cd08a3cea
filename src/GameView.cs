/*
 * Drives the in-game screen by reacting to EventManager events, which it subscribes in OnEnable
 * and removes in OnDisable: score, level, new-highscore, game-over and purchase events update
 * labels, floating messages, effects and panels. Show resets the panels and then either starts the
 * game through GameManager or chains a how-to-play modal into the control-scheme chooser, whose
 * callback starts the game. Pausing flips GameManager.Current.state in BtnPause_Click, which the
 * pause button, the back button and the app going to the background all reach. Replay and Home
 * hide the game-over panel and then act 0.3 s later through string-based Invoke calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameView : BaseView {

    public GameObject LblCurrentScore;
    public GameObject LblHighScore;
    public GameObject ImgTrophyIcon;
    public GameObject ImgGameOverTrophyIcon;
    public GameObject PanScoreContainer;
    public GameObject LblLevel;
    public GameObject PanFeatureBomb;
    public GameObject PanFeatureSwapNext;
    public GameObject ImgLogo;
    public GameObject PrefabNewHighscoreFX;
    public GameObject PanButtons;
    public GameObject PanGameOver;
    public GameObject PanPaused;
    public GameObject PanChooseControlScheme;
    public GameObject LblGameOverScore;
    public GameObject LblGameOverLabel;
    public GameObject BtnPause;
    public GameObject BtnChangeTheme;
    public GameObject PrefabGameMessage;
	
	/// <summary>
	/// Backgrounding a running game goes through BtnPause_Click, so the state becomes Paused and
	/// the pause panel shows. Coming back (isPaused false) does nothing, so the player returns to
	/// the pause screen.
	/// </summary>
	void OnApplicationPause(bool isPaused) {

		if (isPaused){
			if (GameManager.Current.state == GameState.Running){
				this.BtnPause_Click();
			}
		}
		
	}

    /// <summary>
    /// Back toggles the pause between Running and Paused. In Starting, Ending or Ended it is
    /// ignored.
    /// </summary>
    public override void OnBackPressed(){
        if (GameManager.Current.state == GameState.Running || GameManager.Current.state == GameState.Paused){
            this.BtnPause_Click();
        }
    }

    /// <summary>
    /// The removals in OnDisable must mirror this list. A handler missing there would stay on
    /// EventManager and keep firing on this view while it is disabled.
    /// </summary>
    void OnEnable() {
        EventManager.Current.OnScoreChanged += this.OnScoreChangedHandler;
        EventManager.Current.OnLevelChanged += this.OnLevelChangedHandler;
        EventManager.Current.OnNewHighscore += this.OnNewHighscoreHandler;
        EventManager.Current.OnBeginGameOver += this.OnBeginGameOverHandler;
        EventManager.Current.OnGameOver += this.OnGameOverHandler;
        EventManager.Current.OnAfterPurchaseComplete += this.OnAfterPurchaseCompleteHandler;
    }

    void OnDisable() {
        EventManager.Current.OnScoreChanged -= this.OnScoreChangedHandler;
        EventManager.Current.OnLevelChanged -= this.OnLevelChangedHandler;
        EventManager.Current.OnNewHighscore -= this.OnNewHighscoreHandler;
        EventManager.Current.OnBeginGameOver -= this.OnBeginGameOverHandler;
        EventManager.Current.OnGameOver -= this.OnGameOverHandler;
        EventManager.Current.OnAfterPurchaseComplete -= this.OnAfterPurchaseCompleteHandler;
    }

    /// <summary>
    /// After a purchase, both feature panels refresh with animation.
    /// </summary>
    private void OnAfterPurchaseCompleteHandler(PurchaseCompleteEventArgs e) {
        this.PanFeatureBomb.GetComponent<FeatureBombPanel>().UpdateDisplay(animate: true);
        this.PanFeatureSwapNext.GetComponent<FeatureSwapNextPanel>().UpdateDisplay(animate: true);
    }

    /// <summary>
    /// The label shows ScoreManager's running total rather than anything from the event. The
    /// floating "+N" uses e.CalculatedScore and appears only when e.Score is above zero, and only
    /// then does the milestone check run.
    /// </summary>
    private void OnScoreChangedHandler(ScoreChangedEventArgs e) {
        this.LblCurrentScore.GetComponent<Text>().text = ScoreManager.Current.score.ToString();
        // Show float up gameview
        if (e.Score > 0) {
            string messageString = string.Format("+{0}", e.CalculatedScore);
            this.CreateGameMessage(message: messageString);

            // The coroutine runs on this view, so it stops if the view's GameObject is deactivated
            // before the 1.5 s delay ends.
            StartCoroutine(CheckScoreMilestone(e, 1.5f));            
        }
    }

    /// <summary>
    /// Thresholds are tested from the highest down and only the first match shows, so one call
    /// shows at most one message. For example, a jump from 90 to 1600 shows "AMAZING!" but not
    /// "GREAT!", "GOOD!" or "NOT BAD!".
    /// </summary>
    private IEnumerator CheckScoreMilestone(ScoreChangedEventArgs e, float delay) {
        // The previous score is rebuilt from the total at event time, before the delay. For
        // example, a total of 1020 with CalculatedScore 40 gives 980, which crosses 1000 and shows
        // "GREAT!". Another score change within the delay does not shift either number.
        int currentScore = ScoreManager.Current.score;
        int previousScore = currentScore - e.CalculatedScore;
        yield return new WaitForSeconds(delay);
        // The log prints e.Score values, not the captured totals that the checks below compare.
        Debug.Log(string.Format("check score milestone, {0}, {1}", e.Score, e.Score - e.CalculatedScore));
        if (currentScore >= 5000 && previousScore < 5000) {
            this.CreateGameMessage("GENIUS!");
        } else if (currentScore >= 2000 && previousScore < 2000) {
            this.CreateGameMessage("WOW!");
        } else if (currentScore >= 1500 && previousScore < 1500) {
            this.CreateGameMessage("AMAZING!");
        } else if (currentScore >= 1000 && previousScore < 1000) {
            this.CreateGameMessage("GREAT!");
        } else if (currentScore >= 500 && previousScore < 500) {
            this.CreateGameMessage("GOOD!");
        } else if (currentScore >= 100 && previousScore < 100) {
            this.CreateGameMessage("NOT BAD!");
        }
    }

    private void CreateGameMessage(string message) {
        this.CreateGameMessage(message, null);

    }
    /// <summary>
    /// A null position places the message 4 world units below the player's center block. Otherwise
    /// the given position is used as-is.
    /// </summary>
    private void CreateGameMessage(string message, Vector3? pos) {
        Vector3 messagePos = Vector3.zero;
        if (pos == null){
            messagePos = GameManager.Current.player.centerBlock.transform.position + (Vector3.down * 4);
        } else {
            messagePos = pos.GetValueOrDefault();
        }

        // Each message is a new instance under the canvas; InitWithMessage gives it its position
        // and text.
        GameObject messageObject = GameObject.Instantiate(this.PrefabGameMessage);
        messageObject.transform.SetParent(CanvasManager.Current.canvas.transform);
        messageObject.GetComponent<GameMessage>().InitWithMessage(messagePos, message);
    }

    private void OnLevelChangedHandler(System.EventArgs e) {
        Debug.Log("OnLevelChangedHandler - " + LevelManager.Current.level);
        this.LblLevel.GetComponent<Text>().text = string.Format("Level {0}", LevelManager.Current.level);
        // The animation plays only above level 1 and only while Running. Level 1, or a change
        // while Starting or Paused, updates only the text.
        if (LevelManager.Current.level > 1 && GameManager.Current.state == GameState.Running) {
            this.LblLevel.GetComponent<Animator>().Play("GameViewLblLevelChanged");
        }
    }

    private void OnNewHighscoreHandler(System.EventArgs e) {
        // Play New Highscore sfx
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxNewHighscore);

        // Show the New Highscore effect
        this.ShowNewHighscoreEffectAt(this.ImgTrophyIcon.transform.position);
    }

    /// <summary>
    /// The argument is treated as a screen position and converted to world space before spawning.
    /// </summary>
    private void ShowNewHighscoreEffectAt(Vector3 position) {
        // Get world position from screen position, convert it to z=0
        // to avoid placing instances on another z level
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(position);
        worldPos = new Vector3(worldPos.x, worldPos.y, 0);

        Instantiate(this.PrefabNewHighscoreFX, worldPos, Quaternion.identity);
    }

    private void OnBeginGameOverHandler(System.EventArgs e) {
        // Hide the game
        this.HideGame();
    }

    private void OnGameOverHandler(System.EventArgs e) {
        // Show GameOver
        this.ShowGameOver();
    }

    public override void Show() {
        base.Show();

        // Update HighScore
        this.LblHighScore.GetComponent<Text>().text = AppDataManager.AppData.highscore.ToString();

        // Set panGameOver invisible
        this.PanGameOver.CenterView();
        // Every overlay panel is switched off here so that a replay, which calls Show again,
        // starts from the same blank layout.
        this.PanGameOver.SetActive(false);
        this.PanPaused.SetActive(false);
        this.PanChooseControlScheme.SetActive(false);
        this.PanButtons.SetActive(false);

        // Show some defaults
        this.ShowGame();

        // Start right away if the user has seen how to play and chosen a scheme, otherwise ask first
        if (AppDataManager.AppData.hasAskedToChooseControlScheme && AppDataManager.AppData.hasShownHowToPlay) {
            // Start the game
            GameManager.Current.BeginStartingGame(level: AppDataManager.AppData.initialLevel);
        } else {
            // On first runs, how-to-play comes first and its callback opens the chooser. If
            // how-to-play was already seen, the chooser opens directly. Either way the game starts
            // from the chooser's callback.
            if (AppDataManager.AppData.hasShownHowToPlay) {
                this.ShowChooseControlScheme();
            } else {
                this.ShowHowToPlay();
            }
        }

        // Find every button and panel and update to new theme
        foreach(UseThemeColor go in FindObjectsOfType(typeof(UseThemeColor)))
        {
            go.UpdateColor();
        }
    }

    /// <summary>
    /// BeforeBeginGameStart is raised before anything is hidden. Replay then calls Show, which
    /// resets the panels and starts a new game or re-asks the first-run questions.
    /// </summary>
    public void BtnReplay_Click() {
        EventManager.Current.RaiseBeforeBeginGameStart();

        // Hide panGameOver and change to game start
        this.HideGameOver();

        // Play Button Click Sfx
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);

        // Do this on a delay so the banner can properly show
        this.Invoke("Replay", 0.3f);
    }

    /// <summary>
    /// From Paused, BeginGameOver is raised first, which among others runs this view's HideGame
    /// through its handler. From the game-over screen it goes straight home.
    /// </summary>
    public void BtnHome_Click() {
        if (GameManager.Current.state == GameState.Paused) {
            EventManager.Current.RaiseBeginGameOver();
        }

        // Play Button Click Sfx
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);

        this.HideGameOver();

        // Do this on a delay so the banner can properly show
        this.Invoke("GoHome", 0.3f);
    }

    /// <summary>
    /// ShowPaused runs again only to swap the theme button's sprite for the newly active theme; the
    /// pause panel is already visible.
    /// </summary>
    public void BtnChangeTheme_Click() {
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);
        ThemeManager.Current.ToggleDayNight();
        this.ShowPaused();
    }

    /// <summary>
    /// The pause panel is hidden while the modal is open. The state stays Paused throughout, and
    /// the callback rebuilds the bottom bar for the possibly new scheme before restoring the pause
    /// panel.
    /// </summary>
    public void BtnChangeControls_Click() {
        this.HidePaused();
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);
        CanvasManager.Current.ShowModal("ChooseControlSchemeDialog", delegate {
            // Show game change bottom
            this.ShowGameChangeBottom();
            this.ShowPaused();
        });
    }

    /// <summary>
    /// Paused becomes Running. Any other state, including Starting or Ended, becomes Paused and
    /// shows the pause panel.
    /// </summary>
    public void BtnPause_Click() {        
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);
        if (GameManager.Current.state == GameState.Paused) {
            GameManager.Current.state = GameState.Running;
            this.HidePaused();
        } else {
            GameManager.Current.state = GameState.Paused;
            this.ShowPaused();
        }
    }

    public void ShowGame() {
        // Play animation
        this.PanScoreContainer.GetComponent<Animator>().Play("GameViewScoreContainerShow");
        this.BtnPause.GetComponent<Animator>().Play("GameViewBtnPauseShow");
        this.LblLevel.GetComponent<Animator>().Play("GameViewLblLevelShow");
        this.PanFeatureBomb.GetComponent<Animator>().Play("GameViewFeatureBombShow");
        this.PanFeatureSwapNext.GetComponent<Animator>().Play("GameViewFeatureSwapNextShow");

        // Update UI panels
        this.PanFeatureBomb.GetComponent<FeatureBombPanel>().UpdateDisplay(animate: true);
        this.PanFeatureSwapNext.GetComponent<FeatureSwapNextPanel>().UpdateDisplay(animate: true);

        // Show game change bottom
        this.ShowGameChangeBottom();
    }

    /// <summary>
    /// The Buttons scheme shows the button panel and hides the logo; other schemes do the reverse.
    /// The IsVisible checks avoid calling Show or Hide on a panel already in that state.
    /// </summary>
    public void ShowGameChangeBottom() {
        // Show buttons or logo
        if (AppDataManager.AppData.controlScheme == ControlScheme.Buttons) {
            if (!this.PanButtons.GetComponent<ButtonsPanelScript>().IsVisible()) {
                this.PanButtons.GetComponent<ButtonsPanelScript>().Show();
            }
            this.ImgLogo.SetActive(false);
        } else {
            // Get rid of button panel in case it is anywhere
            if (this.PanButtons.GetComponent<ButtonsPanelScript>().IsVisible()) {
                this.PanButtons.GetComponent<ButtonsPanelScript>().Hide();
            }
            this.ImgLogo.SetActive(true);
        }
    }

    public void HideGame() {
        // Play animation
        this.PanScoreContainer.GetComponent<Animator>().Play("GameViewScoreContainerHide");
        this.BtnPause.GetComponent<Animator>().Play("GameViewBtnPauseHide");
        this.LblLevel.GetComponent<Animator>().Play("GameViewLblLevelHide");
        this.PanFeatureBomb.GetComponent<Animator>().Play("GameViewFeatureBombHide");
        this.PanFeatureSwapNext.GetComponent<Animator>().Play("GameViewFeatureSwapNextHide");

        // Hide game change bottom
        this.HideGameChangeBottom();
    }

    /// <summary>
    /// Hides whichever element the current scheme shows: the button panel for Buttons, the logo
    /// otherwise.
    /// </summary>
    public void HideGameChangeBottom() {
        // Hide buttons or logo
        if (AppDataManager.AppData.controlScheme == ControlScheme.Buttons) {
            this.PanButtons.GetComponent<ButtonsPanelScript>().Hide();
        } else {
            this.ImgLogo.SetActive(false);
        }
    }

    public void ShowPaused() {
        // Show pause area
        this.PanPaused.SetActive(true);

        // Update sprite for btn change theme sprite
        Sprite themeSprite = null;
        // The moon sprite is shown while a theme whose name contains the day name is active; any
        // other theme gets the sun.
        if (ThemeManager.Current.currentTheme.name.Contains(ThemeManager.DAY_THEME_NAME)) {
            themeSprite = Settings.Current.spriteMoon;
        } else {
            themeSprite = Settings.Current.spriteSun;
        }
        this.BtnChangeTheme.transform.Find("Image").GetComponent<Image>().sprite = themeSprite;
    }

    public void HidePaused() {
        // Hide pause area
        this.PanPaused.SetActive(false);
    }

    /// <summary>
    /// Closing the how-to-play modal opens the control-scheme chooser, which chains the first-run
    /// flow.
    /// </summary>
    public void ShowHowToPlay() {
        CanvasManager.Current.ShowModal("HowToPlayDialog", delegate {
            this.ShowChooseControlScheme();
        });
    }

    public void ShowChooseControlScheme() {
        // Once a scheme is chosen, the bottom bar is built for it before the game starts at the
        // saved initial level.
        this.PanChooseControlScheme.GetComponent<ChooseControlSchemeScript>().Show(callback: delegate {
            // Show game change bottom
            this.ShowGameChangeBottom();

            // Start the game
            GameManager.Current.BeginStartingGame(level: AppDataManager.AppData.initialLevel);
        });
    }

    public void ShowGameOver() {
        // Show panGameOver
        this.PanGameOver.SetActive(true);

        // Update labels on panGameOver
        this.LblGameOverLabel.GetComponent<Text>().text = ScoreManager.Current.hasAchievedNewHighscore ?
            "NEW HIGHSCORE!" : "YOU SCORED";

        // Update score count
        this.LblGameOverScore.GetComponent<CountTo>().BeginCount(ScoreManager.Current.score);

        // Show new highscore FX
        if (ScoreManager.Current.hasAchievedNewHighscore) {
            // Play New Highscore sfx
            AudioManager.Current.PlaySfx(AudioManager.Current.sfxNewHighscore);

            // A new highscore spawns the effect at the game-over panel's trophy, not the header
            // trophy used during play.
            this.ShowNewHighscoreEffectAt(this.ImgGameOverTrophyIcon.transform.position);
        }
    }

    public void HideGameOver() {
        // Play animations
        this.PanGameOver.GetComponent<Animator>().Play("GameViewGameOverPanelHide");

        // The panel is only animated out here, not deactivated; Show deactivates it on the next
        // run.
        this.LblGameOverScore.GetComponent<CountTo>().BeginCount(ScoreManager.Current.score);
    }

    /// <summary>
    /// Reached only through Invoke("GoHome"), so renaming it silently breaks the Home button.
    /// </summary>
    private void GoHome() {
        this.canvasManager.GoHome();
    }

    /// <summary>
    /// Reached only through Invoke("Replay"), so renaming it silently breaks the Replay button.
    /// </summary>
    private void Replay() {
        this.Show();
    }
}
