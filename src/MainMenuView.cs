using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using GooglePlayGames.BasicApi;

/// <summary>
/// Main menu. It fades in on Show and fades out before it deactivates in Hide.
/// </summary>
public class MainMenuView : BaseView {

	// -------------------------------------------
	// PUBLIC MEMBERS
	// -------------------------------------------
	public GameObject LblHighScore;
    public GameObject PanInitialLevel;

	// -------------------------------------------
	// EVENT AND MONOBEHAVIOUR METHOD IMPLEMENTATIONS
	// -------------------------------------------
	void OnEnable() {
	}

	void OnDisable() {
	}

	// -------------------------------------------
	// UI EVENT IMPLEMENTATIONS
	// -------------------------------------------
	public void BtnStartGame_Click() {
		EventManager.Current.RaiseBeforeBeginGameStart ();

		this.Hide();

        // Play Button Click Sfx
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);

		// The game view opens only after the menu's fade-out time. ShowGameView is called by name
		// through Invoke, and a missing Fading component throws here.
		this.Invoke ("ShowGameView", this.GetComponent<Fading>().fadeTime);
	}

    public void BtnSettings_Click() {
        // Hide Main Menu
        this.Hide();

        // Play Button Click Sfx
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);

        // Show Settings View
        this.canvasManager.ShowView("SettingsView");
    }

    public void BtnLeaderboards_Click() {
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);
        // When leaderboards are turned off, the opt-in dialog is shown instead and nothing is
        // opened.
        if (!AppDataManager.AppData.doesWantLeaderboards) {
            CanvasManager.Current.ShowModal("ActivateLeaderboardsDialog");
            return;
        }

        // Show Highscores leaderboard
        LeaderboardManager.Current.ShowHighScoresLeaderboard ();
    }

    public void BtnStore_Click() {
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);
        CanvasManager.Current.ShowModal("StoreDialog");
    }

    public void BtnDormedexGames_Click() {
        // Hide Main Menu
        this.Hide();

        // Play Button Click Sfx
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);

        // Show About View
        this.canvasManager.ShowView("AboutView");
    }

	// -------------------------------------------
	// METHODS
	// -------------------------------------------
    private void ShowGameView() {
        this.canvasManager.ShowView("GameView");
    }

    public override void Show() {
        // A Hide within the fade time must not deactivate the menu shown again.
        this.CancelInvoke("SetInactive");
        base.Show();

        // Update Highscore
        this.LblHighScore.GetComponent<Text>().text = AppDataManager.AppData.highscore.ToString();

        // Update initial level
        this.PanInitialLevel.GetComponent<InitialLevelScript>().UpdateDisplay();

        // Fade in if there is a fading component
        Fading fading = this.GetComponent<Fading>();
        // Fading is optional. A missing component tests false.
        if (fading){
            fading.BeginFadeIn();
        }

        // Find every button and panel and update to new theme
        foreach(UseThemeColor go in FindObjectsOfType(typeof(UseThemeColor)))
        {
            go.UpdateColor ();
        }

        // Check if they have asked yet
        if (!AppDataManager.AppData.hasAskedToEnableLeaderboards) {
            CanvasManager.Current.ShowModal("ActivateLeaderboardsDialog");
        }
    }

    public override void Hide() {
        // Hiding an already inactive menu does nothing. With Fading, deactivation waits fadeTime
        // seconds, and SetInactive is called by name.
        if (this.gameObject.activeSelf) {
            Fading fading = this.GetComponent<Fading>();
            if (fading){
                float fadeTime = fading.fadeTime;
                fading.BeginFadeOut();
                this.Invoke("SetInactive", fadeTime);
            } else {
                this.SetInactive();
            }
        }
    }

	private void StartGame() {
		this.canvasManager.ShowView("GameView");
	}

	private float GetFadeTime() {
		return this.GetComponent<Fading> ().fadeTime;
	}
}
