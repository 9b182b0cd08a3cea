/*
 * Keeps the current game's score, adds points when EventManager reports completed layers, and
 * saves a new high score to app data as soon as the score passes it.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour {
	public static ScoreManager Current;

	public int score;
	public bool hasAchievedNewHighscore;

	/// <summary>
	/// INIT
	/// </summary>

	private void Awake() {
		if (Current == null) {
			Current = this;
		}
	}

	public void Reset() {
		score = 0;
		hasAchievedNewHighscore = false;

		EventManager.Current.RaiseScoreChanged(0, 0, 0);
	}

	private void OnEnable() {
		EventManager.Current.OnLayersCompleted += OnLayersCompletedHandler;
		EventManager.Current.OnBlocksCutOff += OnBlocksCutOffHandler;
	}

	private void OnDisable() {
		EventManager.Current.OnLayersCompleted -= OnLayersCompletedHandler;
		EventManager.Current.OnBlocksCutOff -= OnBlocksCutOffHandler;
	}

	void OnBlocksCutOffHandler (MultiBlockEventArgs e) {
	}

	void OnLayersCompletedHandler(MultiLayerEventArgs e) {
		int multilayerMultiplier = e.Layers.Count;
		int levelMultiplier = LevelManager.Current.level;

		int deltaScore = 0;
		foreach (Layer layer in e.Layers) {
			foreach (Block block in layer.Blocks) {
				deltaScore += block.value;
			}
		}

		ChangeScore(deltaScore, multilayerMultiplier, levelMultiplier);
	}

	private void ChangeScore(int deltaScore, int multiLayerMultiplier, int levelMultiplier) {
		// Points are the sum of the cleared blocks' values times the number of layers cleared
		// together times the level; for example, values totalling 40 over two layers at level 3
		// add 240.
		score += deltaScore * multiLayerMultiplier * levelMultiplier;

		EventManager.Current.RaiseScoreChanged(deltaScore, multiLayerMultiplier, levelMultiplier);

		if (score > AppDataManager.AppData.highscore) {
			AppDataManager.AppData.highscore = score;
			AppDataManager.Save();

			// The high score is saved on every increase, but NewHighscore is raised only once per
			// game, until Reset clears the flag.
			if (!hasAchievedNewHighscore) {
				hasAchievedNewHighscore = true;
				EventManager.Current.RaiseNewHighscore();
			}
		}
	}
}
