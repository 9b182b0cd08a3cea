/*
 * Logs every score change to the console, subscribing to EventManager's score event while enabled
 * and unsubscribing when disabled.
 */
using UnityEngine;

public class MessageManager : MonoBehaviour {
	private void OnEnable() {
		EventManager.Current.OnScoreChanged += ScoreChangedHandler;
	}

	private void OnDisable() {
		EventManager.Current.OnScoreChanged -= ScoreChangedHandler;
	}

	private void ScoreChangedHandler(ScoreChangedEventArgs e) {
		Debug.Log(string.Format("Score changed by {0}, now {1}", e.CalculatedScore, ScoreManager.Current.score));
	}
}
