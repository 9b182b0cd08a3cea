/*
 * Routes leaderboard login, logout, score submission and display to an IStoreLeaderboardManager,
 * which Start creates as a GooglePlayService. The doesWantLeaderboards setting chooses between
 * login and logout two seconds after start and again each time that setting changes. At game over,
 * the score is submitted only when it set a new high score and only while logged in.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardManager : MonoBehaviour {
	/// <summary>
	/// The first instance to wake sets Current; later instances leave it unchanged.
	/// </summary>
	public static LeaderboardManager Current;

	public const string LEADERBOARD_HIGH_SCORE = "highscore";
	public const int SECONDS_BETWEEN_SOCIAL_LOGIN_ATTEMPTS = 60;

	private IStoreLeaderboardManager storeLeaderboardManager;

	private void Awake () {
		if (Current == null) {
			Current = this;
		}
	}

	private void Start () {
		// Until Start runs this field is null, so any store call made earlier has no
		// implementation to reach.
		storeLeaderboardManager = new GooglePlayService();

		Invoke("DelayedStart", 2);
	}

	private void OnEnable () {
		// EventManager.Current must already exist when this component is enabled.
		EventManager.Current.OnDoesWantLeaderboardsChanged += OnDoesWantLeaderboardsChangedHandler;
		EventManager.Current.OnBeginGameOver += OnBeginGameOverHandler;
	}

	private void OnDisable () {
		EventManager.Current.OnDoesWantLeaderboardsChanged -= OnDoesWantLeaderboardsChangedHandler;
		EventManager.Current.OnBeginGameOver -= OnBeginGameOverHandler;
	}

	void OnBeginGameOverHandler (MultiBlockEventArgs e) {
		if (ScoreManager.Current.hasAchievedNewHighscore) {
			int points = ScoreManager.Current.score;
			UpdateHighScoresLeaderboard(points);
		}
	}

	void OnDoesWantLeaderboardsChangedHandler (EventArgs e) {
		DoLogInOrOut();
	}

	void DelayedStart () {
		DoLogInOrOut();
	}

	public void DoLogInOrOut () {
		if (AppDataManager.AppData.doesWantLeaderboards) {
			Login();
		} else {
			Logout();
		}
	}

	public string NotLoggedInMessage {
		get {
			return storeLeaderboardManager.GetNotLoggedInMessage();
		}
	}

	public bool IsLoggedIn () {
		return storeLeaderboardManager.IsLoggedIn();
	}

	public void Login () {
		storeLeaderboardManager.Login();
	}

	public void Logout () {
		storeLeaderboardManager.Logout();
	}

	public void ShowHighScoresLeaderboard () {
		// Only the preference is checked here; the login state is left to the store
		// implementation.
		if (!AppDataManager.AppData.doesWantLeaderboards) {
			return;
		}

		string leaderboardId = storeLeaderboardManager.GetLeaderBoardId(LEADERBOARD_HIGH_SCORE);
		storeLeaderboardManager.ShowLeaderBoard(leaderboardId);
	}

	public void UpdateHighScoresLeaderboard (int score) {
		if (!IsLoggedIn()) {
			return;
		}

		string leaderboardId = storeLeaderboardManager.GetLeaderBoardId(LEADERBOARD_HIGH_SCORE);
		storeLeaderboardManager.AddScoreToLeaderBoard(leaderboardId, score);
	}
}
