using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using GooglePlayGames.BasicApi;

/// <summary>
/// Settings screen. Each toggle flips a flag, saves at once, and refreshes its On/Off label.
/// </summary>
public class SettingsView : BaseView {

	// -------------------------------------------
	// PUBLIC MEMBERS
	// -------------------------------------------
	public GameObject BtnChangeTheme;
	public GameObject LblMusicState;
	public GameObject LblSoundState;
	public GameObject LblLeaderboardState;
	public GameObject LblVersionState;

	// -------------------------------------------
	// EVENT AND MONOBEHAVIOUR METHOD IMPLEMENTATIONS
	// -------------------------------------------
	public override void OnBackPressed() {
        // Play Button Click Sfx
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);

        // Back always returns to the home view.
        canvasManager.GoHome();
    }

	// -------------------------------------------
	// UI EVENT IMPLEMENTATIONS
	// -------------------------------------------
	public void BtnToggleMusicState_Click() {
        // Play Button Click Sfx
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);

		// Toggle if Music is enabled
		AppDataManager.AppData.isMusicEnabled = !AppDataManager.AppData.isMusicEnabled;

		// Save AppData
		AppDataManager.Save ();

		// Show Music State text
		this.ShowMusicState ();
	}

	public void BtnToggleSoundState_Click() {
        // Play Button Click Sfx
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);

		// Toggle if Sound is enabled
		AppDataManager.AppData.isSoundEnabled = !AppDataManager.AppData.isSoundEnabled;

		// Save AppData
		AppDataManager.Save ();

		// Show Sound State text
		this.ShowSoundState ();
	}

	public void BtnToggleLeaderboardState_Click() {
        // Play Button Click Sfx
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);

		// Toggle if Leaderboards are wanted
		AppDataManager.AppData.doesWantLeaderboards = !AppDataManager.AppData.doesWantLeaderboards;

		// Save AppData
		AppDataManager.Save ();

		// Raise opt in event so listeners can have their way
		EventManager.Current.RaiseDoesWantLeaderboardsChanged ();

		// Show Leaderboard State text
		this.ShowLeaderboardState ();
	}

	public void BtnGoHome_Click() {
        // Play Button Click Sfx
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);

		// Go Home
		canvasManager.GoHome ();
	}

    public void BtnChangeControlScheme_Click() {
        // Play Button Click Sfx
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);

        // Show choose control scheme
        CanvasManager.Current.ShowModal("ChooseControlSchemeDialog", delegate {
        });
    }

    public void BtnChangeTheme_Click() {
        AudioManager.Current.PlaySfx(AudioManager.Current.sfxButtonClick);
        // The theme flips first so the sprite chosen below matches the new theme.
        ThemeManager.Current.ToggleDayNight();
        this.ShowCurrentTheme();
    }

    public override void Show() {
        base.Show();

		// Show current settings
		this.ShowMusicState ();
		this.ShowSoundState ();
		this.ShowVersion ();
		this.ShowLeaderboardState ();
        this.ShowCurrentTheme();

        // Find every button and panel and update to new theme
        foreach(UseThemeColor go in FindObjectsOfType(typeof(UseThemeColor)))
        {
            go.UpdateColor ();
        }
    }

	// -------------------------------------------
	// METHODS
	// -------------------------------------------
	private void ShowVersion() {
		// Update version 
		this.LblVersionState.GetComponent<Text>().text = "App Version " + Application.version;
	}

	private void ShowMusicState() {
		this.LblMusicState.GetComponent<Text>().text = AppDataManager.AppData.isMusicEnabled ? "On" : "Off";
	}

	private void ShowSoundState() {
		this.LblSoundState.GetComponent<Text>().text = AppDataManager.AppData.isSoundEnabled ? "On" : "Off";
	}

	private void ShowLeaderboardState() {
		this.LblLeaderboardState.GetComponent<Text>().text = AppDataManager.AppData.doesWantLeaderboards ? "On" : "Off";
	}

    private void ShowCurrentTheme() {
        // Update the sprite
        Sprite themeSprite = null;
        // The theme is told apart by the substring "DayTheme" in its name. The moon shows in a day
        // theme and the sun otherwise. The button needs a child named "Image".
        if (ThemeManager.Current.currentTheme.name.Contains(ThemeManager.DAY_THEME_NAME)) {
            themeSprite = Settings.Current.spriteMoon;
        } else {
            themeSprite = Settings.Current.spriteSun;
        }
        this.BtnChangeTheme.transform.Find("Image").GetComponent<Image>().sprite = themeSprite;
    }
}
