/*
 * Raise methods are the only way the events fire: each wraps its arguments in a new args object
 * and invokes the event if anything has subscribed, so raising with no handlers does nothing.
 * Handlers run synchronously inside the Raise call, before it returns. The instance is reached
 * through Current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's events. Handlers take the event's argument and no sender.
/// </summary>
public class EventManager : MonoBehaviour {
	public static EventManager Current;

	public event Action<ScoreChangedEventArgs> OnScoreChanged;
	public event Action<MultiLayerEventArgs> OnLayersCompleted;
	public event Action<MultiBlockEventArgs> OnBlocksCutOff;
	public event Action<MultiBlockEventArgs> OnBeginGameOver;
	public event Action<EventArgs> OnGameOver;
	public event Action<EventArgs> OnBeginGameStart;
	public event Action<EventArgs> OnBeforeBeginGameStart;
	public event Action<EventArgs> OnLevelChanged;
	public event Action<HighestLevelIncreasedEventArgs> OnHighestLevelIncreased;
	public event Action<EventArgs> OnNewHighscore;
	public event Action<EventArgs> OnDoesWantLeaderboardsChanged;
	public event Action<ViewChangedEventArgs> OnViewChanged;
	public event Action<EventArgs> OnControlSchemeChanged;
	public event Action<FeatureSwapNextEventArgs> OnFeatureSwapNext;
	public event Action<MultiBlockEventArgs> OnFeatureBombExploded;
	public event Action<PurchaseCompleteEventArgs> OnPurchaseComplete;
	public event Action<PurchaseCompleteEventArgs> OnAfterPurchaseComplete;
	public event Action<EventArgs> OnThemeChanged;
	public event Action<MultiBlockEventArgs> OnBlockMoved;
	public event Action<MultiBlockEventArgs> OnBlockAddedToPlayer;

	/// <summary>
	/// Only the first EventManager to wake becomes Current; any later one keeps running but cannot
	/// be reached through Current.
	/// </summary>
	private void Awake() {
		if (Current == null) {
			Current = this;
		}
	}

	/// <summary>
	/// CalculatedScore is what was added: the delta times both multipliers.
	/// </summary>
	public void RaiseScoreChanged(int deltaScore, int multiLayerMultiplier, int levelMultiplier) {
		// For example, 10 points with a multi-layer multiplier of 2 at level multiplier 3 gives
		// Score 10 and CalculatedScore 60.
		OnScoreChanged?.Invoke(new ScoreChangedEventArgs { Score = deltaScore, CalculatedScore = deltaScore * multiLayerMultiplier * levelMultiplier });
	}

	public void RaiseLayersCompleted(List<Layer> layers) {
		// The caller's list itself is handed on, not a copy, so handlers and caller share it.
		OnLayersCompleted?.Invoke(new MultiLayerEventArgs { Layers = layers });
	}

	public void RaiseBlocksCutOff(List<Block> blocks) {
		OnBlocksCutOff?.Invoke(new MultiBlockEventArgs { Blocks = blocks });
	}

	public void RaiseBeginGameOver() {
		// The no-argument form sends an empty list rather than null, so handlers of this event
		// always get a list to iterate.
		RaiseBeginGameOver(new List<Block>());
	}

	public void RaiseBeginGameOver(List<Block> blocks) {
		OnBeginGameOver?.Invoke(new MultiBlockEventArgs { Blocks = blocks });
	}

	public void RaiseGameOver() {
		// Events with no data share the single EventArgs.Empty instance.
		OnGameOver?.Invoke(EventArgs.Empty);
	}

	public void RaiseBeginGameStart() {
		OnBeginGameStart?.Invoke(EventArgs.Empty);
	}

	public void RaiseBeforeBeginGameStart() {
		OnBeforeBeginGameStart?.Invoke(EventArgs.Empty);
	}

	public void RaiseLevelChanged() {
		OnLevelChanged?.Invoke(EventArgs.Empty);
	}

	public void RaiseHighestLevelIncreased(int level) {
		OnHighestLevelIncreased?.Invoke(new HighestLevelIncreasedEventArgs { Level = level });
	}

	public void RaiseNewHighscore() {
		OnNewHighscore?.Invoke(EventArgs.Empty);
	}

	public void RaiseDoesWantLeaderboardsChanged() {
		OnDoesWantLeaderboardsChanged?.Invoke(EventArgs.Empty);
	}

	public void RaiseViewChanged(string viewName) {
		OnViewChanged?.Invoke(new ViewChangedEventArgs { ViewName = viewName });
	}

	public void RaiseControlSchemeChanged() {
		OnControlSchemeChanged?.Invoke(EventArgs.Empty);
	}

	public void RaiseFeatureSwapNext(string groupName) {
		OnFeatureSwapNext?.Invoke(new FeatureSwapNextEventArgs { GroupName = groupName });
	}

	public void RaiseFeatureBombExploded(List<Block> blocks) {
		OnFeatureBombExploded?.Invoke(new MultiBlockEventArgs { Blocks = blocks });
	}

	public void RaisePurchaseComplete(string productId, bool isSuccess) {
		OnPurchaseComplete?.Invoke(new PurchaseCompleteEventArgs { ProductId = productId, IsSuccess = isSuccess });
	}

	/// <summary>
	/// Unlike the other Raise methods, this forwards the args object it is given instead of
	/// building a new one.
	/// </summary>
	public void RaiseAfterPurchaseComplete(PurchaseCompleteEventArgs e) {
		OnAfterPurchaseComplete?.Invoke(e);
	}

	public void RaiseThemeChanged() {
		OnThemeChanged?.Invoke(EventArgs.Empty);
	}

	public void RaiseBlockMoved(Block block) {
		// A single block is wrapped in a one-element list so this event shares MultiBlockEventArgs
		// with the multi-block events.
		OnBlockMoved?.Invoke(new MultiBlockEventArgs { Blocks = new List<Block> { block } });
	}

	public void RaiseBlockAddedToPlayer(Block block) {
		OnBlockAddedToPlayer?.Invoke(new MultiBlockEventArgs { Blocks = new List<Block> { block } });
	}
}

public class ScoreChangedEventArgs : EventArgs {
	/// <summary>The delta before the multipliers.</summary>
	public int Score { get; set; }
	/// <summary>
	/// Set by RaiseScoreChanged to the delta times both multipliers.
	/// </summary>
	public int CalculatedScore { get; set; }
}

public class MultiLayerEventArgs : EventArgs {
	public List<Layer> Layers { get; set; }
}

public class MultiBlockEventArgs : EventArgs {
	public List<Block> Blocks { get; set; }
}

public class HighestLevelIncreasedEventArgs : EventArgs {
	public int Level { get; set; }
}

public class ViewChangedEventArgs : EventArgs {
	public string ViewName { get; set; }
}

public class FeatureSwapNextEventArgs : EventArgs {
	public string GroupName { get; set; }
}

public class PurchaseCompleteEventArgs : EventArgs {
	public string ProductId { get; set; }
	public bool IsSuccess { get; set; }
}
