using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Provides Google Play Games leaderboard features for Android
/// </summary>
public class GooglePlayService : IStoreLeaderboardManager {

	public string GetNotLoggedInMessage () {
		return "You are not logged into Google Play Services yet - please try again later";
	}

	public void Login () {
		// Don't do anything if already logged in
		if (IsLoggedIn()) {
			return;
		}

		PlayGamesPlatform.Instance.Authenticate((success) => {
			if (success) {
				Debug.Log("Login Success");
			} else {
				Debug.Log("Login failed");
			}
		});
	}

	public void Logout () {
		PlayGamesPlatform.Instance.SignOut();
	}

	public bool IsLoggedIn () {
		return PlayGamesPlatform.Instance.IsAuthenticated();
	}

	public void ShowLeaderBoard (string leaderboard) {
		PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboard);
	}

	public void AddScoreToLeaderBoard (string leaderboard, long value) {
		// Scores sent while logged out are dropped, and the report's outcome is only logged.
		if (!IsLoggedIn()) {
			return;
		}

		PlayGamesPlatform.Instance.ReportScore(value, leaderboard, (success) => {
			if (success) {
				Debug.Log("Update Score Success");
			} else {
				Debug.Log("Update Score Fail");
			}
		});
	}

	public string GetLeaderBoardId (string type) {
		// The same id is returned for every type.
		return GPGSIds.leaderboard_high_scores;
	}
}
