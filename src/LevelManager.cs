/*
 * Raises the level over time while a game runs normally, saves the highest level reached and
 * announces changes through EventManager. Update measures against the time of the last change, so
 * Reset must set the starting level and clear that time.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {
	public static LevelManager Current;

	public int level;
	private float lastLevelChangeAt;

	private void Awake() {
		if (Current == null) {
			Current = this;
		}
	}

	private void Update() {
		if (GameManager.Current.state == GameState.Running && GameManager.Current.runningState == RunningState.Normal) {
			// For example, with 30 seconds between changes and the last change at 40, the level
			// rises once GameManager.time passes 70.
			if (lastLevelChangeAt + Settings.Current.secondsBetweenLevelChange < GameManager.time)
				IncreaseLevel();
		}
	}

	public void Reset(int initialLevel) {
		lastLevelChangeAt = 0;
		level = initialLevel;

		EventManager.Current.RaiseLevelChanged();
	}

	private void OnEnable() {
	}

	private void OnDisable() {
	}

	private void IncreaseLevel() {
		if (level == Settings.Current.maxLevel) {
			return;
		}

		lastLevelChangeAt = GameManager.time;
		level++;

		if (level > AppDataManager.AppData.highestLevel) {
			AppDataManager.AppData.highestLevel = level;
			AppDataManager.Save();

			EventManager.Current.RaiseHighestLevelIncreased(level);
		}

		EventManager.Current.RaiseLevelChanged();
	}
}
