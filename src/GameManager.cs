/*
 * A game is run as two coroutines keyed on GameState. StartingGame resets the score, level, grid
 * and player, then waits for the player's appear animation before setting Running and letting the
 * spawner drop its first group. The BeginGameOver event starts EndingGame, which stops the spawner
 * and waits for the closing animations before setting Ended. Other scripts reach this through
 * Current, state, player, spawner and the static clock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts and ends games, and keeps the game clock: time and deltaTime stand still while Paused and
/// start from 0 with each game.
/// </summary>
public class GameManager : MonoBehaviour {
	/// <summary>
	/// Awake fills this only while it is null, so the first instance to wake keeps it.
	/// </summary>
	public static GameManager Current;

	public static float time;
	public static float deltaTime;

	public Spawner spawner;
	public Player player;
	public GameState state = GameState.Ended;
	public RunningState runningState;
	public float secondsBetweenBlockMove;

	private void Awake() {
		if (Current == null) {
			Current = this;
		}
	}

	private void OnEnable() {
		EventManager.Current.OnBeginGameOver += OnBeginGameOverHandler;
	}

	/// <summary>
	/// Unsubscribing here keeps a disabled manager from starting EndingGame when game over is
	/// raised.
	/// </summary>
	private void OnDisable() {
		EventManager.Current.OnBeginGameOver -= OnBeginGameOverHandler;
	}

	private void Update() {
		deltaTime = state == GameState.Paused ? 0 : Time.deltaTime;
		time += deltaTime;
	}

	public void BeginStartingGame(int level) {
		StartCoroutine(StartingGame(level));
	}

	private IEnumerator StartingGame(int level) {
		state = GameState.Starting;
		runningState = RunningState.Normal;
		time = 0;

		ScoreManager.Current.Reset();
		LevelManager.Current.Reset(level);

		// Array.Clear sets every cell to null, dropping the last game's blocks from the grid; it
		// destroys none of their objects.
		System.Array.Clear(Grid.Current.grid, 0, Grid.Current.grid.Length);
		player.Reset();

		// The placeholder animations are started but not waited for; only the player's appearance
		// holds back Running.
		foreach (PlaceholderBlock placeholder in Grid.Current.placeholderGrid) {
			StartCoroutine(placeholder.StartAppear());
		}
		AudioManager.Current.PlaySfx(AudioManager.Current.sfxGameStart);
		yield return StartCoroutine(player.StartAppear());

		state = GameState.Running;
		EventManager.Current.RaiseBeginGameStart();

		// SpawnNext checks isEnabled and a Running or Paused state after its delay, so both are
		// set before it is started.
		spawner.isEnabled = true;
		StartCoroutine(spawner.SpawnNext(0));
	}

	private void OnBeginGameOverHandler(MultiBlockEventArgs e) {
		StartCoroutine(EndingGame());
	}

	/// <summary>
	/// GameOver is raised once the player, its blocks and the placeholders are gone.
	/// </summary>
	private IEnumerator EndingGame() {
		state = GameState.Ending;
		// Disabling first, together with the Ending state, makes any SpawnNext still waiting out
		// its delay stop without spawning.
		spawner.isEnabled = false;
		AudioManager.Current.PlaySfx(AudioManager.Current.sfxGameOver);

		// The block, placeholder and player animations are collected into one list and handed to
		// WaitAll.
		List<IEnumerator> animations = new List<IEnumerator>();
		foreach (Block block in player.GetComponentsInChildren<Block>()) {
			animations.Add(block.StartDeleteEndGame());
		}
		foreach (PlaceholderBlock placeholder in Grid.Current.placeholderGrid) {
			animations.Add(placeholder.StartHide());
		}
		animations.Add(player.StartEndGame());
		yield return StartCoroutine(this.WaitAll(animations));

		state = GameState.Ended;
		EventManager.Current.RaiseGameOver();
	}
}
