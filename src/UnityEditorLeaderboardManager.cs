/*
 * Implements IStoreLeaderboardManager without a remote service: login state is a local flag set by
 * Login and Logout, score submission does nothing, and showing the leaderboard opens a prompt
 * modal through CanvasManager.
 */
using UnityEngine;

public class UnityEditorLeaderboardManager : IStoreLeaderboardManager {

	private bool isLoggedIn;

	public void AddScoreToLeaderBoard (string leaderboardId, long score) {

	}

	public string GetLeaderBoardId (string type) {
		return "UNITY_EDITOR_LEADERBOARD";
	}

	public string GetNotLoggedInMessage () {
		return "NOT LOGGED INTO LEADERBOARD";
	}

	public bool IsLoggedIn () {
		return isLoggedIn;
	}

	public void Login () {
		isLoggedIn = true;
	}

	public void Logout () {
		isLoggedIn = false;
	}

	public void ShowLeaderBoard (string leaderboardId) {
		CanvasManager.Current.ShowPromptModal("Global Leaderboard", "Mock unity leaderboard\n", null);
	}
}
