/// <summary>
/// Provides GameCenter leaderboard and statistics features for iOS
/// </summary>
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterService : IStoreLeaderboardManager {
	private static bool hasOne = false;
	/// <summary>
	/// Static, so the login throttle is shared by all instances.
	/// </summary>
	private static float lastLoginAttempt = 0.0f;

	/// <summary>
	/// Message to show if current platform not logged into play services
	/// </summary>

	public string GetNotLoggedInMessage () {
		return "You are not logged into Google Play Services yet - please try again later";
	}

	/// <summary>
	/// Log into GameCenter to use leaderboard and statistic features
	/// </summary>
	public void Login () {
		// Don't do anything if already logged in
		if (Social.localUser != null && Social.localUser.authenticated) {
			return;
		}

		// Don't attempt this too often, or things can get messy...
		float currentTime = Time.time;
		float earliestLoginAttempt = lastLoginAttempt + LeaderboardManager.SECONDS_BETWEEN_SOCIAL_LOGIN_ATTEMPTS;
		// Attempts are limited to one per SECONDS_BETWEEN_SOCIAL_LOGIN_ATTEMPTS (60) on Time.time,
		// and zero means no limit is pending. A failed attempt at 10 s blocks retries until 70 s.
		if ((lastLoginAttempt > 0) && (currentTime < earliestLoginAttempt)) {
			Debug.Log("Attempting to login again too soon");
			return;
		}

		try {
			// The attempt time is recorded before Authenticate, so a throwing call still counts
			// toward the limit.
			lastLoginAttempt = currentTime;
			// A call to Authenticate will display a GameCenter login prompt
			Social.localUser.Authenticate((bool success, string msg) => {
				if (success) {
					// Reset the time before another attempt is allowed
					lastLoginAttempt = 0.0f;
					Debug.Log("Login Sucess");
				} else {
					Debug.Log("Login failed");
				}
			});
		} catch (System.Exception exception) {
			Debug.LogException(exception);
		}
	}

	/// <summary>
	/// Checks if the user is logged into GameCenter
	/// </summary>
	/// <returns>true if logged in otherwise false - also false if not using GameCenter</returns>
	public bool IsLoggedIn () {
		// False when there is no local user.
		return (Social.localUser != null) && Social.localUser.authenticated;
	}

	public void ShowLeaderBoard (string leaderboard) {
	}

	/// <summary>
	/// Submit score to a social leaderboard
	/// </summary>
	/// <param name="leaderboard">Leaderboard Key</param>
	/// <param name="value">high score</param>
	public void AddScoreToLeaderBoard (string leaderboard, long value) {
		// Unauthenticated scores are dropped, and the report's outcome is only logged.
		if (Social.localUser.authenticated) {
			Social.ReportScore(value, leaderboard, (success) => {
				if (success) {
					Debug.Log("Update Score Success");
				} else {
					Debug.Log("Update Score Fail");
				}
			});
		}
	}

	public string GetLeaderBoardId (string type) {
		// The same id is returned for every type.
		return "com.altavan.makesquares.leaderboard.highscores";
	}

	public void Logout() {
		// Don't even attempt to Logout as there is no API for GameCenter
	}

}
