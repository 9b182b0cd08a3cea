/*
 * Serializable record of the player's saved progress, purchases, prompts already shown, control
 * and audio preferences and timestamps. Fields that Init does not set keep their defaults: zero,
 * false, null, or the enum value zero.
 */
using System;

[Serializable]
public class AppData {
	public int highscore;
	public int highestLevel;
	public int initialLevel;
	public int numCredits;
	public int hasRemovedAds;
	public int numChangeNext;
	public int numBomb;

	public bool doesWantLeaderboards;
	public bool hasAskedToChooseControlScheme;
	public bool hasAskedToEnableLeaderboards;
	public bool hasShownHowToPlay;
	public bool hasViewedMoreGames;
	public bool hasViewedTwitter;
	public bool hasViewedWebsite;
	public bool hasRated;
	public bool hasSharedFacebook;

	public ControlScheme controlScheme;
	public bool isMusicEnabled;
	public bool isSoundEnabled;

	public string createdAtString;
	public string updatedAtString;
	public string lastInterstitialAtString;
	public string latestVersionOpened;

	public SessionType sessionType;

	public AppData () {
	}

	public void Init() {
		// Both timestamps use UTC in the round-trip "o" format, so a new record starts with them
		// equal.
		createdAtString = updatedAtString = DateTime.UtcNow.ToString("o");
		numChangeNext = Settings.Current.numStartWithChangeNext;
		numBomb = Settings.Current.numStartWithBomb;
		highestLevel = initialLevel = 1;

		isMusicEnabled = true;
		isSoundEnabled = true;
	}
}
